/*
 * Checks the commands that find the closed areas formed by lines of given codes, then recode their
 * borders, add label texts or report shared sides. Drawings are built from squares, lines and
 * texts through the base class helpers, and each command does all its work when launched with its
 * string arguments. Results are read back as entity descriptions from Dibujo, or from Digi3D.Tasks
 * for warnings. Where the output order is not part of the rule, the expected lists are sorted
 * ordinally or cut to type, codes and first point.
 */
using System;
using System.Linq;
using Digi21.Digi3D;
using Digi21.DigiNG.Entities;
using Xunit;

namespace DalmeNia.Tests
{
    /// <summary>
    /// Órdenes que trabajan sobre las áreas que encierran las líneas.
    /// </summary>
    public class OrdenesDeÁreasTests : PruebaDeOrden
    {
        // Dos cuadrados de código A que comparten el lado de (10,0) a (10,10).
        private static Line DosCuadradosConLadoComún(string códigosLado)
        {
            // Three lines close the left square: the bottom, the shared side and the rest. The
            // right square is closed by its three outer sides as one line plus that same shared
            // side, so the side belongs to both areas.
            Línea("A", 0, 0, 10, 0);
            var lado = Línea(códigosLado, 10, 0, 10, 10);
            Línea("A", 10, 10, 0, 10, 0, 0);
            Línea("A", 10, 0, 20, 0, 20, 10, 10, 10);
            return lado;
        }

        [Fact]
        public void CambiaCodigoPoligonoExteriorRecodificaElBordeDeLasÁreasConHuecoInterior()
        {
            Cuadrado("EXT", 0, 0, 10);
            Cuadrado("INT", 4, 4, 2);
            Cuadrado("EXT", 20, 0, 10);
            // The first argument lists the area codes separated by a space, followed by the outer
            // code, the hole code and the new code. Only the EXT square holding an INT hole is
            // recoded and moved to the end; the hole and the square without one keep their codes.
            Lanza<CambiaCodigoPoligonoExterior>("EXT INT", "EXT", "INT", "NUEVO");
            Assert.Equal(new[]
            {
                "L INT 4,4,0 6,4,0 6,6,0 4,6,0 4,4,0",
                "L EXT 20,0,0 30,0,0 30,10,0 20,10,0 20,0,0",
                "L NUEVO 0,0,0 10,0,0 10,10,0 0,10,0 0,0,0"
            }, Dibujo());
        }

        [Fact]
        public void DetectarLadosComunesAvisaDeLaLíneaEntreDosÁreas()
        {
            var lado = DosCuadradosConLadoComún("A");
            Lanza<DetectarLadosComunes>("A");
            // Only the shared side borders two areas of A, so exactly one warning is expected, and
            // it points at that same Line object.
            var tarea = Assert.Single(Digi3D.Tasks);
            Assert.Same(lado, tarea.Entity);
            Assert.Equal("Lado común", tarea.Description);
            Assert.Equal(TaskSeverity.Warning, tarea.Severity);
        }

        [Fact]
        public void DetectarLadosComunesCallaLasLíneasConElCódigoAIgnorar()
        {
            DosCuadradosConLadoComún("A,IGN");
            // The second argument names a code that keeps a line carrying it out of the report.
            Lanza<DetectarLadosComunes>("A", "IGN");
            Assert.Empty(Digi3D.Tasks);
        }

        [Fact]
        public void GeneraPoligonoSiAlgunBordeTieneCodigoCodificaEseBordeYLoRotula()
        {
            Línea("A,BUSCA", 0, 0, 10, 0);
            Línea("A", 10, 0, 10, 10, 0, 10, 0, 0);
            Cuadrado("A", 20, 0, 10);
            // The arguments are the area code, the code a border must carry, the label text, its
            // height and the code to add. Only the left area has a border with BUSCA, so only it
            // is labelled and only its two lines get NUEVO.
            Lanza<GeneraPoligonoSiNoTieneCentroideYAlgunBordeTieneCodigo>("A", "BUSCA", "Casa", "2", "NUEVO");
            var texto = Assert.Single(Textos("NUEVO"));
            Assert.True(Dentro(texto, 0, 0, 10, 10));
            // The new text comes before the recoded borders, which are appended after it in place
            // of the originals.
            Assert.Equal(new[]
            {
                "L A 20,0,0 30,0,0 30,10,0 20,10,0 20,0,0",
                Describe(texto),
                "L A,BUSCA,NUEVO 0,0,0 10,0,0",
                "L A,NUEVO 10,0,0 10,10,0 0,10,0 0,0,0"
            }, Dibujo());
            Assert.Equal(2, texto.TextHeight);
            Assert.Equal("Casa", texto.Txt);
        }

        [Fact]
        public void GeneraPoligonosYCentroidesRotulaLasÁreasSinTexto()
        {
            DosCuadradosConLadoComún("A");
            // A text inside an area counts as its centroid whatever its code, so the left area
            // gets no label.
            Texto("OTRO", 5, 5, "Ya");
            Lanza<GeneraPoligonosYCentroidesPorCodigo>("A", "Casa", "2", "NUEVO");
            var texto = Assert.Single(Textos("NUEVO"));
            Assert.True(Dentro(texto, 10, 0, 20, 10));
            // The shared side still gets NUEVO because it is also a border of the right area,
            // while the left area's other lines keep only A.
            Assert.Equal(new[] { "L A 0,0,0 10,0,0", "L A 10,10,0 0,10,0 0,0,0", "L A,NUEVO 10,0,0 10,10,0", "L A,NUEVO 10,0,0 20,0,0 20,10,0 10,10,0" },
                Dibujo().Where(e => e.StartsWith("L")).OrderBy(e => e, StringComparer.Ordinal));
        }

