/*
 * Covers the remaining commands: naming street axes from nearby texts, deleting texts, and writing
 * a reference file's field as text. It also checks how every command reacts to too few arguments.
 * Commands do their work when launched, and results are read from Dibujo and from the descriptions
 * of Digi3D.Tasks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Digi21.Digi3D;
using Digi21.DigiNG;
using Digi21.DigiNG.Entities;
using Digi21.DigiNG.IO;
using Digi21.DigiNG.Plugin.Command;
using Digi21.Math;
using Xunit;

namespace DalmeNia.Tests
{
    public class OtrasOrdenesTests : PruebaDeOrden
    {
        [Fact]
        public void AsignaNombreCallesNombraElEjeQueTocaUnTextoYAvisaDeLoQueQueda()
        {
            Línea("EJE,VIA", 0, 0, 10, 0);
            Línea("EJE,VIA", 0, 50, 10, 50);
            // This text sits 0.5 below the first axis and is matched to it; the second text is far
            // from both lines.
            Texto("EJE", 2, -0.5, "Mayor");
            Texto("EJE", 100, 100, "Sola");
            Assert.True(Lanza<AsignaNombreCalles>("EJE").Disposed);
            // The matched text is removed and its content is added as a code to the axis, which
            // moves to the end. The unmatched text stays.
            Assert.Equal(new[] { "L EJE,VIA 0,50,0 10,50,0", "T EJE 100,100,0 1 Sola", "L EJE,VIA,Mayor 0,0,0 10,0,0" }, Dibujo());
            // The task for the axis without a text is raised before the task for the unassigned
            // text.
            Assert.Equal(new[] { "Eje sin texto de vial", "Texto de eje de vial sin asignar" }, Digi3D.Tasks.Select(t => t.Description));
        }

        [Fact]
        public void AsignaNombreCallesDejaEnPazElEjeQueYaTieneNombre()
        {
            Línea("EJE,VIA,Mayor", 0, 0, 10, 0);
            Texto("EJE", 2, -0.5, "Menor");
            var antes = Dibujo();
            // The axis already carries a name, so the test expects both it and the text to stay
            // untouched, with the text only reported as unassigned.
            Lanza<AsignaNombreCalles>("EJE");
            Assert.Equal(antes, Dibujo());
            Assert.Equal(new[] { "Texto de eje de vial sin asignar" }, Digi3D.Tasks.Select(t => t.Description));
        }

        [Fact]
        public void BorraTextoConCodigoBorraSóloLosTextosIgualesConEseCódigo()
        {
            Texto("A", 0, 0, "X");
            Texto("A", 5, 0, "Y");
            Texto("B", 10, 0, "X");
            // The text content comes first, then the code, so only the X text with code A is
            // deleted.
            Lanza<BorraTextoConCodigo>("X", "A");
            Assert.Equal(new[] { "T A 5,0,0 1 Y", "T B 10,0,0 1 X" }, Dibujo());
        }

        [Fact]
        public void CampoATextoEscribeElCampoDeLasEntidadesDeReferenciaQueLoTienen()
        {
            var referencia = new MemoryDrawingFile();
            // The field is read from entities of a reference file, not of the drawing being
            // edited.
            DigiNG.ReferenceFiles.Add(referencia);
            void Calle(double y, string campo)
            {
                var calle = new Line(new[] { new Code("A") });
                calle.Points.Add(new Point3D(0, y, 0));
                calle.Points.Add(new Point3D(10, y, 0));
                referencia.Add(calle);
                // Attributes are stored per table, here the table A, as field name to value.
                referencia.get_DatabaseAttributes(calle)["A"] = new Dictionary<string, object> { { campo, "Mayor" } };
            }
            Calle(0, "NOMBRE");
            Calle(20, "ANCHO");
            DigiNG.Codes.ActiveCodes.Add(new Code("TX"));
            // The new text takes the active code and text height, TX and 3.
            DigiNG.ActiveParameters.TextHeight = 3;
            Lanza<CampoATexto>("A", "NOMBRE");
            // Only the street with a NOMBRE field gets a text. It is placed at 5,0,0, halfway
            // between that street's two points, and is written into the main drawing.
            Assert.Equal(new[] { "T TX 5,0,0 3 Mayor" }, Dibujo());
        }

        /// <summary>
        /// Each count is one short of what the same command is given in the other tests, for
        /// example 1 instead of the 2 given to BorraTextoConCodigo("X", "A").
        /// </summary>
        [Theory]
        [InlineData(typeof(AsignaNombreCalles), 0)]
        [InlineData(typeof(BorraTextoConCodigo), 1)]
        [InlineData(typeof(CambiaCodigoPoligonoExterior), 3)]
        [InlineData(typeof(DetectarLadosComunes), 0)]
        [InlineData(typeof(GeneraPoligonoSiNoTieneCentroideYAlgunBordeTieneCodigo), 4)]
        [InlineData(typeof(GeneraPoligonosYCentroidesPorCodigo), 3)]
        [InlineData(typeof(GeneraPoligonosYCentroidesPorCodigoExteriorInterior), 5)]
        [InlineData(typeof(InsertaCentroideHuecoEnPoligonosSinCentroidePeroQueTienenCentroideOtraTopologia), 3)]
        [InlineData(typeof(InsertarCentroideHuecoEnPoligonoQueEsHuecoDeOtroPoligono), 4)]
        [InlineData(typeof(PonerCodigosAPoligonosSegunCentroide), 2)]
        [InlineData(typeof(CampoATexto), 1)]
        [InlineData(typeof(EliminaCentroidesDuplicados), 1)]
        [InlineData(typeof(InsertaCentroideEnPoligonoYSusHuecos), 4)]
        public void ConArgumentosDeMenosLaOrdenAvisaYAcabaSinTocarElDibujo(Type tipo, int argumentos)
        {
            Cuadrado("A", 0, 0, 10);
            Texto("A", 5, 5, "A");
            var antes = Dibujo();
            var consola = Console.Error;
            var avisos = new StringWriter();
            // Standard error is captured because the stub's ShowBallon writes its balloons there;
            // the finally block restores the stream even if launching throws.
            Console.SetError(avisos);
            Command orden;
            try
            {
                orden = Lanza(tipo, Enumerable.Repeat("A", argumentos).ToArray());
            }
            finally
            {
                Console.SetError(consola);
            }
            Assert.True(orden.Disposed);
            Assert.Equal(antes, Dibujo());
            // The balloon written to the captured stream is the only sign of the warning.
            Assert.Contains("[globo", avisos.ToString());
        }
    }
}
