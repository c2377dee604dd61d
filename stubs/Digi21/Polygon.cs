// Stand-in for the host program's API (Digi21.DigiNG.Entities.Polygon), which can't be had here:
// the area of a closed loop, less its holes.
using System;
using Digi21.Math;

namespace Digi21.DigiNG.Entities
{
    public class Polygon
    {
        public Point3D InteriorPoint => throw new NotImplementedException();

        public PointPosition AnalyzePointPosition(Point3D punto) => throw new NotImplementedException();
    }
}
