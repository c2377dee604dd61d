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
using System.Windows.Forms;

namespace DalmeNia
{
    /// <summary>
    /// Esta clase genera los polígonos borde e interior a partir de los
    /// códigos que intervendrán de un centro y un código con los que se
    /// generará el polígono interno
    /// </summary>
    [Command(Name = "genera_poligonos_y_centroides_por_codigo_exterior_interior")]
    public class GeneraPoligonosYCentroidesPorCodigoExteriorInterior: Command
    {
        /// <summary>
        /// Fails in the constructor, before any handler is attached, when the installation's key is
        /// not in the authorised list.
        /// </summary>
        public GeneraPoligonosYCentroidesPorCodigoExteriorInterior()
        {
            GestorLicencias.CompruebaLicencia();
            this.Initialize += GeneraPoligonosYCentroidesPorCodigoExteriorInterior_Initialize;
        }

        private void GeneraPoligonosYCentroidesPorCodigoExteriorInterior_Initialize(object sender, EventArgs e)
        {
            try
            {
                // Six arguments are required; with fewer the command warns and returns, and the
                // finally block still disposes it.
                if (Args.Length < 6)
                {
                    Digi3D.Music(MusicType.Warning);
                    Digi3D.ShowBallon("Parámetros insuficientes", "[códigos_topologia] [código_exterior] [código_interior] [Centroide] [Altura de texto] [código_añadir]", ToolTipIcon.Warning);
                    return;
                }

                // The first argument is a space-separated list of codes; only non-deleted lines
                // carrying at least one of them take part in the topology.
                var entidadesOrigen = DigiNG.DrawingFile.NoEliminadas().OfType<ReadOnlyLine>().QueTenganAlgúnCódigo(Args[0].Split());
                string códigoExterior = Args[1];
                string códigoInterior = Args[2];
                string centroide = Args[3];
                // Parsed with the invariant culture, so the height must use a dot as the decimal
                // separator; a malformed value throws and the command ends.
                double altoTexto = double.Parse(Args[4], CultureInfo.InvariantCulture);

                Code códigoAñadir = new Code(Args[5]);

                // Only the contours found here are considered; lines outside the code list never
                // become borders or holes.
                var contornos = TopologyAnalyzer.AnalyzeTopology(entidadesOrigen, true).ToList();
                // A non-deleted text inside a contour becomes its centroid, so labelled contours are skipped.
                TopologyAnalyzer.AnalyzeCentroids(contornos, DigiNG.DrawingFile.NoEliminadas().OfType<ReadOnlyText>());

                // Dado que los topologycenter solo devuelven los contornos por separado, necesito todas las
                // líneas de los interiores y políginos exteriores para hacerlo yo a mano
                Dictionary<ReadOnlyLine, Line> cnjLíneasCreadas = new Dictionary<ReadOnlyLine, Line>();

                // Only contours without a centroid whose first hole has the interior code and
                // whose border lines carry only the exterior code are tagged. Holes after the
                // first are not checked.
                foreach (var closedLoopWithHoles in contornos.Where(p=>p.Centroid == null && p.Holes.Count>0 && p.Holes[0].LíneasTienenElCódigo(códigoInterior) && p.LíneasSoloTienenElCódigo(códigoExterior)))
                {
                    foreach (var segmento in closedLoopWithHoles.Entities)
                    {
                        // Si no estaba ya guardado lo guardo incluyendo su código
                        if (!cnjLíneasCreadas.ContainsKey(segmento.Item1))
                            cnjLíneasCreadas[segmento.Item1] = segmento.Item1.Clone();
                        // The dictionary is keyed by the original line, so a line shared by two
                        // contours, or by a border and a hole, is cloned once and gets the code
                        // only once.
                        if (!cnjLíneasCreadas[segmento.Item1].Codes.Contains(códigoAñadir))
                            cnjLíneasCreadas[segmento.Item1].Codes.Add(códigoAñadir);
                    }

                    foreach (var interior in closedLoopWithHoles.Holes)
                    {
                        foreach (var segmento in interior.Entities)
                        {
                            // Si no estaba ya guardado lo guardo incluyendo su código
                            if (!cnjLíneasCreadas.ContainsKey(segmento.Item1))
                                cnjLíneasCreadas[segmento.Item1] = segmento.Item1.Clone();
                            if (!cnjLíneasCreadas[segmento.Item1].Codes.Contains(códigoAñadir))
                                cnjLíneasCreadas[segmento.Item1].Codes.Add(códigoAñadir);
                        }
                    }

                    // Ordeno el texto en el interior point del contorno exterior
                    Text texto = new Text(códigoAñadir) { Txt = centroide, Coordinate = closedLoopWithHoles.Polygon.InteriorPoint, TextHeight = altoTexto };
                    // One label per qualifying contour, placed at the interior point of the outer
                    // polygon so it falls inside the area and outside its holes.
                    DigiNG.DrawingFile.Add(texto);
                }

                // Añado las líneas y borro las originales
                DigiNG.DrawingFile.Add(cnjLíneasCreadas.Values);
                // Clones are added before the originals are deleted; each modified line is
                // replaced, never duplicated.
                DigiNG.DrawingFile.Delete(cnjLíneasCreadas.Keys);

            }
            finally
            {
                // Runs even on an early return or an exception, so the command always ends after
                // one pass.
                Dispose();
            }
        }

    }
}
