/*
 * Reports lines that border more than one closed polygon. Polygons are built from the non-deleted
 * lines with the code in Args[0]. The code counts how many times each line appears across the
 * entities of all polygons. Every line counted more than once is added to the task list as a "Lado
 * común" warning.
 */
using Digi21.Digi3D;
using Digi21.DigiNG;
using Digi21.DigiNG.Entities;
using Digi21.DigiNG.Plugin.Command;
using Digi21.DigiNG.Topology;
using Digi21.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalmeNia
{
    /// <summary>
    /// [código_común] [código_a_ignorar]
    /// </summary>

    [CommandAttribute(Name = "detectar_lados_comunes")]
    public class DetectarLadosComunes : Command
    {
        /// <summary>
        /// Constructor de la clase <see cref="DetectarLadosComunes"/>
        /// </summary>
        public DetectarLadosComunes()
        {
            GestorLicencias.CompruebaLicencia();
            Initialize += DetectarLadosComunes_Initialize;
        }

        /// <summary>
        /// Manejadora del evento <see cref="Command.Initialize"/>
        /// </summary>
        /// <param name="sender">Objeto que envió el evento</param>
        /// <param name="e">Argumentos del evento</param>
        private void DetectarLadosComunes_Initialize(object sender, EventArgs e)
        {
            try
            {
                // Only the common code is required. The code to ignore, in Args[1], is optional.
                if (0 == Args.Length)
                {
                    Digi3D.Music(MusicType.Error);
                    Digi3D.ShowBallon("Error", "No has especificado por parámetros el código común a detectar", System.Windows.Forms.ToolTipIcon.Warning);
                    return;
                }

                List<ClosedLoopWithHoles> closedLoopWithHoles = TopologyAnalyzer.AnalyzeTopology(DigiNG.DrawingFile
                    .NoEliminadas()
                    .OfType<ReadOnlyLine>()
                    .QueTenganElCódigo(Args[0]), false).ToList();

                Dictionary<ReadOnlyLine, int> líneas = new Dictionary<ReadOnlyLine, int>();
                foreach (ClosedLoopWithHoles closedLoop in closedLoopWithHoles)
                {
                    foreach (Tuple<ReadOnlyLine, bool> line in closedLoop.Entities)
                    {
                        // Lines that have the ignore code are skipped before counting, so they are
                        // never reported even when they are shared.
                        if (1 < Args.Length)
                        {
                            if (line.Item1.TieneElCódigo(Args[1]))
                            {
                                continue;
                            }
                        }

                        // The count goes up once per appearance in a polygon: a line between two
                        // polygons reaches 2, and a line listed twice within one polygon also
                        // reaches 2.
                        if (líneas.ContainsKey(line.Item1)) líneas[line.Item1]++;
                        else líneas[line.Item1] = 1;
                    }
                }

                // This query is lazy and is evaluated once by the loop below, over the finished
                // dictionary.
                IEnumerable<ReadOnlyLine> repes = líneas.Where(nodo => nodo.Value > 1).Select(nodo => nodo.Key);
                foreach (ReadOnlyLine línea in repes) Digi3D.Tasks.Add(new TaskZoomEntity(línea, 2, "Lado común", TaskSeverity.Warning));
            }
            finally
            {
                Dispose();
            }
        }
    }
}
