// Stand-in for the host program's API (Digi21.DigiNG.Topology), which can't be had here: the
// areas that lines enclose, their holes and centroids, and the intersections of lines.
using System;
using System.Collections.Generic;
using System.Linq;
using Digi21.DigiNG.Entities;
using Digi21.Math;

namespace Digi21.DigiNG.Topology
{
    public class ClosedLoop
    {
        public Polygon Polygon { get; internal set; }
        public ReadOnlyText Centroid { get; internal set; }

        /// <summary>
        /// Líneas del borde en orden; el booleano indica que la línea va al revés del borde.
        /// </summary>
        public List<Tuple<ReadOnlyLine, bool>> Entities { get; } = new List<Tuple<ReadOnlyLine, bool>>();
    }

    public class ClosedLoopWithHoles : ClosedLoop
    {
        public List<ClosedLoop> Holes { get; } = new List<ClosedLoop>();
    }

    /// <summary>
    /// Segmento de una línea: el índice de su primer vértice.
    /// </summary>
    public struct SegmentPointer
    {
        public SegmentPointer(ReadOnlyLine line, int segment)
        {
            Line = line;
            Segment = segment;
        }

        public ReadOnlyLine Line { get; }
        public int Segment { get; }
    }

    public static class TopologyAnalyzer
    {
        /// <summary>
        /// Las áreas que encierran las líneas: cada cara de la partición del plano que dibujan.
        /// Las líneas se unen donde sus extremos coinciden en X e Y. Con analyzePolygonRelationship,
        /// un grupo de líneas dentro de un área y sin tocar su borde es un hueco de ella.
        /// </summary>
        public static IEnumerable<ClosedLoopWithHoles> AnalyzeTopology(this IEnumerable<Entity> entidades, bool analyzePolygonRelationship)
        {
            var líneas = entidades.OfType<ReadOnlyLine>().Where(línea => línea.Points.Count > 1).ToList();

            // Una línea con un extremo que no toca a ninguna otra no cierra ningún área.
            for (int antes = -1; antes != líneas.Count;)
            {
                antes = líneas.Count;
                var grado = líneas.SelectMany(línea => new[] { Extremo(línea, 0), Extremo(línea, línea.Points.Count - 1) })
                    .GroupBy(p => p).ToDictionary(g => g.Key, g => g.Count());
                líneas = líneas.Where(línea => grado[Extremo(línea, 0)] > 1 && grado[Extremo(línea, línea.Points.Count - 1)] > 1).ToList();
            }

            // Cada línea da dos semiaristas, una en cada sentido.
            var semiaristas = new List<Semiarista>();
            foreach (var línea in líneas)
            {
                var puntos = línea.Points.Select(p => (Point2D)p).ToList();
                var ida = new Semiarista(línea, false, puntos);
                var vuelta = new Semiarista(línea, true, Enumerable.Reverse(puntos).ToList());
                ida.Gemela = vuelta;
                vuelta.Gemela = ida;
                semiaristas.Add(ida);
                semiaristas.Add(vuelta);
            }
            var salientes = semiaristas.GroupBy(s => s.Origen).ToDictionary(g => g.Key, g => g.OrderBy(s => s.Ángulo).ToList());

            // Cada recorrido deja su cara a la izquierda: positivo es un área, negativo el contorno
            // exterior de un grupo de líneas conectadas.
            var áreas = new List<ClosedLoopWithHoles>();
            var contornos = new List<ClosedLoop>();
            foreach (var primera in semiaristas.Where(s => !s.Recorrida))
            {
                var recorrido = new List<Semiarista>();
                for (var s = primera; !s.Recorrida; s = Siguiente(s, salientes))
                {
                    s.Recorrida = true;
                    recorrido.Add(s);
                }
                var anillo = recorrido.SelectMany(s => s.Puntos.Take(s.Puntos.Count - 1)).ToList();
                double área = Polygon.ÁreaConSigno(anillo);
                var bucle = área > 0 ? new ClosedLoopWithHoles() : new ClosedLoop();
                bucle.Polygon = new Polygon(anillo);
                bucle.Entities.AddRange(recorrido.Select(s => Tuple.Create(s.Línea, s.Invertida)));
                if (área > 0)
                    áreas.Add((ClosedLoopWithHoles)bucle);
                else if (área < 0)
                    contornos.Add(bucle);
            }

            // El contorno de un grupo es hueco del área más pequeña que lo contiene.
            if (analyzePolygonRelationship)
            {
                foreach (var contorno in contornos)
                {
                    var vértice = contorno.Polygon.Anillo[0];
                    var contenedora = áreas
                        .Where(a => a.Polygon.AnalyzePointPosition(new Point3D(vértice.X, vértice.Y, 0)) == PointPosition.PointIn)
                        .OrderBy(a => a.Polygon.Área)
                        .FirstOrDefault();
                    if (contenedora != null)
                    {
                        contenedora.Holes.Add(contorno);
                        contenedora.Polygon.Huecos.Add(contorno.Polygon.Anillo);
                    }
                }
            }
            return áreas;
        }

