// Stand-in for the host program's API (Digi21.DigiNG.Plugin.Command), which can't be had here:
// the base of the plug-in's commands, with the calls the host side makes on them.
using System;
using Digi21.DigiNG.Entities;
using Digi21.Math;

namespace Digi21.DigiNG.Plugin.Command
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CommandAttribute : Attribute
    {
        /// <summary>
        /// Nombre que el usuario escribe para lanzar la orden.
        /// </summary>
        public string Name { get; set; }
    }

    public class EntitySelectedEventArgs : EventArgs
    {
        public EntitySelectedEventArgs(Entity entity)
        {
            Entity = entity;
        }

        public Entity Entity { get; }
    }

    public class Command : IDisposable
    {
        public string[] Args { get; set; }

        public event EventHandler Initialize;
        public event EventHandler SetFocus;
        public event EventHandler<Point3DEventArgs> DataUp;
        public event EventHandler<EntitySelectedEventArgs> EntitySelected;

        /// <summary>
        /// La orden ha terminado.
        /// </summary>
        public bool Disposed { get; private set; }

        public void Dispose()
        {
            Disposed = true;
            if (DigiNG.ComandoEnCurso == this)
                DigiNG.ComandoEnCurso = null;
        }

        // Lado del programa: lanzan los eventos de la orden, que pasa a ser la orden en curso.
        public void OnInitialize()
        {
            DigiNG.ComandoEnCurso = this;
            Initialize?.Invoke(this, EventArgs.Empty);
        }

        public void OnDataUp(Point3D coordinates)
        {
            DigiNG.ComandoEnCurso = this;
            DataUp?.Invoke(this, new Point3DEventArgs(coordinates));
        }

        internal void OnEntitySelected(Entity entity) => EntitySelected?.Invoke(this, new EntitySelectedEventArgs(entity));
    }
}
