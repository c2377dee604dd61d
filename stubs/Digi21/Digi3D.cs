// Stand-in for the host program's API (Digi21.Digi3D), which can't be had here: sounds,
// balloons, tasks and the status bar are written to the console (standard error), and the tasks
// are kept.
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Digi21.DigiNG.Entities;
using Digi21.Math;

namespace Digi21.Digi3D
{
    public enum MusicType { Information, Warning, Error, Stop }

    public enum TaskSeverity { Information, Warning }

    public static class Digi3D
    {
        public static TaskCollection Tasks { get; } = new TaskCollection();

        public static void Music(MusicType tipo) => Console.Error.WriteLine("[sonido] " + tipo);

        public static void ShowBallon(string título, string texto, int segundos) =>
            Console.Error.WriteLine("[globo] " + título + ": " + texto);

        public static void ShowBallon(string título, string texto, ToolTipIcon icono) =>
            Console.Error.WriteLine("[globo " + icono + "] " + título + ": " + texto);

        public static class StatusBar
        {
            private static string texto;

            public static string Text
            {
                get => texto;
                set
                {
                    texto = value;
                    Console.Error.WriteLine("[barra de estado] " + value);
                }
            }
        }
    }

    public abstract class Task
    {
        protected Task(Entity entity, string description, TaskSeverity severity)
        {
            Entity = entity;
            Description = description;
            Severity = severity;
        }

        public Entity Entity { get; }
        public string Description { get; }
        public TaskSeverity Severity { get; }
    }

    public class TaskEntityGotoPoint : Task
    {
        public TaskEntityGotoPoint(Point3D point, Entity entity, int number, string description, TaskSeverity severity)
            : base(entity, description, severity)
        {
            Point = point;
        }

        public Point3D Point { get; }
    }

    public class TaskZoomEntity : Task
    {
        public TaskZoomEntity(Entity entity, int number, string description, TaskSeverity severity)
            : base(entity, description, severity)
        {
        }
    }

    /// <summary>
    /// Lista de tareas: cada una se muestra al añadirla.
    /// </summary>
    public class TaskCollection : Collection<Task>
    {
        protected override void InsertItem(int index, Task item)
        {
            Console.Error.WriteLine("[tarea " + item.Severity + "] " + item.Description);
            base.InsertItem(index, item);
        }
    }
}
