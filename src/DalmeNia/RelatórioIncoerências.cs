using Digi21.DigiNG.Entities;
using Digi21.DigiNG.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using Digi21.DigiNG;
using Digi21.Utilities;
using Digi21.Digi3D;
using Digi21.DigiNG.Plugin.Command;
using Digi21.DigiNG.Topology;

namespace DalmeNia
{
    [Command(Name = "CampoATexto")]
    public class CampoATexto : Command
    {
        public CampoATexto()
        {
            // The licence is checked when the command is built, before any argument is read.
            GestorLicencias.CompruebaLicencia();
            Initialize += CampoATexto_Initialize;
        }
        private void CampoATexto_Initialize(Object sender, EventArgs e)
        {
            try
            {
                // With fewer than two arguments the command stops with a balloon showing the
                // expected syntax.
                if (Args.Length < 2)
                {
                    Digi3D.Music(MusicType.Stop);
                    Digi3D.ShowBallon("Parámetros insuficientes", "[código] [campo]", 2);
                    return;
                }

                //Atributos de base de datos de las entidades de los ficheros de referencia
                foreach (IReadOnlyDrawingFile archivo in DigiNG.ReferenceFiles)
                {
                    // The code in Args[0] is used both to pick entities and as the table key of
                    // their database attributes.
                    foreach (Entity item in archivo.Where(en => en.TieneElCódigo(Args[0])))
                    {
                        var atributosBaseDatos = archivo.get_DatabaseAttributes(item);

                        // Entities without a record for this code, or without the field, are
                        // skipped silently.
                        if (atributosBaseDatos.ContainsKey(Args[0]) == true) //Busca en todas las líneas de la capa de referencia el código
                        {
                            if (atributosBaseDatos[Args[0]].ContainsKey(Args[1])) //Busca el campo en los atributos del código
                            {

                                //Creación de entidad tipo texto
                                Text texto = new Text(DigiNG.Codes.ActiveCodes) //Código activo
                                {
                                    TextHeight = DigiNG.ActiveParameters.TextHeight, //Altura de texto activa
                                    Txt = atributosBaseDatos[Args[0]][Args[1]].ToString(),
                                    Coordinate = item.Center
                                };
                                // The text goes into the active drawing, not the reference file it
                                // was read from.
                                DigiNG.DrawingFile.Add(texto); //Añade el texto al fichero
                                DigiNG.DrawEntity(texto); //Dibuja el texto en pantalla

                            }
                        }
                    }
                }

            }
            finally
            {
                // Dispose in finally ends the command after one run, including after the early
                // return or an exception.
                Dispose();
            }
        }
    }
    [Command(Name = "EliminaCentroidesDuplicados")]
    public class EliminaCentroidesDuplicados : Command
    {
        public EliminaCentroidesDuplicados()
        {
            GestorLicencias.CompruebaLicencia();
            Initialize += EliminaCentroidesDuplicados_Initialize;
        }
        private void EliminaCentroidesDuplicados_Initialize(Object sender, EventArgs e)
        {
            try
            {
                if (Args.Length < 2)
                {
                    Digi3D.Music(MusicType.Stop);
                    Digi3D.ShowBallon("Parámetros insuficientes", "[códigos_topologia] [texto_centroide_a_eliminar]", 2);
                    return;
                }

                List<ReadOnlyText> listaEntidadesEliminar = new List<ReadOnlyText>();

                var líneasConCódigos = DigiNG.DrawingFile
                    .NoEliminadas() //Solo las no eliminadas
                    .OfType<ReadOnlyLine>()
                    .QueTenganAlgúnCódigo(Args[0].Split()); //Entidades que tengan los códigos correspondientes

                // ToList keeps the analysed loops, since AnalyzeCentroids writes centroid results
                // onto them and the later loops read those same objects.
                var topología = líneasConCódigos
                            .AnalyzeTopology(true) //Analiza la topología de las entidades en base a los códigos 
                            .ToList(); //Para poder iterarla de nuevo

                // The callback runs for polygons holding more than one label; the texts are
                // filtered by any of the topology codes, as the lines are.
                TopologyAnalyzer.AnalyzeCentroids(topología,
                    DigiNG.DrawingFile.NoEliminadas() //Solo las no eliminadas
                    .OfType<ReadOnlyText>()
                    .QueTenganAlgúnCódigo(Args[0].Split()), //Textos que tengan alguno de los códigos
                    (loop, duplicadas) =>
                {
                    List<ReadOnlyText> duplicadasTexto = new List<ReadOnlyText>();
                    foreach (ReadOnlyText entidad in duplicadas)
                    {
                        if (entidad.Txt == Args[1])
                        {
                            duplicadasTexto.Add(entidad);
                        }
                    }
                    // When every duplicate in this polygon carries the given text, start at 1 so
                    // one label survives; otherwise all matching ones go, since a label with other
                    // text remains. Example: 3 duplicates all matching delete 2; 3 duplicates with
                    // 2 matching delete both.
                    for (int a = duplicadas.Count() == duplicadasTexto.Count() ? 1 : 0; a < duplicadasTexto.Count(); a++)
                    {
                        listaEntidadesEliminar.Add(duplicadasTexto[a]);
                    }
                });

                // Deletion is gathered and done once after the analysis, so the drawing is not
                // changed while centroids are still being matched.
                DigiNG.DrawingFile.Delete(listaEntidadesEliminar);

                DigiNG.RenderScene();


            }
            finally
            {
                Dispose();
            }
        }
    }
    [Command(Name = "InsertaCentroideEnPoligonoYSusHuecos")]
    public class InsertaCentroideEnPoligonoYSusHuecos : Command
    {
        public InsertaCentroideEnPoligonoYSusHuecos()
        {
            Initialize += InsertaCentroideEnPoligonoYSusHuecos_Initialize;
        }
        private void InsertaCentroideEnPoligonoYSusHuecos_Initialize(Object sender, EventArgs e)
        {
            try
            {
                if (Args.Length < 5)
                {
                    Digi3D.Music(MusicType.Stop);
                    Digi3D.ShowBallon("Parámetros insuficientes", "[códigos_topología] [texto_centroide] [texto_hueco] [altura_texto] [código_centroide]", 2);
                    return;
                }

                // Split with no arguments breaks on whitespace, so several topology codes are
                // passed as one argument.
                string[] códigosTopología = Args[0].Split();
                string txtCentroide = Args[1];
                string txtHueco = Args[2];
                // Height is parsed with the invariant culture, so a dot is the decimal separator;
                // an unreadable value throws and ends the command through the finally.
                double alturaTexto = double.Parse(Args[3], System.Globalization.CultureInfo.InvariantCulture);
                Code códigoTexto = new Code(Args[4]);

                var líneasConCódigos = DigiNG.DrawingFile
                    .NoEliminadas() //Solo las no eliminadas
                    .OfType<ReadOnlyLine>()
                    .QueTenganAlgúnCódigo(códigosTopología); //Entidades que tengan los códigos correspondientes

                // Analizamos la topología de las entidades
                var topología = líneasConCódigos
                            .AnalyzeTopology(true) //Analiza la topología de las entidades en base a los códigos 
                            .ToList(); //Para poder iterarla de nuevo

                TopologyAnalyzer.AnalyzeCentroids(topología,
                    DigiNG.DrawingFile.NoEliminadas() //Solo las no eliminadas
    .OfType<ReadOnlyText>()
    .Where(t => t.TieneElCódigo(Args[4]))); //Entidades que tengan los códigos correspondientes

                //Coloca el texto de hueco en los huecos sin centroide
                foreach (ClosedLoopWithHoles poligono in topología)
                {
                    // Only holes still without a centroid after the first analysis get the hole
                    // text.
                    foreach (ClosedLoop hueco in poligono.Holes.Where(p => p.Centroid is null))
                    {
                        Text Texto = new Text(códigoTexto)
                        {
                            Txt = txtHueco,
                            Coordinate = hueco.Polygon.InteriorPoint,
                            TextHeight = alturaTexto
                        };
                        DigiNG.DrawingFile.Add(Texto);
                    }

                }

                // Topology is analysed again so the hole labels just added count as centroids;
                // without this the outer polygons that are also holes of others would get a second
                // label.
                var topologíaHuecos = líneasConCódigos
                          .AnalyzeTopology(true) //Analiza la topología de las entidades en base a los códigos 
                          .ToList(); //Para poder iterarla de nuevo

                TopologyAnalyzer.AnalyzeCentroids(topologíaHuecos,
                                  DigiNG.DrawingFile.NoEliminadas() //Solo las no eliminadas
    .OfType<ReadOnlyText>()
    .Where(t => t.TieneElCódigo(Args[4]))); //Entidades que tengan los códigos correspondientes

                //Coloca el texto de centroide en los polígonos sin centroide
                foreach (ClosedLoopWithHoles poligono in topologíaHuecos.Where(p => p.Centroid is null))
                {
                    Text Texto = new Text(códigoTexto)
                    {
                        Txt = txtCentroide,
                        Coordinate = poligono.Polygon.InteriorPoint,
                        TextHeight = alturaTexto
                    };
                    DigiNG.DrawingFile.Add(Texto);
                }

            }
            finally
            {
                Dispose();
            }
        }
    }
}
