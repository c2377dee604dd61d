using Digi21.Digi3D;
using Digi21.DigiNG;
using Digi21.DigiNG.Entities;
using Digi21.DigiNG.Plugin.Command;
using Digi21.DigiNG.Topology;
using Digi21.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DalmeNia
{
    /// <summary>
    /// [códigos_topologia] [código_a_buscar] [texto_centroide] [altura_texto] [código_añadir]
    /// </summary>

    [CommandAttribute(Name = "genera_poligono_si_no_tiene_centroide_y_algun_borde_tiene_codigo")]
    public class GeneraPoligonoSiNoTieneCentroideYAlgunBordeTieneCodigo : Command
    {
        /// <summary>
        /// Constructor de la clase <see cref="GeneraPoligonoSiNoTieneCentroideYAlgunBordeTieneCodigo"/>
        /// </summary>
        public GeneraPoligonoSiNoTieneCentroideYAlgunBordeTieneCodigo()
        {
            GestorLicencias.CompruebaLicencia();
            Initialize += GeneraPoligonoSiNoTieneCentroideYAlgunBordeTieneCodigo_Initialize;
        }

        /// <summary>
        /// Manejadora del evento <see cref="Command.Initialize"/>
        /// </summary>
        /// <param name="sender">Objeto que envió el evento</param>
        /// <param name="e">Argumentos del evento</param>
        private void GeneraPoligonoSiNoTieneCentroideYAlgunBordeTieneCodigo_Initialize(object sender, EventArgs e)
        {
            try
            {
                // All five arguments are required; the text height is Args[3].
                if (5 > Args.Length)
                {
                    Digi3D.Music(MusicType.Error);
                    Digi3D.ShowBallon("Parámetros insuficientes", "[códigos_topologia] [código_a_buscar] [texto_centroide] [altura_texto] [código_añadir]", System.Windows.Forms.ToolTipIcon.Warning);
                    return;
                }

                string[] códigosTopología = Args[0].Split();
                Code códigoABuscar = new Code(Args[1]);
                string textoCentroide = Args[2];
                // The height is parsed with the invariant culture, so a dot is the decimal
                // separator whatever the regional settings; bad input throws before anything
                // changes.
                double alturaTexto = double.Parse(Args[3], CultureInfo.InvariantCulture);
                Code códigoAñadir = new Code(Args[4]);
                List<ClosedLoopWithHoles> closedLoopWithHoles = TopologyAnalyzer.AnalyzeTopology(DigiNG.DrawingFile
                    .NoEliminadas()
                    .OfType<ReadOnlyLine>()
                    .QueTenganAlgúnCódigo(códigosTopología), false).ToList();


                List<ClosedLoopWithHoles> polígonos = new List<ClosedLoopWithHoles>();

                //Selecciona los polígonos con almenos una línea que tiene el código buscado y no tiene el código a añadir
                foreach (ClosedLoopWithHoles poligono in closedLoopWithHoles)
                {                 
                    // A polygon is picked once, at its first border line that has the code to find
                    // and lacks the code to add; break stops it being added twice.
                    foreach (Tuple<ReadOnlyLine, bool> line in poligono.Entities)
                    {
                        if (line.Item1.Codes.Contains(códigoABuscar) && !line.Item1.Codes.Contains(códigoAñadir))
                        {
                            // The whole polygon is added, including its holes.
                            polígonos.Add(poligono); //añade el poligono y todos sus huecos
                            break;
                        }
                    }                  
                }

                // A line shared by two chosen polygons is cloned once and gets the new code only
                // once.
                Dictionary<ReadOnlyLine, Line> clonesLíneasModificadas = new Dictionary<ReadOnlyLine, Line>();

                //para cada polígono que cumple las condiciones
                foreach (ClosedLoopWithHoles polígono in polígonos)
                {
                    //por cada línea del polígono
                    foreach (Tuple<ReadOnlyLine, bool> line in polígono.Entities)
                    {
                        //si no tenía en la colección un clon de la línea, lo añade
                        if (!clonesLíneasModificadas.ContainsKey(line.Item1)) clonesLíneasModificadas[line.Item1] = line.Item1.Clone(); //modificada
                        //si el clon no tenía ya el código, lo añade
                        if (!clonesLíneasModificadas[line.Item1].Codes.Contains(códigoAñadir)) clonesLíneasModificadas[line.Item1].Codes.Add(códigoAñadir);
                    }

                    // One label per chosen polygon, at an interior point rather than the centroid,
                    // so it falls inside even a concave polygon.
                    Text texto = new Text(códigoAñadir)
                    {
                        Txt = textoCentroide,                      
                        Coordinate = polígono.Polygon.InteriorPoint,                      
                        TextHeight = alturaTexto
                    };

                    DigiNG.DrawingFile.Add(texto);
                }

                // Borders are replaced in a single batch after every label has been added.
                DigiNG.DrawingFile.Add(clonesLíneasModificadas.Values); //inserta todas las modificaciones al mismo tiempo 
                DigiNG.DrawingFile.Delete(clonesLíneasModificadas.Keys); //y elimina las líneas originales
            }
            finally
            {
                Dispose();
            }
        }
    }
}
