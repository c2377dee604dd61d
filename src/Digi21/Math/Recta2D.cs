/*
 * 2D line geometry on Origen/Destino pairs of Point2D, with lines treated as unbounded. A rank
 * routine on small matrices drives the RelacionEntreRectas classification. The intersection
 * routine uses that classification to reject pairs with no single meeting point before solving for
 * the point. A projection routine finds the foot of the perpendicular from a point. All tests
 * compare doubles for exact equality, with no tolerance.
 */
using System;

namespace Digi21.Math
{
    internal class Recta2D
    {
        #region ENUMERADOS
        public enum RelacionEntreRectas
        {
            SeCruzan,
            SeCortan,
            SonParalelas,
            SonCoincidentes
        }
        #endregion

        #region PROPIEDADES
        public Point2D Origen { get; set; }
        public Point2D Destino { get; set; }
        #endregion

        #region MÉTODOS
        /// <summary>
        /// Finds the rank of rows 0 and 1 (cuantosVectores 2) or of the full 3x3 matrix. It tests
        /// the determinant first and then each 2x2 minor for being exactly non-zero. It returns 1
        /// when all of them are zero and never returns 0, even for a zero matrix.
        /// </summary>
        public static int RangoM(double[,] matriz, int cuantosVectores = 3)
        {
            // ESTE CÓDIGO SE PODRÍA CONVERTIR EN UN BUCLE FOR MARAVILLOSO, 
            // PERO PODRÍA SER MÁS DIFÍCIL DE ENTENDER QUE ASÍ
            if (cuantosVectores == 2)
            {
                if (0d != matriz[0, 0] * matriz[1, 1] - matriz[0, 1] * matriz[1, 0]) return 2;
                else if (0d != matriz[0, 0] * matriz[1, 2] - matriz[0, 2] * matriz[1, 0]) return 2;
                else if (0d != matriz[0, 1] * matriz[1, 2] - matriz[0, 2] * matriz[1, 1]) return 2;
                else return 1;
            }
            else
            {
                // This is the 3x3 determinant by the rule of Sarrus.
                if (0d != matriz[0, 0] * matriz[1, 1] * matriz[2, 2] +
                    matriz[1, 0] * matriz[0, 2] * matriz[2, 1] +
                    matriz[2, 0] * matriz[0, 1] * matriz[1, 2] -
                    matriz[0, 2] * matriz[1, 1] * matriz[2, 0] -
                    matriz[1, 2] * matriz[0, 0] * matriz[2, 1] -
                    matriz[2, 2] * matriz[0, 1] * matriz[1, 0])
                {
                    return 3;
                }
                else if (0d != matriz[0, 0] * matriz[1, 1] - matriz[0, 1] * matriz[1, 0]) return 2;
                else if (0d != matriz[0, 0] * matriz[1, 2] - matriz[0, 2] * matriz[1, 0]) return 2;
                else if (0d != matriz[0, 1] * matriz[1, 2] - matriz[0, 2] * matriz[1, 1]) return 2;
                else if (0d != matriz[0, 0] * matriz[2, 1] - matriz[0, 1] * matriz[2, 0]) return 2;
                else if (0d != matriz[0, 0] * matriz[2, 2] - matriz[0, 2] * matriz[2, 0]) return 2;
                else if (0d != matriz[0, 1] * matriz[2, 2] - matriz[0, 2] * matriz[2, 1]) return 2;
                else if (0d != matriz[1, 0] * matriz[2, 1] - matriz[1, 1] * matriz[2, 0]) return 2;
                else if (0d != matriz[1, 0] * matriz[2, 2] - matriz[1, 2] * matriz[2, 0]) return 2;
                else if (0d != matriz[1, 1] * matriz[2, 2] - matriz[1, 2] * matriz[2, 1]) return 2;
                else return 1;
            }
        }

