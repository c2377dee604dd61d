/*
 * An interactive command that gives one centroid, and its polygon's boundary, the code of another
 * centroid. The user first picks centroid A, which must be in the drawing file, and then centroid
 * B, which can be any text. The field centroideA keeps the first pick between events and decides
 * both the status-bar prompt and the pick filter. If the first codes of A and B differ, the
 * polygon around A is found and its lines swap A's code for B's. A is then replaced by a new text
 * that has B's code and text but keeps A's position, height and justification.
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
using Digi21.Math;

using System.Windows.Forms;

namespace DalmeNia
{
    [Command(Name = "SustituyeCentroideYCodigoContorno")]
	public class SustituyeCentroideYCodigoContorno : Command
	{
		/// <summary>
		/// The first picked centroid, or null while the command is waiting for the first pick.
		/// </summary>
		ReadOnlyText centroideA;

		public SustituyeCentroideYCodigoContorno()
		{
            GestorLicencias.CompruebaLicencia();

            Initialize += SustituyeCentroideYCodigoContorno_Initialize;
			SetFocus += SustituyeCentroideYCodigoContorno_SetFocus;
			DataUp += SustituyeCentroideYCodigoContorno_DataUp;
			EntitySelected += SustituyeCentroideYCodigoContorno_EntitySelected;
		}

		private void SustituyeCentroideYCodigoContorno_EntitySelected(object sender, EntitySelectedEventArgs e)
		{
			if(centroideA == null)
			{
				centroideA = e.Entity as ReadOnlyText;
				SolicitaSeleccionaEntidad();
            }
            else
            {
				var centroideB = e.Entity as ReadOnlyText;
				// Only the first codes are compared. If they are equal nothing happens and
				// centroideA stays set, so the next pick is treated as B again.
				if(centroideA.Codes[0].Name.CompareTo(centroideB.Codes[0].Name) != 0)
                {
                    // Polygons are built only from non-deleted lines that have A's first code, so
                    // the boundary found is coded like A.
                    var polígonosTopológicos = DigiNG.DrawingFile.NoEliminadas().OfType<ReadOnlyLine>().QueTenganElCódigo(centroideA.Codes[0].Name).AnalyzeTopology(false).ToList();
                    polígonosTopológicos.AnalyzeCentroids(new ReadOnlyText[] { centroideA });
                    // This is null when A lies inside none of the built polygons, and then the
                    // command goes back to waiting for a first pick.
                    var polígonoTopológicoA = polígonosTopológicos.Where(p => p.Centroid == centroideA).FirstOrDefault();
                    if(polígonoTopológicoA == null)
                    {
						MessageBox.Show("No se ha localizado ningún polígono para el primer centroide seleccionado");
						centroideA = null;
						SolicitaSeleccionaEntidad();
                        return;
                    }

					// Each boundary line is replaced by a clone that has A's code removed and B's
					// code added.
					foreach (var entidad in polígonoTopológicoA.Entities)
                    {
						var nuevaEntidad = entidad.Item1.Clone();
						nuevaEntidad.Codes.Remove(new Code(centroideA.Codes[0].Name));
						nuevaEntidad.Codes.Add(new Code(centroideB.Codes[0].Name));
                        DigiNG.DrawingFile.Add(nuevaEntidad);
                        DigiNG.DrawingFile.Delete(entidad.Item1);
                    }

					var nuevoCentroide = new Text(centroideB.Codes[0]) { Txt = centroideB.Txt, Coordinate = centroideA.Coordinate, TextHeight = centroideA.TextHeight, Justification = centroideA.Justification };
					DigiNG.DrawingFile.Add(nuevoCentroide);
                    DigiNG.DrawingFile.Delete(centroideA);

                    DigiNG.RenderScene();
                    // The next pick is taken again as the first centroid.
                    centroideA = null;
                    SolicitaSeleccionaEntidad();
                }
            }
        }

		private void SustituyeCentroideYCodigoContorno_DataUp(object sender, Point3DEventArgs e)
		{
			// The first pick accepts only texts in the drawing file, because A is later deleted
			// from it. The second pick accepts any text.
			if(centroideA == null)
				DigiNG.SelectEntity(e.Coordinates, entidad => entidad is ReadOnlyText && DigiNG.DrawingFile.Contains(entidad));
			else
				DigiNG.SelectEntity(e.Coordinates, entidad => entidad is ReadOnlyText);
		}

		private void SustituyeCentroideYCodigoContorno_Initialize(object sender, EventArgs e)
		{
			SolicitaSeleccionaEntidad();
		}

		private void SustituyeCentroideYCodigoContorno_SetFocus(object sender, EventArgs e)
		{
			SolicitaSeleccionaEntidad();
		}

		private void SolicitaSeleccionaEntidad()
        {
            if (centroideA == null)
                Digi3D.StatusBar.Text = "Selecciona el centroide a modificar";
			else
                Digi3D.StatusBar.Text = "Selecciona el centroide con los datos a heredar";
		}
	}
}
