// Stand-in for the host program's API (Digi21.DigiNG.Entities.Polygon), which can't be had here:
// the area of a closed loop, less its holes.
using System.Collections.Generic;
using System.Linq;
using Digi21.Math;

namespace Digi21.DigiNG.Entities
{
    public class Polygon
    {
        internal Polygon(List<Point2D> anillo)
        {
            Anillo = anillo;
        }

        /// <summary>
        /// Vértices del borde exterior, sin repetir el primero al final.
        /// </summary>
        internal List<Point2D> Anillo { get; }
        internal List<List<Point2D>> Huecos { get; } = new List<List<Point2D>>();

        /// <summary>
        /// Área encerrada por el borde exterior, con signo: positiva en sentido antihorario.
        /// </summary>
        internal static double ÁreaConSigno(List<Point2D> anillo)
        {
            double doble = 0;
            for (int i = 0, j = anillo.Count - 1; i < anillo.Count; j = i++)
                doble += anillo[j].X * anillo[i].Y - anillo[i].X * anillo[j].Y;
            return doble / 2;
        }

        internal double Área => System.Math.Abs(ÁreaConSigno(Anillo));

        /// <summary>
        /// Un punto estrictamente dentro del área y fuera de sus huecos: el centro del tramo más
        /// ancho que una horizontal, trazada entre las alturas de dos vértices, deja dentro.
        /// </summary>
        public Point3D InteriorPoint
        {
            get
            {
                var anillos = new[] { Anillo }.Concat(Huecos).ToList();
                var alturas = anillos.SelectMany(anillo => anillo).Select(p => p.Y).Distinct().OrderBy(y => y).ToList();
                var mejor = new Point3D();
                double anchoMejor = -1;
                for (int k = 0; k + 1 < alturas.Count; k++)
                {
                    double y = (alturas[k] + alturas[k + 1]) / 2;
                    var cortes = new List<double>();
                    foreach (var anillo in anillos)
                        for (int i = 0, j = anillo.Count - 1; i < anillo.Count; j = i++)
                            if ((anillo[i].Y > y) != (anillo[j].Y > y))
                                cortes.Add(anillo[i].X + (y - anillo[i].Y) * (anillo[j].X - anillo[i].X) / (anillo[j].Y - anillo[i].Y));
                    cortes.Sort();
                    for (int i = 0; i + 1 < cortes.Count; i += 2)
                    {
                        if (cortes[i + 1] - cortes[i] > anchoMejor)
                        {
                            anchoMejor = cortes[i + 1] - cortes[i];
                            mejor = new Point3D((cortes[i] + cortes[i + 1]) / 2, y, 0);
                        }
                    }
                }
                return mejor;
            }
        }

        /// <summary>
        /// PointIn sólo estrictamente dentro del área: ni en su borde ni en un hueco.
        /// </summary>
        public PointPosition AnalyzePointPosition(Point3D punto)
        {
            var p = (Point2D)punto;
            if (EnBorde(Anillo, p) || Huecos.Any(hueco => EnBorde(hueco, p)))
                return PointPosition.PointOnBorder;
            return Dentro(Anillo, p) && !Huecos.Any(hueco => Dentro(hueco, p)) ? PointPosition.PointIn : PointPosition.PointOut;
        }

        /// <summary>
        /// El punto está dentro del anillo (regla par-impar; el borde no se distingue).
        /// </summary>
        internal static bool Dentro(List<Point2D> anillo, Point2D p)
        {
            bool dentro = false;
            for (int i = 0, j = anillo.Count - 1; i < anillo.Count; j = i++)
                if ((anillo[i].Y > p.Y) != (anillo[j].Y > p.Y) &&
                    p.X < (anillo[j].X - anillo[i].X) * (p.Y - anillo[i].Y) / (anillo[j].Y - anillo[i].Y) + anillo[i].X)
                    dentro = !dentro;
            return dentro;
        }

        private static bool EnBorde(List<Point2D> anillo, Point2D p)
        {
            for (int i = 0, j = anillo.Count - 1; i < anillo.Count; j = i++)
                if (Segment.Distancia(p, anillo[j], anillo[i]) < 1e-9)
                    return true;
            return false;
        }
    }
}
