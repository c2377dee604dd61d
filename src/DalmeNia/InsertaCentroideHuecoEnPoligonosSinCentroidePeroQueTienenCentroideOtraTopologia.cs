using Digi21.DigiNG;
using Digi21.DigiNG.Entities;
using Digi21.Digi3D;
using Digi21.DigiNG.Plugin.Command;
using Digi21.DigiNG.Topology;
using Digi21.Utilities;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace DalmeNia
{
    /// <summary>
    /// Esta orden busca todos los polígonos del grupo de códigos que no tengan centroide y se fija en los huecos
    /// si hay algún texto del grupo de códigos de topología que cae dentro de alguno de los huecos que identifica
    /// lo pone como centroide
    /// </summary>
    [Command(Name = "InsertaCentroideHuecoEnPoligonosSinCentroidePeroQueTienenCentroideOtraTopologia")]
    public class InsertaCentroideHuecoEnPoligonosSinCentroidePeroQueTienenCentroideOtraTopologia : Command
    {
        public InsertaCentroideHuecoEnPoligonosSinCentroidePeroQueTienenCentroideOtraTopologia()
        {
            GestorLicencias.CompruebaLicencia();
            this.Initialize += InsertaCentroideHuecoEnPoligonosSinCentroidePeroQueTienenCentroideOtraTopologia_Initialize;
        }

        private void InsertaCentroideHuecoEnPoligonosSinCentroidePeroQueTienenCentroideOtraTopologia_Initialize(object sender, EventArgs e)
        {
            try
            {
                // Four arguments are needed; otherwise a warning is shown and the command is
                // disposed by the finally block.
                if (this.Args.Length < 4)
                {
                    Digi3D.Music(MusicType.Warning);
                    Digi3D.ShowBallon("Parámetros insuficientes", "[códigos_topología] [texto_centroide] [altura_texto] [código_añadir]", ToolTipIcon.Warning);
                    return;
                }

                var entidadesOrigen = DigiNG.DrawingFile.NoEliminadas().OfType<ReadOnlyLine>().QueTenganAlgúnCódigo(Args[0].Split());
                string textoCentroide = Args[1];
                double altoTexto = double.Parse(Args[2], CultureInfo.InvariantCulture);
                Code códigoAñadir = new Code(Args[3]);

                var contornos = TopologyAnalyzer.AnalyzeTopology(entidadesOrigen, true).ToList();
                // Texts are filtered by any of the topology codes, as the lines are.
                var textoCentroides = DigiNG.DrawingFile.NoEliminadas().OfType<ReadOnlyText>().
                    QueTenganAlgúnCódigo(Args[0].Split()).ToList();

                // Pone los centroides del texto en los contornos
                TopologyAnalyzer.AnalyzeCentroids(contornos, textoCentroides);

                // Para cada contorno que no tenga centroide busco un centroide en su interior
                // (aquellos que no tienen centroide son huecos identificados de otra topología)
                foreach (var contorno in contornos.Where(p => p.Centroid == null))
                {
                    //Busco un centroide que esté en el interior del polígono contorno
                    foreach (var textoEncontrado in DigiNG.DrawingFile.NoEliminadas().OfType<ReadOnlyText>())
                    {
                        // Every non-deleted text in the drawing is tested, whatever its code, and
                        // the first one strictly inside wins; points on the border do not count.
                        if (contorno.Polygon.AnalyzePointPosition(textoEncontrado.Coordinate) == PointPosition.PointIn)
                        {
                            // Poner centroide en el interior del contorno
                            Text centroide = new Text(códigoAñadir) { Txt = textoCentroide, Coordinate = textoEncontrado.Coordinate, TextHeight = altoTexto };
                            DigiNG.DrawingFile.Add(centroide);
                            // Stops after the first text found, so each contour gets at most one
                            // new centroid.
                            break;
                        }
                    }
                }
            }
            finally
            {
                Dispose();
            }


        }
    }
}
