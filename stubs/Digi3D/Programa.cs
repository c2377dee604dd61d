// Stand-in for the host program (a CAD program for photogrammetry), which can't be had here:
//   mono Digi3D.exe <dibujo> <orden> [argumentos…]
// reads the drawing, creates the command by the Name of its CommandAttribute, sets its Args,
// raises Initialize and, while the command has not ended, raises DataUp at each point "x,y,z"
// read from standard input. At the end it writes the entities not deleted to standard output.
// A drawing holds one entity a line:
//   L <código>[,<código>…] <x>,<y>,<z> <x>,<y>,<z> …
//   T <código>[,<código>…] <x>,<y>,<z> <altura> <texto…>
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Digi21.DigiNG.Entities;
using Digi21.DigiNG.Plugin.Command;
using Digi21.Math;
using Digi21.Utilities;

namespace Digi21.Digi3D
{
    public static class Programa
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Uso: Digi3D.exe <dibujo> <orden> [argumentos…]");
                return 2;
            }
            foreach (var línea in File.ReadAllLines(args[0]).Where(l => l.Trim() != ""))
                DigiNG.DigiNG.DrawingFile.Add(LeeEntidad(línea));

            var plugin = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DalmeNia.dll"));
            var tipo = plugin.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<CommandAttribute>()?.Name == args[1]);
            if (tipo == null)
            {
                Console.Error.WriteLine("Orden desconocida: " + args[1]);
                return 2;
            }

            Command orden;
            try
            {
                orden = (Command)Activator.CreateInstance(tipo);
            }
            catch (TargetInvocationException error)
            {
                // La comprobación de licencia del constructor rechaza la orden.
                Console.Error.WriteLine(error.InnerException.Message);
                return 1;
            }
            orden.Args = args.Skip(2).ToArray();
            orden.OnInitialize();

            string entrada;
            while (!orden.Disposed && (entrada = Console.ReadLine()) != null)
                if (entrada.Trim() != "")
                    orden.OnDataUp(LeePunto(entrada));

            foreach (var entidad in DigiNG.DigiNG.DrawingFile.NoEliminadas())
                Console.WriteLine(Escribe(entidad));
            return 0;
        }

        private static Entity LeeEntidad(string línea)
        {
            var partes = línea.Trim().Split(new[] { ' ' }, 5, StringSplitOptions.RemoveEmptyEntries);
            var códigos = partes[1].Split(',').Select(c => new Code(c));
            if (partes[0] == "T")
                return new Text(códigos) { Coordinate = LeePunto(partes[2]), TextHeight = LeeNúmero(partes[3]), Txt = partes.Length > 4 ? partes[4] : "" };
            var líneaLeída = new Line(códigos);
            líneaLeída.Points.AddRange(línea.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Skip(2).Select(LeePunto));
            return líneaLeída;
        }

        private static Point3D LeePunto(string texto)
        {
            var xyz = texto.Trim().Split(',').Select(LeeNúmero).ToArray();
            return new Point3D(xyz[0], xyz[1], xyz[2]);
        }

        private static double LeeNúmero(string texto) => double.Parse(texto, CultureInfo.InvariantCulture);

        public static string Escribe(Entity entidad)
        {
            string códigos = string.Join(",", entidad.Codes.Select(c => c.Name));
            if (entidad is ReadOnlyText texto)
                return "T " + códigos + " " + Escribe(texto.Coordinate) + " " + Número(texto.TextHeight) + " " + texto.Txt;
            return "L " + códigos + " " + string.Join(" ", ((ReadOnlyLine)entidad).Points.Select(Escribe));
        }

        private static string Escribe(Point3D punto) => Número(punto.X) + "," + Número(punto.Y) + "," + Número(punto.Z);

        private static string Número(double número) => número.ToString(CultureInfo.InvariantCulture);
    }
}
