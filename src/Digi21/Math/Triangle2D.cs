/*
 * Orientation test for three points: the 2D cross product of b-a and c-a decides whether they form
 * a triangle and which way they turn.
 */
namespace Digi21.Math
{
    internal class Triangle2D
    {
        private Point2D a;
        private Point2D b;
        private Point2D c;

        public Triangle2D(Point2D a, Point2D b, Point2D c)
        {
            this.a = a;
            this.b = b;
            this.c = c;
        }

        public double CrossProduct
        {
            get
            {
                Point2D ab = b - a;
                Point2D ac = c - a;
                // Example: a (0,0), b (1,0), c (0,1) gives 1*1-0*0=1, which is positive, so
                // Clockwise is false.
                return ab.X * ac.Y - ab.Y * ac.X;
            }
        }

        public bool IsTriangle
        {
            get
            {
                return 0 != CrossProduct;
            }
        }

        public bool Clockwise
        {
            get
            {
                return CrossProduct < 0;
            }
        }
    }
}