        public static void AnalyzeCentroids(this IEnumerable<ClosedLoopWithHoles> áreas, IEnumerable<ReadOnlyText> textos) =>
            AnalyzeCentroids(áreas, textos, (área, duplicados) => { });

        /// <summary>
        /// Un texto estrictamente dentro de un área es su centroide (si varias lo tienen, la más
        /// pequeña); uno dentro del anillo de un hueco, el del hueco. duplicados recibe cada área
        /// con más de un texto, con todos ellos.
        /// </summary>
        public static void AnalyzeCentroids(this IEnumerable<ClosedLoopWithHoles> áreas, IEnumerable<ReadOnlyText> textos, Action<ClosedLoopWithHoles, IEnumerable<ReadOnlyText>> duplicados)
        {
            var lista = áreas.ToList();
            var textosDeÁrea = new Dictionary<ClosedLoopWithHoles, List<ReadOnlyText>>();
            foreach (var texto in textos)
            {
                var área = lista.Where(a => a.Polygon.AnalyzePointPosition(texto.Coordinate) == PointPosition.PointIn)
                    .OrderBy(a => a.Polygon.Área)
                    .FirstOrDefault();
                if (área != null)
                {
                    if (!textosDeÁrea.ContainsKey(área))
                        textosDeÁrea[área] = new List<ReadOnlyText>();
                    textosDeÁrea[área].Add(texto);
                }
                foreach (var hueco in lista.SelectMany(a => a.Holes).Where(h => h.Centroid == null && h.Polygon.AnalyzePointPosition(texto.Coordinate) == PointPosition.PointIn))
                    hueco.Centroid = texto;
            }
            foreach (var par in textosDeÁrea)
            {
                par.Key.Centroid = par.Value[0];
                if (par.Value.Count > 1)
                    duplicados(par.Key, par.Value);
            }
        }

        /// <summary>
        /// Cada punto de planta donde se cruzan o tocan segmentos de dos líneas (o dos segmentos no
        /// seguidos de una misma línea), con los segmentos que hay en él. Dos líneas que sólo
        /// comparten un extremo no se cortan.
        /// </summary>
        public static IEnumerable<IGrouping<Point2D, SegmentPointer>> DetectIntersections(this IEnumerable<ReadOnlyLine> líneas)
        {
            var lista = líneas.ToList();
            var cortes = new List<Tuple<Point2D, SegmentPointer>>();
            for (int a = 0; a < lista.Count; a++)
            {
                for (int b = a; b < lista.Count; b++)
                {
                    ReadOnlyLine la = lista[a], lb = lista[b];
                    int últimoA = la.Points.Count - 1, últimoB = lb.Points.Count - 1;
                    for (int i = 0; i < últimoA; i++)
                    {
                        for (int j = a == b ? i + 1 : 0; j < últimoB; j++)
                        {
                            foreach (var punto in Cortes(Extremo(la, i), Extremo(la, i + 1), Extremo(lb, j), Extremo(lb, j + 1)))
                            {
                                bool vérticeCompartido = a == b
                                    ? (j == i + 1 && punto == Extremo(la, j)) ||
                                      (i == 0 && j == últimoA - 1 && punto == Extremo(la, 0) && punto == Extremo(la, últimoA))
                                    : (punto == Extremo(la, 0) || punto == Extremo(la, últimoA)) &&
                                      (punto == Extremo(lb, 0) || punto == Extremo(lb, últimoB));
                                if (vérticeCompartido)
                                    continue;
                                cortes.Add(Tuple.Create(punto, new SegmentPointer(la, i)));
                                cortes.Add(Tuple.Create(punto, new SegmentPointer(lb, j)));
                            }
                        }
                    }
                }
            }
            return cortes.Distinct().GroupBy(corte => corte.Item1, corte => corte.Item2).ToList();
        }