        [Fact]
        public void UnaLíneaEntreDosÁreasSeSustituyeUnaVez()
        {
            DosCuadradosConLadoComún("A");
            Lanza<GeneraPoligonosYCentroidesPorCodigo>("A", "Casa", "2", "NUEVO");
            Assert.Equal(2, Textos("NUEVO").Count);
            // With both areas labelled, the shared side is recoded once and not duplicated: one
            // line matches its points, and all four lines now carry A,NUEVO.
            Assert.Equal(new[] { "L A,NUEVO 10,0,0 10,10,0" }, Dibujo().Where(e => e.EndsWith(" 10,0,0 10,10,0")));
            Assert.Equal(4, Dibujo().Count(e => e.StartsWith("L A,NUEVO ")));
        }

        [Fact]
        public void GeneraPorCodigoExteriorInteriorCodificaBordeYHuecoYRotulaFueraDelHueco()
        {
            Cuadrado("EXT", 0, 0, 10);
            Cuadrado("INT", 4, 4, 2);
            Cuadrado("EXT,OTRO", 20, 0, 10);
            Cuadrado("INT", 24, 4, 2);
            // Un área que ya tiene texto no se toca.
            Cuadrado("EXT", 40, 0, 10);
            Cuadrado("INT", 44, 4, 2);
            Texto("OTRO", 41, 1, "Ya");
            // The arguments are the area codes, the outer code, the hole code, the label, its
            // height and the code to add.
            Lanza<GeneraPoligonosYCentroidesPorCodigoExteriorInterior>("EXT INT", "EXT", "INT", "Casa", "2", "NUEVO");
            var texto = Assert.Single(Textos("NUEVO"));
            // The label must fall inside the outer square but outside its hole, which spans 4 to 6
            // on both axes.
            Assert.True(Dentro(texto, 0, 0, 10, 10) && !Dentro(texto, 4, 4, 6, 6));
            // Only the first square and its hole gain NUEVO; the squares at 20 and 40 and their
            // holes stay as they were.
            Assert.Equal(new[] { "L EXT 40,0,0", "L EXT,NUEVO 0,0,0", "L EXT,OTRO 20,0,0", "L INT 24,4,0", "L INT 44,4,0", "L INT,NUEVO 4,4,0" },
                Dibujo().Where(e => e.StartsWith("L")).Select(e => string.Join(" ", e.Split(' ').Take(3))).OrderBy(e => e, StringComparer.Ordinal));
        }

        [Fact]
        public void InsertaCentroideHuecoPoneUnTextoEnLasÁreasSinCentroideDeLaTopología()
        {
            // Con dos códigos de topología, el texto de código A es centroide del área de A.
            Cuadrado("A", 0, 0, 10);
            Texto("A", 5, 5, "Uno");
            Cuadrado("B", 20, 0, 10);
            Texto("OTRO", 25, 5, "Dos");
            // Square A already has its centroid, a text of code A. Square B holds only a text of
            // another code, so it alone gets the new label, at 25,5 with height 2.
            Lanza<InsertaCentroideHuecoEnPoligonosSinCentroidePeroQueTienenCentroideOtraTopologia>("A B", "Casa", "2", "NUEVO");
            Assert.Equal(new[] { "T NUEVO 25,5,0 2 Casa" }, Textos("NUEVO").Select(Describe));
        }

        [Fact]
        public void InsertarCentroideHuecoRotulaUnaVezElHuecoConElCódigo()
        {
            Cuadrado("A", 0, 0, 10);
            Cuadrado("H", 4, 4, 2);
            Lanza<InsertarCentroideHuecoEnPoligonoQueEsHuecoDeOtroPoligono>("A H", "H", "Casa", "2", "NUEVO");
            // The second run must add nothing, because the hole already carries the label from the
            // first.
            Lanza<InsertarCentroideHuecoEnPoligonoQueEsHuecoDeOtroPoligono>("A H", "H", "Casa", "2", "NUEVO");
            var texto = Assert.Single(Textos("NUEVO"));
            // The label sits inside the hole itself, not just inside the outer square.
            Assert.True(Dentro(texto, 4, 4, 6, 6));
        }

        [Fact]
        public void PonerCodigosSegunCentroideCodificaElBordeDeLasÁreasConEseTexto()
        {
            Cuadrado("A", 0, 0, 10);
            Texto("T", 5, 5, "Casa");
            Cuadrado("A", 20, 0, 10);
            Texto("T", 25, 5, "Otro");
            // The arguments are the area code, the centroid text to look for and the code to add.
            // Only the text's content matters; its own code T plays no part.
            Lanza<PonerCodigosAPoligonosSegunCentroide>("A", "Casa", "NUEVO");
            Assert.Equal(new[] { "L A 20,0,0", "L A,NUEVO 0,0,0" },
                Dibujo().Where(e => e.StartsWith("L")).Select(e => string.Join(" ", e.Split(' ').Take(3))).OrderBy(e => e, StringComparer.Ordinal));
        }

        [Fact]
        public void EliminaCentroidesDuplicadosDejaUnoSiTodosSonIgualesYSiNoBorraLosIguales()
        {
            Cuadrado("A", 0, 0, 10);
            Texto("A", 2, 2, "X");
            Texto("A", 5, 5, "X");
            Cuadrado("B", 20, 0, 10);
            Texto("B", 22, 2, "X");
            Texto("B", 25, 5, "Y");
            // Area A has two X texts, so the first, at 2,2, is kept. Area B mixes X and Y, so its
            // X is deleted and Y stays.
            Lanza<EliminaCentroidesDuplicados>("A B", "X");
            Assert.Equal(new[] { "T A 2,2,0 1 X", "T B 25,5,0 1 Y" }, Dibujo().Where(e => e.StartsWith("T")));
        }
    }
}
