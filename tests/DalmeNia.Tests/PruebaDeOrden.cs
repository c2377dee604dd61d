using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Digi21.Digi3D;
using Digi21.DigiNG;
using Digi21.DigiNG.Entities;
using Digi21.DigiNG.IO;
using Digi21.DigiNG.Plugin.Command;
using Digi21.Math;
using Digi21.Utilities;
using Xunit;

// Las órdenes comparten el estado estático del programa: las pruebas van de una en una.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalmeNia.Tests
{
    /// <summary>
    /// Cada prueba parte de un dibujo vacío y sin tareas.
    /// </summary>
    public abstract class PruebaDeOrden
    {
        protected PruebaDeOrden()
        {
            DigiNG.DrawingFile = new MemoryDrawingFile();
            DigiNG.ReferenceFiles.Clear();
            DigiNG.Codes.ActiveCodes.Clear();
            Digi3D.Tasks.Clear();
        }

        /// <summary>
        /// Crea la orden tras la licencia (sin su constructor), le engancha sus propios manejadores
        /// como haría el constructor, le da los argumentos y la inicia como el programa.
        /// </summary>
        protected static T Lanza<T>(params string[] args) where T : Command => (T)Lanza(typeof(T), args);

        protected static Command Lanza(Type tipo, params string[] args)
        {
            var orden = (Command)FormatterServices.GetUninitializedObject(tipo);
            foreach (var método in tipo.GetMethods(BindingFlags.NonPublic | BindingFlags.Instance))
            {
                var evento = typeof(Command).GetEvents().FirstOrDefault(e => método.Name.EndsWith("_" + e.Name))
                    ?? (método.Name.StartsWith("<.ctor>") ? typeof(Command).GetEvent("Initialize") : null);
                var manejador = evento == null ? null : Delegate.CreateDelegate(evento.EventHandlerType, orden, método, false);
                if (manejador != null)
                    evento.AddEventHandler(orden, manejador);
            }
            orden.Args = args;
            orden.OnInitialize();
            return orden;
        }

        protected static Line Línea(string códigos, params double[] xy)
        {
            var línea = new Line(códigos.Split(',').Select(c => new Code(c)));
            for (int i = 0; i < xy.Length; i += 2)
                línea.Points.Add(new Point3D(xy[i], xy[i + 1], 0));
            DigiNG.DrawingFile.Add(línea);
            return línea;
        }

        protected static Line Cuadrado(string códigos, double x, double y, double lado) =>
            Línea(códigos, x, y, x + lado, y, x + lado, y + lado, x, y + lado, x, y);

        protected static Text Texto(string códigos, double x, double y, string txt)
        {
            var texto = new Text(códigos.Split(',').Select(c => new Code(c))) { Coordinate = new Point3D(x, y, 0), TextHeight = 1, Txt = txt };
            DigiNG.DrawingFile.Add(texto);
            return texto;
        }

        /// <summary>
        /// Las entidades no eliminadas, escritas como las escribe el programa.
        /// </summary>
        protected static List<string> Dibujo() => DigiNG.DrawingFile.NoEliminadas().Select(Describe).ToList();

        protected static string Describe(Entity entidad) => Programa.Escribe(entidad);

        /// <summary>
        /// Los textos nuevos con ese código.
        /// </summary>
        protected static List<ReadOnlyText> Textos(string código) =>
            DigiNG.DrawingFile.NoEliminadas().OfType<ReadOnlyText>().QueTenganElCódigo(código).ToList();

        protected static bool Dentro(ReadOnlyText texto, double x0, double y0, double x1, double y1) =>
            x0 < texto.Coordinate.X && texto.Coordinate.X < x1 && y0 < texto.Coordinate.Y && texto.Coordinate.Y < y1;
    }
}
