using Digi21.Digi3D;
using Digi21.DigiNG;
using Digi21.DigiNG.Entities;
using Digi21.DigiNG.Plugin.Command;
using Digi21.Utilities;
using System;
using System.Linq;

namespace DalmeNia
{
    /// <summary>
    /// [texto a borrar] [código]
    /// </summary>

    [CommandAttribute(Name = "borra_texto_con_codigo")]
    public class BorraTextoConCodigo : Command
    {
        /// <summary>
        /// Constructor de la clase <see cref="BorraTextoConCodigo"/>
        /// </summary>
        public BorraTextoConCodigo()
        {
            GestorLicencias.CompruebaLicencia();
            Initialize += BorraTextoConCodigo_Initialize;
        }

        /// <summary>
        /// Manejadora del evento <see cref="Command.Initialize"/>
        /// </summary>
        /// <param name="sender">Objeto que envió el evento</param>
        /// <param name="e">Argumentos del evento</param>
        private void BorraTextoConCodigo_Initialize(object sender, EventArgs e)
        {
            try
            {
                // Args[0] is the text to match and Args[1] the code; both are required.
                if (2 > Args.Length)
                {
                    Digi3D.Music(MusicType.Error);
                    Digi3D.ShowBallon("Parámetros insuficientes", "[texto a buscar] [código]", System.Windows.Forms.ToolTipIcon.Warning);
                    return;
                }

                // Only undeleted texts whose text equals Args[0] exactly and that carry code
                // Args[1] are deleted.
                DigiNG.DrawingFile.Delete(DigiNG.DrawingFile
                    .NoEliminadas()
                    .OfType<ReadOnlyText>()
                    .QueTenganElCódigo(Args[1])
                    .Where(t => t.Txt == Args[0]));
            }
            finally
            {
                // The command runs once during Initialize and is always disposed, even after an
                // error or early return.
                Dispose();
            }
        }
    }
}
