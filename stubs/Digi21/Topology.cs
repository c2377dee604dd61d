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
        public static IEnumerable<ClosedLoopWithHoles> AnalyzeTopology(this IEnumerable<Entity> entidades, bool analyzePolygonRelationship) =>
            throw new NotImplementedException();

        public static void AnalyzeCentroids(this IEnumerable<ClosedLoopWithHoles> áreas, IEnumerable<ReadOnlyText> textos) =>
            throw new NotImplementedException();

        public static void AnalyzeCentroids(this IEnumerable<ClosedLoopWithHoles> áreas, IEnumerable<ReadOnlyText> textos, Action<ClosedLoopWithHoles, IEnumerable<ReadOnlyText>> duplicados) =>
            throw new NotImplementedException();

        public static IEnumerable<IGrouping<Point2D, SegmentPointer>> DetectIntersections(this IEnumerable<ReadOnlyLine> líneas) =>
            throw new NotImplementedException();
    }
}
