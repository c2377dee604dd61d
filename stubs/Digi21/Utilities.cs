// Stand-in for the host program's API (Digi21.Utilities), which can't be had here: the
// extension methods that the plug-in calls.
using System.Collections.Generic;
using System.Linq;
using Digi21.DigiNG.Entities;
using Digi21.DigiNG.Topology;
using Digi21.Math;

namespace Digi21.Utilities
{
    public static class Extensiones
    {
        public static IEnumerable<T> NoEliminadas<T>(this IEnumerable<T> entidades) where T : Entity =>
            entidades.Where(entidad => !entidad.Deleted);

        // El sustituto no tiene tabla de códigos ocultos: visibles son las no eliminadas.
        public static IEnumerable<T> Visibles<T>(this IEnumerable<T> entidades) where T : Entity =>
            entidades.NoEliminadas();

        public static bool TieneElCódigo(this Entity entidad, string código) =>
            entidad.Codes.Contains(new Code(código));

        public static IEnumerable<T> QueTenganElCódigo<T>(this IEnumerable<T> entidades, string código) where T : Entity =>
            entidades.Where(entidad => entidad.TieneElCódigo(código));

        public static IEnumerable<T> QueTenganAlgúnCódigo<T>(this IEnumerable<T> entidades, IEnumerable<string> códigos) where T : Entity =>
            entidades.Where(entidad => códigos.Any(entidad.TieneElCódigo));

        public static IEnumerable<ReadOnlyLine> ExplotaAReadOnlyLine(this IEnumerable<Entity> entidades) =>
            entidades.OfType<ReadOnlyLine>();

        public static IEnumerable<T> QueSolapanCon<T>(this IEnumerable<T> entidades, Window2D ventana) where T : Entity =>
            entidades.Where(entidad => Window2D.Intersects(new Window2D(entidad), ventana));

        /// <summary>
        /// Las intersecciones en las que interviene ese segmento de esa línea.
        /// </summary>
        public static IEnumerable<IGrouping<Point2D, SegmentPointer>> SoloDeSegmento(this IEnumerable<IGrouping<Point2D, SegmentPointer>> intersecciones, ReadOnlyLine línea, int segmento) =>
            intersecciones.Where(grupo => grupo.Any(puntero => puntero.Line == línea && puntero.Segment == segmento));
    }
}
