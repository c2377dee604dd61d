/*
 * Splits a picked line at each point where it crosses other visible lines. Initialize and SetFocus
 * show a prompt in the status bar. Each DataUp asks DigiNG to select a line still in the drawing
 * file at the clicked point. EntitySelected then walks the line's segments, adding a new line with
 * the same codes for each piece between crossings. It deletes the original and disposes the
 * command.
 */
using Digi21.Digi3D;
using Digi21.DigiNG;
using Digi21.DigiNG.Entities;
using Digi21.DigiNG.Plugin;
using Digi21.DigiNG.Plugin.Command;
using Digi21.DigiNG.Topology;
using Digi21.Math;
using Digi21.Utilities;
using System;
using System.Linq;
using System.Windows.Forms;

namespace DalmeNia
{
    [Command(Name = "partir_intersecciones_linea")]
    public class PartirLineaEnIntersecciones : Command
    {
        public PartirLineaEnIntersecciones()
        {
            GestorLicencias.CompruebaLicencia();
            this.Initialize += PartirLineaEnIntersecciones_Initialize;
            this.SetFocus += PartirLineaEnIntersecciones_SetFocus;
            this.DataUp += PartirLineaEnIntersecciones_DataUp;
            this.EntitySelected += PartirLineaEnIntersecciones_EntitySelected;
        }

        private void PartirLineaEnIntersecciones_EntitySelected(object sender, EntitySelectedEventArgs e)
        {
            try
            {
                ReadOnlyLine seleccionada = e.Entity as ReadOnlyLine;

                // Only visible lines whose window overlaps the selected line's window are tested,
                // which keeps the intersection search to nearby candidates.
                var intersecciones = DigiNG.DrawingFile.Visibles().ExplotaAReadOnlyLine().QueSolapanCon(new Window2D(seleccionada)).DetectIntersections();
                Line nuevaLínea = new Line(seleccionada.Codes);
                // Each pass handles the segment from vertex i to i+1 and adds only its start
                // vertex, so the last vertex is appended after the loop.
                for (int i = 0; i < seleccionada.Points.Count - 1; i++)
                {
                    // Todo segmento comienza en un vértice
                    nuevaLínea.Points.Add(seleccionada.Points[i]);

                    // Ahora miro en cuáles caen intersecciones
                    var cómputosSegmento = intersecciones.SoloDeSegmento(seleccionada, i);
                    Point2D vérticeComienzoSegmento = (Point2D)seleccionada.Points[i];

                    // Ordeno las intersecciones por distancia al vértice
                    var inpointsOrdenados = cómputosSegmento.Select(v => new { v, distancia = (v.Key - vérticeComienzoSegmento).Module }).OrderBy(a => a.distancia).Select(a => a.v.Key);

                    foreach (Point2D inpointOrdenado in inpointsOrdenados)
                    {
                        // Interpolo z de punto (averiguo el segmento en el que está el inpoint)
                        Segment segmentoSeleccionado = new Segment(seleccionada.Points[i], seleccionada.Points[i + 1]);
                        // Crossings are found in 2D, so their height is interpolated on the 3D
                        // segment.
                        double InterpolatedZ = segmentoSeleccionado.InterpolatedZ(inpointOrdenado);
                        nuevaLínea.Points.Add(new Point3D(inpointOrdenado.X, inpointOrdenado.Y, InterpolatedZ));
                        // The current piece ends at the crossing and is added, and the next piece
                        // starts at that same 3D point, so the pieces stay joined.
                        DigiNG.DrawingFile.Add(nuevaLínea);

                        nuevaLínea = new Line(seleccionada.Codes);
                        nuevaLínea.Points.Add(new Point3D(inpointOrdenado.X, inpointOrdenado.Y, InterpolatedZ));
                    }

                }

                // The final piece runs from the last crossing, or from the first vertex if there
                // were none, to the last vertex; with no crossings the line is replaced by an
                // identical copy.
                nuevaLínea.Points.Add(seleccionada.Points.Last());
                DigiNG.DrawingFile.Add(nuevaLínea);

                DigiNG.DrawingFile.Delete(e.Entity);
            }
            finally
            {
                // The command ends after one selection, whether the split finished or threw.
                Dispose();
            }

        }

        private void PartirLineaEnIntersecciones_DataUp(object sender, Point3DEventArgs e)
        {
            // The filter accepts only lines that are in the drawing file; the chosen entity
            // arrives in EntitySelected.
            DigiNG.SelectEntity(e.Coordinates, entidad => (entidad is ReadOnlyLine) && DigiNG.DrawingFile.Contains(entidad));
        }

        private void PartirLineaEnIntersecciones_Initialize(object sender, EventArgs e)
        {
            SolicitaSeleccionarEntidad();
        }

        private void PartirLineaEnIntersecciones_SetFocus(object sender, EventArgs e)
        {
            SolicitaSeleccionarEntidad();
        }

        private static void SolicitaSeleccionarEntidad()
        {
            Digi3D.StatusBar.Text = "Selecciona la línea a partir en sus intersecciones...";
        }
    }
}
