/*
 * Toggles the codes passed as arguments on a picked line: each code is removed if the line has it
 * and added if it does not. Initialize rejects an empty argument list. DataUp selects a line at
 * the clicked point, and EntitySelected replaces it with a modified clone, starts a new
 * transaction and redraws. The command is not disposed after a selection, so several lines can be
 * toggled in turn.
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
using System.Collections.Generic;
using System.Windows.Forms;

namespace DalmeNia
{
    /// <summary>
    /// Esta orden selecciona una entidad y si el código dado lo tiene lo quita y si no lo tiene lo pone
    /// </summary>
    [Command(Name = "pone_o_quita_codigo")]    
    public class PoneOQuitaCodigo: Command
    {
        public PoneOQuitaCodigo()
        {
            GestorLicencias.CompruebaLicencia();
            this.Initialize += PoneOQuitaCodigo_Initialize;
            this.SetFocus += PoneOQuitaCodigo_SetFocus;
            this.DataUp += PoneOQuitaCodigo_DataUp;
            this.EntitySelected += PoneOQuitaCodigo_EntitySelected;
        }

        private void PoneOQuitaCodigo_EntitySelected(object sender, EntitySelectedEventArgs e)
        {
            Entity entidadModificada = e.Entity.Clone();
            // Arguments are applied in order, so a code repeated in the arguments is toggled twice
            // and ends as it began.
            foreach (string código in Args)
            {
                if (entidadModificada.TieneElCódigo(código))
                    entidadModificada.Codes.Remove(new Code(código));
                else
                    entidadModificada.Codes.Add(new Code(código));
            }
            // If every code was removed, the clone is not added, so the original is deleted with
            // no replacement.
            if (entidadModificada.Codes.Count>0)
                DigiNG.DrawingFile.Add(entidadModificada);
            DigiNG.DrawingFile.Delete(e.Entity);

            // Actualizar la ventana
            DigiNG.NewTransaction();
            DigiNG.RenderScene();
        }

        private void PoneOQuitaCodigo_DataUp(object sender, Point3DEventArgs e)
        {
            DigiNG.SelectEntity(e.Coordinates, entidad => entidad is ReadOnlyLine);
        }

        private void PoneOQuitaCodigo_SetFocus(object sender, EventArgs e)
        {
            SolicitaSeleccionaEntidad();
        }

        private void PoneOQuitaCodigo_Initialize(object sender, EventArgs e)
        {
            // With no codes there is nothing to toggle, so the command closes at once.
            if (Args.Length == 0)
            {
                MessageBox.Show("No se han especificado parámetros");
                Dispose();
            }
        }

        private void SolicitaSeleccionaEntidad()
        {
            Digi3D.StatusBar.Text = "Selecciona la entidad para añadir o quitar código";
        }
    }
}
