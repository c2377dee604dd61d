/*
 * Drives the commands that wait for clicks, sending points through OnDataUp as if the user had
 * clicked near an entity. Each test builds its entities with the base class helpers, launches the
 * command with Lanza, then checks the entities that Dibujo describes and whether the command
 * disposed itself.
 */
using System.Linq;
using Digi21.Digi3D;
using Digi21.DigiNG;
using Digi21.DigiNG.Entities;
using Digi21.Math;
using Xunit;

namespace DalmeNia.Tests
{
    /// <summary>
    /// Órdenes que esperan a que el usuario pinche entidades.
    /// </summary>
    public class OrdenesDeSelecciónTests : PruebaDeOrden
    {
        [Fact]
        public void PartirLineaParteLaLíneaPinchadaEnSusCrucesConZInterpolada()
        {
            // Built by hand rather than with Línea so that the two points carry different heights,
            // 10 and 20.
            var línea = new Line(new[] { new Code("A") });
            línea.Points.Add(new Point3D(0, 0, 10));
            línea.Points.Add(new Point3D(10, 0, 20));
            DigiNG.DrawingFile.Add(línea);
            Línea("B", 5, -5, 5, 5);
            var orden = Lanza<PartirLineaEnIntersecciones>();
            // The click at (2, 0.1) is near A only. B crosses A at x=5, halfway along it, so the
            // cut point gets z = 10 + (20 − 10)·0.5 = 15, and the two pieces end up after B in
            // place of A.
            orden.OnDataUp(new Point3D(2, 0.1, 0));
            Assert.Equal(new[] { "L B 5,-5,0 5,5,0", "L A 0,0,10 5,0,15", "L A 5,0,15 10,0,20" }, Dibujo());
            // One click is enough: the command ends itself after splitting.
            Assert.True(orden.Disposed);
        }

        [Fact]
        public void PoneOQuitaCodigoCambiaLosCódigosDeCadaLíneaPinchada()
        {
            Línea("A,C", 0, 0, 10, 0);
            Línea("C", 0, 20, 10, 20);
            var orden = Lanza<PoneOQuitaCodigo>("A", "B");
            // Each code given is toggled on the picked line. A is removed from "A,C" and B is
            // added, giving "C,B"; the line with only C lacks both, so it gets A, then B.
            orden.OnDataUp(new Point3D(5, 1, 0));
            orden.OnDataUp(new Point3D(5, 21, 0));
            Assert.Equal(new[] { "L C,B 0,0,0 10,0,0", "L C,A,B 0,20,0 10,20,0" }, Dibujo());
            // The command stays active, waiting for more lines to be picked.
            Assert.False(orden.Disposed);
        }

        [Fact]
        public void PoneOQuitaCodigoBorraLaLíneaQueSeQuedaSinCódigos()
        {
            Línea("A", 0, 0, 10, 0);
            // Removing the only code leaves the line with none, so the command deletes it.
            Lanza<PoneOQuitaCodigo>("A").OnDataUp(new Point3D(5, 1, 0));
            Assert.Empty(Dibujo());
        }

        [Fact]
        public void SustituyeCentroideCambiaElCódigoDelBordeYElTextoDelPrimerCentroide()
        {
            Cuadrado("A,X", 0, 0, 10);
            Texto("A", 5, 5, "Uno");
            Texto("B", 50, 50, "Dos");
            var orden = Lanza<SustituyeCentroideYCodigoContorno>();
            // The first click picks the centroid to change and the second the text whose code and
            // content are copied. The border's A becomes B while X stays, Uno becomes Dos with
            // code B, and both changed entities come after the untouched Dos text.
            orden.OnDataUp(new Point3D(5, 5, 0));
            orden.OnDataUp(new Point3D(50, 50, 0));
            Assert.Equal(new[] { "T B 50,50,0 1 Dos", "L X,B 0,0,0 10,0,0 10,10,0 0,10,0 0,0,0", "T B 5,5,0 1 Dos" }, Dibujo());
            // Tras una sustitución, la orden pide de nuevo el centroide a modificar.
            Assert.Equal("Selecciona el centroide a modificar", Digi3D.StatusBar.Text);
            Cuadrado("A", 20, 0, 10);
            Texto("A", 25, 5, "Tres");
            orden.OnDataUp(new Point3D(25, 5, 0));
            orden.OnDataUp(new Point3D(50, 50, 0));
            // The three entities from the first round are skipped; the square and text added after
            // them are recoded the same way.
            Assert.Equal(new[] { "L B 20,0,0 30,0,0 30,10,0 20,10,0 20,0,0", "T B 25,5,0 1 Dos" }, Dibujo().Skip(3));
        }

        [Fact]
        public void SustituyeCentroideNoHaceNadaConDosTextosDelMismoCódigo()
        {
            Cuadrado("A", 0, 0, 10);
            Texto("A", 5, 5, "Uno");
            Texto("A", 50, 50, "Dos");
            var antes = Dibujo();
            var orden = Lanza<SustituyeCentroideYCodigoContorno>();
            orden.OnDataUp(new Point3D(5, 5, 0));
            orden.OnDataUp(new Point3D(50, 50, 0));
            // Both centroids share code A, so there is nothing to swap and the drawing is left as
            // it was.
            Assert.Equal(antes, Dibujo());
        }
    }
}