        /// <summary>
        /// Puntos comunes de los segmentos p1-p2 y q1-q2: el cruce, o los extremos del tramo en que
        /// se solapan dos segmentos alineados. Un cruce en un vértice toma sus coordenadas exactas.
        /// </summary>
        private static IEnumerable<Point2D> Cortes(Point2D p1, Point2D p2, Point2D q1, Point2D q2)
        {
            Point2D r = p2 - p1, s = q2 - q1, pq = q1 - p1;
            double d = Cruz(r, s);
            if (d != 0)
            {
                double t = Cruz(pq, s) / d, u = Cruz(pq, r) / d;
                if (t < 0 || t > 1 || u < 0 || u > 1)
                    return Enumerable.Empty<Point2D>();
                var punto = t == 0 ? p1 : t == 1 ? p2 : u == 0 ? q1 : u == 1 ? q2 : new Point2D(p1.X + t * r.X, p1.Y + t * r.Y);
                return new[] { punto };
            }
            if (Cruz(pq, r) != 0)
                return Enumerable.Empty<Point2D>();
            return new[] { p1, p2, q1, q2 }.Where(p => EnCaja(p, p1, p2) && EnCaja(p, q1, q2)).Distinct();
        }

        private static double Cruz(Point2D a, Point2D b) => a.X * b.Y - a.Y * b.X;

        private static bool EnCaja(Point2D p, Point2D a, Point2D b) =>
            System.Math.Min(a.X, b.X) <= p.X && p.X <= System.Math.Max(a.X, b.X) &&
            System.Math.Min(a.Y, b.Y) <= p.Y && p.Y <= System.Math.Max(a.Y, b.Y);

        private static Point2D Extremo(ReadOnlyLine línea, int índice) => (Point2D)línea.Points[índice];

        /// <summary>
        /// La semiarista que sigue a s en el recorrido de su cara: la primera en sentido horario tras
        /// la gemela de s entre las que salen del destino de s.
        /// </summary>
        private static Semiarista Siguiente(Semiarista s, Dictionary<Point2D, List<Semiarista>> salientes)
        {
            var lista = salientes[s.Destino];
            return lista[(lista.IndexOf(s.Gemela) + lista.Count - 1) % lista.Count];
        }

        /// <summary>
        /// Una línea recorrida en un sentido.
        /// </summary>
        private class Semiarista
        {
            public Semiarista(ReadOnlyLine línea, bool invertida, List<Point2D> puntos)
            {
                Línea = línea;
                Invertida = invertida;
                Puntos = puntos;
                var salida = puntos.FirstOrDefault(p => p != puntos[0]) - puntos[0];
                Ángulo = System.Math.Atan2(salida.Y, salida.X);
            }

            public ReadOnlyLine Línea { get; }
            public bool Invertida { get; }
            public List<Point2D> Puntos { get; }
            public double Ángulo { get; }
            public Point2D Origen => Puntos[0];
            public Point2D Destino => Puntos[Puntos.Count - 1];
            public Semiarista Gemela { get; set; }
            public bool Recorrida { get; set; }
        }
    }
}
