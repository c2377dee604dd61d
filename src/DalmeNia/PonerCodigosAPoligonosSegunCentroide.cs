/*
 * Adds a given code to the boundary lines of each topological polygon that contains a text equal
 * to the second argument. The arguments are whitespace-separated boundary codes, the centroid
 * text, and the code to add. Each affected line is cloned and given the code, the clones are added
 * and the originals deleted, and the command disposes itself when it finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Digi21.DigiNG.Plugin.Command;
using Digi21.DigiNG.Topology;
using Digi21.DigiNG;
using Digi21.DigiNG.Entities;
using Digi21.Utilities;
using Digi21.Digi3D;

using System.Windows.Forms;

namespace DalmeNia
{
    [Command(Name = "poner_codigos_a_poligonos_segun_centroide")]
	public class PonerCodigosAPoligonosSegunCentroide : Command
	{
		public PonerCodigosAPoligonosSegunCentroide()
		{
            GestorLicencias.CompruebaLicencia();

            Initialize += (s1, e1) =>
			{
				try
				{
					// With fewer than three arguments the command beeps, shows the expected usage
					// and returns, and the finally block still disposes it.
					if (Args.Length < 3)
                    {
						Digi3D.Music(MusicType.Error);
						Digi3D.ShowBallon("Parámetros insuficientes", "[códigos_topologia] [texto_centroide] [código_añadir]", 2);
						return;
                    }

                    var áreasLímitesCódigo = Args[0].Split();
                    var códigoAAñadir = new Code(Args[2]);

                    // Only non-deleted lines carrying at least one of the listed codes are used to
                    // build the polygons.
                    var polígonosTopológicos = DigiNG.DrawingFile.NoEliminadas().OfType<ReadOnlyLine>().QueTenganAlgúnCódigo(áreasLímitesCódigo).AnalyzeTopology(true).ToList();

                    polígonosTopológicos.AnalyzeCentroids(DigiNG.DrawingFile.NoEliminadas().OfType<ReadOnlyText>().Where(t => t.Txt == Args[1]));

                    // Keyed by the original line, so a line shared by two polygons that both have
                    // centroids is cloned once and gets the code once.
                    var entidadesAModificar = new Dictionary<ReadOnlyLine, Line>();
                    foreach(var polígonoTopológico in polígonosTopológicos.Where(p => p.Centroid != null))
                    {
                        foreach(var entidad in polígonoTopológico.Entities)
                        {
                            if (!entidadesAModificar.ContainsKey(entidad.Item1))
                                entidadesAModificar[entidad.Item1] = entidad.Item1.Clone();
                            if (!entidadesAModificar[entidad.Item1].Codes.Contains(códigoAAñadir))
                                entidadesAModificar[entidad.Item1].Codes.Add(códigoAAñadir);
                        }
                    }
                    DigiNG.DrawingFile.Add(entidadesAModificar.Values);
                    DigiNG.DrawingFile.Delete(entidadesAModificar.Keys);
                }
				finally
				{
					Dispose();
				}
			};
		}
	}
}