        /// <summary>
        /// ENCONTRAR FORMA DE CRUZARSE 2 RECTAS
        /// http://books.google.es/books?id=g_oGcn8Rg3oC&pg=PA51&lpg=PA51&dq=encontrar+forma+de+cruzarse+dos+rectas&source=bl&ots=4Ef8XISbpN&sig=5yl7Q-ER2fV1lI93NedKmmDAifA&hl=en&sa=X&ei=VTIBUL2xCYOahQeq24DaCg&ved=0CIkBEOgBMAg#v=onepage&q=encontrar%20forma%20de%20cruzarse%20dos%20rectas&f=false
        /// </summary>
        /// <param name="a">Primera recta</param>
        /// <param name="b">Segunda recta</param>
        public static RelacionEntreRectas ComoSeCruzan2D(Recta2D a, Recta2D b)
        {
            double[,] matrizDireccional = new double[3, 3];

            // Rows 0 and 1 hold the direction vectors of a and b, and row 2 holds the vector from
            // a's origin to b's origin. Column 2 is zero throughout.
            matrizDireccional[0, 0] = a.Destino.X - a.Origen.X;
            matrizDireccional[0, 1] = a.Destino.Y - a.Origen.Y;
            matrizDireccional[0, 2] = 0;
            matrizDireccional[1, 0] = b.Destino.X - b.Origen.X;
            matrizDireccional[1, 1] = b.Destino.Y - b.Origen.Y;
            matrizDireccional[1, 2] = 0;
            matrizDireccional[2, 0] = b.Origen.X - a.Origen.X;
            matrizDireccional[2, 1] = b.Origen.Y - a.Origen.Y;
            matrizDireccional[2, 2] = 0;

            // A rank of 2 for the two direction rows means the directions are not parallel. A rank
            // of 1 means they are.
            int rangoMatrizDireccional = RangoM(matrizDireccional, 2);

            int rangoMatrizAmpliada = RangoM(matrizDireccional, 3);


            if (2 == rangoMatrizDireccional)
            {
                if (3 == rangoMatrizAmpliada)
                    return RelacionEntreRectas.SeCruzan;
                else
                    return RelacionEntreRectas.SeCortan;
            }
            else
            {
                // Example: for a (0,0)-(1,0) and b (0,1)-(1,1), the directions have rank 1, and
                // the offset (0,1) gives the minor 1*1-0*0=1, so the rank is 2 and the result is
                // SonParalelas. With b (2,0)-(3,0), the offset (2,0) leaves every minor at zero,
                // so the result is SonCoincidentes.
                if (2 == rangoMatrizAmpliada)
                    return RelacionEntreRectas.SonParalelas;
                else
                    return RelacionEntreRectas.SonCoincidentes;
            }
        }

