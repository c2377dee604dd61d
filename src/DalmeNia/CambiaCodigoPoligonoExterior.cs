/*
 * Command that moves the outer polygons of rings to a new code. It builds polygons from the
 * non-deleted lines with any of the topology codes. It keeps those with at least one hole whose
 * first hole's lines have the interior code and whose own lines have the exterior code. On those
 * lines it puts the new code in place of the exterior code. The edits are made on clones, and the
 * clones replace the originals in one add and one delete.
 */
using Digi21.Digi3D;
using Digi21.DigiNG.Entities;
using Digi21.DigiNG.Plugin.Command;
using Digi21.DigiNG.Topology;
using Digi21.DigiNG;
using Digi21.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalmeNia
{
    /// <summary>
    /// [códigos_topologia] [código_exterior] [código_interior] [nuevo_exterior]
    /// </summary>

    [CommandAttribute(Name = "cambia_codigo_poligono_exterior")]
    public class CambiaCodigoPoligonoExterior : Command
    {
        /// <summary>
        /// Constructor de la clase <see cref="CambiaCodigoPoligonoExterior"/>
        /// </summary>
        public CambiaCodigoPoligonoExterior()
        {
            GestorLicencias.CompruebaLicencia();
            Initialize += CambiaCodigoPoligonoExterior_Initialize;
        }

        /// <summary>
        /// Manejadora del evento <see cref="Command.Initialize"/>
        /// </summary>
        /// <param name="sender">Objeto que envió el evento</param>
        /// <param name="e">Argumentos del evento</param>
        private void CambiaCodigoPoligonoExterior_Initialize(object sender, EventArgs e)
        {
            try
            {
                if (4 > Args.Length)
                {
                    Digi3D.Music(MusicType.Error);
                    Digi3D.ShowBallon("Parámetros insuficientes", "[códigos_topologia] [código_exterior] [código_interior] [nuevo_exterior]", System.Windows.Forms.ToolTipIcon.Warning);
                    return;
                }

                // Split() breaks on whitespace, so one argument such as "A B" gives the two
                // topology codes A and B.
                string[] códigosTopología = Args[0].Split();
                string códigoExterior = Args[1];
                string códigoInterior = Args[2];
                Code nuevoExterior = new Code(Args[3]);
                List<ClosedLoopWithHoles> closedLoopWithHoles = TopologyAnalyzer.AnalyzeTopology(DigiNG.DrawingFile
                    .NoEliminadas()
                    .OfType<ReadOnlyLine>()
                    .QueTenganAlgúnCódigo(códigosTopología), true).ToList();

                // The dictionary is keyed by the original line, so a line shared by two matching
                // polygons is cloned once and both edits land on the same clone.
                Dictionary<ReadOnlyLine, Line> nuevasLíneas = new Dictionary<ReadOnlyLine, Line>();
                // Only Holes[0] is tested for the interior code, and the Count check keeps that
                // index from throwing when a polygon has no holes.
                foreach (ClosedLoopWithHoles poligono in closedLoopWithHoles
                    .Where(p => 0 < p.Holes.Count &&
                        p.Holes[0].LíneasTienenElCódigo(códigoInterior) &&
                        p.LíneasTienenElCódigo(códigoExterior)))
                {
                    foreach (Tuple<ReadOnlyLine, bool> line in poligono.Entities)
                    {
                        if (!nuevasLíneas.ContainsKey(line.Item1)) nuevasLíneas[line.Item1] = line.Item1.Clone();
                        if (!nuevasLíneas[line.Item1].Codes.Contains(nuevoExterior)) nuevasLíneas[line.Item1].Codes.Add(nuevoExterior);
                        // Because the add is skipped when the code is already there, repeated
                        // visits to a shared line still leave a single copy of the new code.
                        nuevasLíneas[line.Item1].Codes.Remove(new Code(códigoExterior));
                    }
                }

                // The clones are added before the originals are deleted, each as one batch after
                // every polygon has been processed.
                DigiNG.DrawingFile.Add(nuevasLíneas.Values);
                DigiNG.DrawingFile.Delete(nuevasLíneas.Keys);
            }
            finally
            {
                // This runs on every path, including the early return when arguments are missing,
                // so the command is disposed after its single pass.
                Dispose();
            }
        }
    }
}
