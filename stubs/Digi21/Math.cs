// Stand-in for the host program's API (Digi21.Math), which can't be had here: the members that
// the plug-in calls, doing their work on the data they are given.
using System;
using System.Linq;
using Digi21.DigiNG.Entities;

namespace Digi21.Math
{
    public struct Point2D
    {
        public Point2D(double x, double y) : this()
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }

        /// <summary>
        /// Longitud del vector.
        /// </summary>
        public double Module => System.Math.Sqrt(X * X + Y * Y);

        public static Point2D operator -(Point2D a, Point2D b) => new Point2D(a.X - b.X, a.Y - b.Y);
        public static bool operator ==(Point2D a, Point2D b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Point2D a, Point2D b) => !(a == b);
        public override bool Equals(object obj) => obj is Point2D p && this == p;
        public override int GetHashCode() => X.GetHashCode() * 31 + Y.GetHashCode();

        public static explicit operator Point2D(Point3D punto) => new Point2D(punto.X, punto.Y);
    }

    public struct Point3D
    {
        public Point3D(double x, double y, double z) : this()
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    public class Segment
    {
        private readonly Point3D inicio;
        private readonly Point3D fin;

        public Segment(Point3D inicio, Point3D fin)
        {
            this.inicio = inicio;
            this.fin = fin;
        }

        /// <summary>
        /// Z del punto de planta dado, interpolada linealmente a lo largo del segmento.
        /// </summary>
        public double InterpolatedZ(Point2D punto)
        {
            double longitud = ((Point2D)fin - (Point2D)inicio).Module;
            if (longitud == 0)
                return inicio.Z;
            return inicio.Z + (fin.Z - inicio.Z) * (punto - (Point2D)inicio).Module / longitud;
        }

        /// <summary>
        /// Distancia en planta de un punto al segmento de a a b.
        /// </summary>
        internal static double Distancia(Point2D punto, Point2D a, Point2D b)
        {
            Point2D ab = b - a;
            double longitud2 = ab.X * ab.X + ab.Y * ab.Y;
            double t = longitud2 == 0 ? 0 : System.Math.Max(0, System.Math.Min(1, ((punto.X - a.X) * ab.X + (punto.Y - a.Y) * ab.Y) / longitud2));
            return (punto - new Point2D(a.X + t * ab.X, a.Y + t * ab.Y)).Module;
        }
    }

    /// <summary>
    /// Ventana en planta de una entidad.
    /// </summary>
    public class Window2D
    {
        public Window2D(Entity entidad)
        {
            if (entidad is ReadOnlyText texto)
            {
                XMin = texto.Coordinate.X;
                YMin = texto.Coordinate.Y;
                XMax = XMin + texto.Txt.Length * texto.TextHeight;
                YMax = YMin + texto.TextHeight;
            }
            else
            {
                var puntos = ((ReadOnlyLine)entidad).Points;
                XMin = puntos.Min(p => p.X);
                YMin = puntos.Min(p => p.Y);
                XMax = puntos.Max(p => p.X);
                YMax = puntos.Max(p => p.Y);
            }
        }

        public double XMin { get; }
        public double YMin { get; }
        public double XMax { get; }
        public double YMax { get; }

        /// <summary>
        /// Las ventanas se solapan o se tocan.
        /// </summary>
        public static bool Intersects(Window2D a, Window2D b) =>
            a.XMin <= b.XMax && b.XMin <= a.XMax && a.YMin <= b.YMax && b.YMin <= a.YMax;
    }

    public class Point3DEventArgs : EventArgs
    {
        public Point3DEventArgs(Point3D coordinates)
        {
            Coordinates = coordinates;
        }

        public Point3D Coordinates { get; }
    }
}
