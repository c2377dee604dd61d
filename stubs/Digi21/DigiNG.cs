// Stand-in for the host program's API (Digi21.DigiNG, Digi21.DigiNG.Plugin), which can't be had
// here: the drawing being edited, the reference files and the settings the plug-in reads.
using System;
using System.Collections.Generic;
using System.Linq;
using Digi21.DigiNG.Entities;
using Digi21.DigiNG.IO;
using Digi21.DigiNG.Plugin;
using Digi21.DigiNG.Plugin.Command;
using Digi21.Math;
using Digi21.Utilities;

namespace Digi21.DigiNG.Plugin
{
    public class LicenseInfo
    {
        /// <summary>
        /// El sustituto no tiene llave de protección: siempre vacío.
        /// </summary>
        public string KeyID => string.Empty;
    }
}

namespace Digi21.DigiNG
{
    public static class DigiNG
    {
        public static IDrawingFile DrawingFile { get; set; } = new MemoryDrawingFile();
        public static List<IReadOnlyDrawingFile> ReferenceFiles { get; } = new List<IReadOnlyDrawingFile>();
        public static LicenseInfo LicenseInfo { get; } = new LicenseInfo();

        public static class Codes
        {
            public static List<Code> ActiveCodes { get; } = new List<Code>();
        }

        public static class ActiveParameters
        {
            public static double TextHeight { get; set; } = 1;
        }

        /// <summary>
        /// Orden en curso: la que recibe las entidades seleccionadas.
        /// </summary>
        internal static Command ComandoEnCurso { get; set; }

        /// <summary>
        /// Entrega a la orden en curso la entidad más cercana en planta al punto que pasa el filtro,
        /// de entre las no eliminadas del dibujo y las de los ficheros de referencia.
        /// </summary>
        public static void SelectEntity(Point3D punto, Func<Entity, bool> filtro)
        {
            var elegida = DrawingFile.NoEliminadas()
                .Concat(ReferenceFiles.SelectMany(fichero => fichero))
                .Where(filtro)
                .OrderBy(entidad => Distancia(entidad, (Point2D)punto))
                .FirstOrDefault();
            if (elegida != null && ComandoEnCurso != null)
                ComandoEnCurso.OnEntitySelected(elegida);
        }

        private static double Distancia(Entity entidad, Point2D punto)
        {
            if (entidad is ReadOnlyText texto)
                return (punto - (Point2D)texto.Coordinate).Module;
            var puntos = ((ReadOnlyLine)entidad).Points;
            if (puntos.Count == 1)
                return (punto - (Point2D)puntos[0]).Module;
            return Enumerable.Range(0, puntos.Count - 1).Min(i => Segment.Distancia(punto, (Point2D)puntos[i], (Point2D)puntos[i + 1]));
        }

        // The stand-in has no screen and no undo: there is nothing to draw or to group.
        public static void NewTransaction() { }
        public static void RenderScene() { }
        public static void DrawEntity(Entity entidad) { }
    }
}