        /// <summary>
        /// Determina si 2 rectas pueden cruzarse y calcula el punto de cruce
        /// </summary>
        public static Point2D? CoordenadasCruce(Recta2D a, Recta2D b)
        {
            double m1;
            double n1;
            double t1;
            double m2;
            double n2;
            double t2;
            double d;
            double d1;

            // Parallel and coincident pairs have no single meeting point, so they give null. Every
            // other case goes on.
            switch (ComoSeCruzan2D(a, b))
            {
                case RelacionEntreRectas.SonParalelas:
                case RelacionEntreRectas.SonCoincidentes:
                    return null;
                default:
                    break;
            }

            // A shared endpoint is returned directly, without any arithmetic.
            if (a.Origen == b.Origen)
                return a.Origen;
            else if (a.Origen == b.Destino)
                return a.Origen;
            else if (a.Destino == b.Origen)
                return a.Destino;
            else if (a.Destino == b.Destino)
                return a.Destino;
            else if (a.Destino.X == a.Origen.X)
            {
                // Here a is vertical. b cannot be vertical too, since parallel directions were
                // rejected above, so b's X difference is non-zero and b is interpolated at a's X.
                double x = a.Destino.X;
                double y = (x - b.Origen.X) / (b.Destino.X - b.Origen.X) * (b.Destino.Y - b.Origen.Y) + b.Origen.Y;
                return new Point2D(x, y);
            }
            else if (b.Destino.X == b.Origen.X)
            {
                double x = b.Destino.X;
                double y = (x - a.Origen.X) / (a.Destino.X - a.Origen.X) * (a.Destino.Y - a.Origen.Y) + a.Origen.Y;
                return new Point2D(x, y);
            }
            else if (a.Destino.Y == a.Origen.Y)
            {
                // Here a is horizontal, and by the same rejection b is not.
                double y = a.Destino.Y;
                double x = (y - b.Origen.Y) / (b.Destino.Y - b.Origen.Y) * (b.Destino.X - b.Origen.X) + b.Origen.X;
                return new Point2D(x, y);
            }
            else if (b.Destino.Y == b.Origen.Y)
            {
                double y = b.Destino.Y;
                double x = (y - a.Origen.Y) / (a.Destino.Y - a.Origen.Y) * (a.Destino.X - a.Origen.X) + a.Origen.X;
                return new Point2D(x, y);
            }
            else
            {
                // In the general case each line is written as m*x + n*y + t = 0 with m = 1/dx and
                // n = -1/dy, which is (x-x0)/dx - (y-y0)/dy = 0. Both differences are non-zero
                // here.
                m1 = 1 / (a.Destino.X - a.Origen.X);
                n1 = -1 / (a.Destino.Y - a.Origen.Y);
                t1 = -m1 * a.Origen.X - n1 * a.Origen.Y;

                m2 = 1 / (b.Destino.X - b.Origen.X);
                n2 = -1 / (b.Destino.Y - b.Origen.Y);
                t2 = -m2 * b.Origen.X - n2 * b.Origen.Y;

                // Cramer's rule is applied to m1*x + n1*y = -t1 and m2*x + n2*y = -t2, and y then
                // comes from the first equation.
                d = -t1 * n2 - n1 * -t2;
                d1 = m1 * n2 - n1 * m2;

                // Example: for a (0,0)-(2,2) and b (0,2)-(2,0), m1=0.5, n1=-0.5, t1=0, m2=0.5,
                // n2=0.5 and t2=-1. Then d=0.5 and d1=0.5, so x=1 and y=(0-0.5)/-0.5=1.
                double x = d / d1;
                double y = (-t1 + -m1 * x) / n1;
                return new Point2D(x, y);
            }
        }

        /// <summary>
        /// Obtener las coordenadas de el punto en la recta a través del cual pasa una perpendicular desde otro punto
        /// </summary>
        /// <param name="punto">Punto por el que pasa la perpendicular a la recta</param>
        public Point2D CoordsRectaPerpendicular(Point2D punto)
        {
            // A zero-length line has no direction, so its single point is the answer.
            if (Origen.X == Destino.X && Origen.Y == Destino.Y)
                return new Point2D(Origen.X, Origen.Y);

            Point2D coordinates = new Point2D();

            // Vertical and horizontal lines are handled separately, because the slope or its
            // negative reciprocal below would divide by zero.
            if (Origen.X == Destino.X)
            {
                coordinates.X = Origen.X;
                coordinates.Y = punto.Y;
            }
            else if (Origen.Y == Destino.Y)
            {
                coordinates.X = punto.X;
                coordinates.Y = Origen.Y;
            }
            else
            {
                double recta = (Destino.Y - Origen.Y) / (Destino.X - Origen.X);
                double perpendicular = -1 / recta;
                // This is the x where y = recta*(x-Ox)+Oy meets the perpendicular through punto.
                // Example: for the line (0,0)-(2,2) and punto (2,0), recta=1 and perpendicular=-1,
                // so x=(0+0+0+2)/2=1 and then y=1.
                double x = (-Origen.Y + punto.Y + recta * Origen.X - perpendicular * punto.X) / (recta - perpendicular);
                coordinates.X = x;
                coordinates.Y = (x - Origen.X) * (Destino.Y - Origen.Y) / (Destino.X - Origen.X) + Origen.Y;
            }

            return coordinates;
        }
        #endregion
    }
}
