/*
 * Tags street-axis lines with the names of overlapping texts, where lines and texts both carry the
 * code passed as the first argument. Each matching line is replaced by a clone with the text's
 * content as an extra code, and the text is deleted. Afterwards it adds information tasks for axis
 * lines whose code count is not three and for texts still present. All the work runs once in the
 * Initialize handler, and the command then disposes itself.
 */
using System;
using System.Linq;
using Digi21.DigiNG;
using Digi21.DigiNG.Entities;
using Digi21.DigiNG.Plugin.Command;
using Digi21.Digi3D;
using System.Collections.Generic;
using Digi21.Math;
using System.Windows.Forms;
using Digi21.Utilities;
using Digi21.DigiNG.Topology;

namespace DalmeNia
{
    [CommandAttribute(Name = "AsignaNombreCalles")]
    public class AsignaNombreCalles : Command
	{
		public AsignaNombreCalles()
		{
            GestorLicencias.CompruebaLicencia();
            
			this.Initialize += AsignaNombreCalles_Initialize;
		}

		private void AsignaNombreCalles_Initialize(object sender, EventArgs e)
		{
			try
			{



                // Without a code argument it plays a sound, shows a balloon and returns, and the
                // finally block still disposes the command.
                if (Args.Length < 1)
                {
                    Digi3D.Music(MusicType.Information);
                    Digi3D.ShowBallon("Parámetros insuficientes", "[código]", 2);
                    return;
                }


                var líneas = DigiNG.DrawingFile.OfType<ReadOnlyLine>().NoEliminadas().QueTenganElCódigo(Args[0]);

                var textos = DigiNG.DrawingFile.OfType<ReadOnlyText>().NoEliminadas().QueTenganElCódigo(Args[0]);

                List<Entity> eliminables = new List<Entity>();

                List<Entity> añadibles = new List<Entity>();

                foreach (var línea in líneas)
                {
                    // Only lines with exactly two codes are candidates, so a line that already
                    // holds a third code is left as it is.
                    if (línea.Codes.Count == 2)
                    {
                        foreach (var texto in textos)
                        {
                            // Overlap is tested on bounding windows, and the break keeps only the
                            // first overlapping text. A text stays in the candidates, so it can be
                            // attached to more than one line.
                            if (Window2D.Intersects(new Window2D(línea), new Window2D(texto)))
                            {
                                var clon = línea.Clone();

                                clon.Codes.Add(new Code(texto.Txt));

                                añadibles.Add(clon);

                                eliminables.Add(línea);

                                eliminables.Add(texto);

                                break;
                            }
                        }
                    }

                }

                // Deletions and additions wait until the loops end, so the drawing is not changed
                // while it is being enumerated.
                if (eliminables.Count > 0)
                {
                    DigiNG.DrawingFile.Delete(eliminables);
                    DigiNG.DrawingFile.Add(añadibles);
                }


                // Querying again drops the texts deleted above, leaving only texts that were not
                // assigned.
                textos = DigiNG.DrawingFile.OfType<ReadOnlyText>().NoEliminadas().QueTenganElCódigo(Args[0]);

                foreach (var línea in DigiNG.DrawingFile.OfType<ReadOnlyLine>().NoEliminadas().QueTenganElCódigo(Args[0]))
                {
                    if (línea.Codes.Count != 3)
                    {
                        Digi3D.Tasks.Add(new TaskEntityGotoPoint(línea.Points[0], línea, 2, "Eje sin texto de vial", TaskSeverity.Information));
                    }
                }


                foreach (var texto in textos)
                {
                    Digi3D.Tasks.Add(new TaskEntityGotoPoint(texto.Coordinate, texto, 2, "Texto de eje de vial sin asignar", TaskSeverity.Information));
                }


            }
            finally
            {
                Dispose();
            }
		}
	}
}
