using Digi21.DigiNG;
using Digi21.DigiNG.Entities;
using Digi21.Digi3D;
using Digi21.DigiNG.Plugin.Command;
using Digi21.DigiNG.Topology;
using Digi21.Math;
using Digi21.Utilities;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace DalmeNia
{
    /// <summary>
    /// Esta orden busca todos los huecos de otra topología (que son polígonos internos topologicamente
    /// como huecos) que necesitan un centroide y los busca en el inP del interior y les pone el
    /// centroide
    /// </summary>
    [Command(Name = "InsertarCentroideHuecoEnPoligonoQueEsHuecoDeOtroPoligono")]
    public class InsertarCentroideHuecoEnPoligonoQueEsHuecoDeOtroPoligono : Command
    {
        public InsertarCentroideHuecoEnPoligonoQueEsHuecoDeOtroPoligono()
        {
            GestorLicencias.CompruebaLicencia();
            this.Initialize += InsertarCentroideHuecoEnPoligonoQueEsHuecoDeOtroPoligono_Initialize;
        }

        private void InsertarCentroideHuecoEnPoligonoQueEsHuecoDeOtroPoligono_Initialize(object sender, EventArgs e)
        {
            try
            {
                // Five arguments are required; with fewer the command warns and is disposed by the
                // finally block.
                if (this.Args.Length < 5)
                {
                    Digi3D.Music(MusicType.Warning);
                    Digi3D.ShowBallon("Parámetros insuficientes", "[códigos_topología] [código del hueco] [texto_centroide] [altura_texto] [código_añadir]", ToolTipIcon.Warning);
                    return;
                }

                var entidadesOrigen = DigiNG.DrawingFile.NoEliminadas().OfType<ReadOnlyLine>().QueTenganAlgúnCódigo(Args[0].Split());
                var códigoHuecoBuscado = new Code(Args[1]);
                string textoCentroide = Args[2];
                double altoTexto = double.Parse(Args[3], CultureInfo.InvariantCulture);
                Code códigoAñadir = new Code(Args[4]);


                var contornos = TopologyAnalyzer.AnalyzeTopology(entidadesOrigen, true).ToList();
                // Existing centroids are recognised by the code to add and the centroid text
                // together. This keeps a second run from labelling holes that were already
                // labelled.
                var textoCentroides = DigiNG.DrawingFile.NoEliminadas().OfType<ReadOnlyText>().
                    Where(t => t.TieneElCódigo(Args[4]) && t.Txt == textoCentroide).ToList();

                // Only holes still lacking a centroid after this step receive a new text.
                TopologyAnalyzer.AnalyzeCentroids(contornos, textoCentroides);


                // De los contornos que tienen huecos miro el hueco que tenga el código
                // y le pongo el centroide en el inpoint del hueco
                foreach (var contorno in contornos.Where(p => p.Holes.Count > 0))
                {

                    // Holes are reached through their enclosing contour, so a closed loop that is
                    // no contour's hole is never labelled here.
                    foreach (var hueco in contorno.Holes.Where(p => p.Centroid == null))
                    {
                        // Busco si el hueco tiene alguna línea con el código que busco
                        foreach (var entidad in hueco.Entities)
                        {
                            // Any single border line carrying the hole code is enough to qualify
                            // the hole.
                            if (entidad.Item1.Codes.Contains(códigoHuecoBuscado))
                            {
                                // Pongo el centroide en el hueco
                                Text texto = new Text(códigoAñadir) { Txt = textoCentroide, Coordinate = hueco.Polygon.InteriorPoint, TextHeight = altoTexto };
                                DigiNG.DrawingFile.Add(texto);
                                // Leaves the entity loop so each hole gets only one label even if
                                // several of its lines carry the code.
                                break; //salgo del bucle de entidades
                            }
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
