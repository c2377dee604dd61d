using Digi21.DigiNG.Entities;
using Digi21.DigiNG.Topology;
using Digi21.Utilities;

namespace DalmeNia
{
    static class UtilidadesClosedLoop
    {
        /// <summary>
        /// Comprueba que todas las líneas del polígono topológico tienen el código
        /// </summary>
        public static bool LíneasTienenElCódigo(this ClosedLoop polígonoTopológico, string código)
        {
            // An empty polygon has no lines, so the result is true.
            foreach (var entidad in polígonoTopológico.Entities)
                if (!entidad.Item1.TieneElCódigo(código))
                    return false;
            return true;
        }

        /// <summary>
        /// Comprueba que todas las líneas del polígono topológico sólo tienen el código
        /// </summary>
        public static bool LíneasSoloTienenElCódigo(this ClosedLoop polígonoTopológico, string código)
        {
            // As above, a polygon with no lines returns true.
            foreach (var entidad in polígonoTopológico.Entities)
            {
                // A line with more than one code fails even when one of them is the wanted code.
                if (entidad.Item1.Codes.Count > 1)
                    return false;

                if (!entidad.Item1.TieneElCódigo(código))
                    return false;
            }
            return true;
        }
    }
}
