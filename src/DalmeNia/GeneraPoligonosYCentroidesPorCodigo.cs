/*
 * Turns each polygon that has no centroid text into a coded polygon. Polygons are built from the
 * non-deleted lines with any of the topology codes and are matched against the non-deleted texts
 * by AnalyzeCentroids. For each loop left with a null Centroid, every boundary line gets the code
 * to add, and a text with that code is placed at the polygon's interior point. The texts are added
 * as they are made, and the line edits are committed together after the loop.
 */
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
    /// [códigos_topologia] [texto_centroide] [altura_texto] [código_añadir]
    /// </summary>

    [CommandAttribute(Name = "genera_poligonos_y_centroides_por_codigo")]
    public class GeneraPoligonosYCentroidesPorCodigo : Command
    {
        /// <summary>
        /// Constructor de la clase <see cref="GeneraPoligonosYCentroidesPorCodigo"/>
        /// </summary>
        public GeneraPoligonosYCentroidesPorCodigo()
        {
            GestorLicencias.CompruebaLicencia();
            Initialize += GeneraPoligonosYCentroidesPorCodigo_Initialize;
        }

        /// <summary>
        /// Manejadora del evento <see cref="Command.Initialize"/>
        /// </summary>
        /// <param name="sender">Objeto que envió el evento</param>
        /// <param name="e">Argumentos del evento</param>
        private void GeneraPoligonosYCentroidesPorCodigo_Initialize(object sender, EventArgs e)
        {
            try
            {
                if (4 > Args.Length)
                {
                    Digi3D.Music(MusicType.Error);
                    Digi3D.ShowBallon("Parámetros insuficientes", "[códigos_topologia] [texto_centroide] [altura_texto] [código_añadir]", System.Windows.Forms.ToolTipIcon.Warning);
                    return;
                }

                string[] códigosTopología = Args[0].Split();
                Code códigoAñadir = new Code(Args[3]);
                List<ClosedLoopWithHoles> closedLoopWithHoles = TopologyAnalyzer.AnalyzeTopology(DigiNG.DrawingFile
                    .NoEliminadas()
                    .OfType<ReadOnlyLine>()
                    .QueTenganAlgúnCódigo(códigosTopología), true).ToList();

                // The Centroid filter below relies on this call having been run over the same
                // list.
                TopologyAnalyzer.AnalyzeCentroids(closedLoopWithHoles, DigiNG.DrawingFile.NoEliminadas().OfType<ReadOnlyText>());

                Dictionary<ReadOnlyLine, Line> nuevasLíneas = new Dictionary<ReadOnlyLine, Line>();
                foreach (ClosedLoopWithHoles closedLoop in closedLoopWithHoles
                    .Where(p => null == p.Centroid))
                {
                    foreach (Tuple<ReadOnlyLine, bool> line in closedLoop.Entities)
                    {
                        // There is one clone per original line, so a line between two polygons
                        // without a centroid is cloned once and gets the code once.
                        if (!nuevasLíneas.ContainsKey(line.Item1)) nuevasLíneas[line.Item1] = line.Item1.Clone();
                        if (!nuevasLíneas[line.Item1].Codes.Contains(códigoAñadir)) nuevasLíneas[line.Item1].Codes.Add(códigoAñadir);
                    }

                    Text nuevoTexto = new Text(códigoAñadir);
                    nuevoTexto.Txt = Args[1];
                    nuevoTexto.Coordinate = closedLoop.Polygon.InteriorPoint;
                    // The height is parsed with the invariant culture, so "2.5" gives 2.5 whatever
                    // the machine's locale. A non-numeric height throws on the first polygon
                    // without a centroid, before any text or line is written.
                    nuevoTexto.TextHeight = double.Parse(Args[2], CultureInfo.InvariantCulture);

                    DigiNG.DrawingFile.Add(nuevoTexto);
                }

                // The clones replace the originals only after all the texts are in. Nothing is
                // added or deleted here when every polygon already has a centroid.
                DigiNG.DrawingFile.Add(nuevasLíneas.Values);
                DigiNG.DrawingFile.Delete(nuevasLíneas.Keys);
            }
            finally
            {
                Dispose();
            }
        }
    }
}
