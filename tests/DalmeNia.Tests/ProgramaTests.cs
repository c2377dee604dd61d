/*
 * Runs Programa.Main on a drawing written to a temporary file, as a user would from the command
 * line. The tests check the exit code and what reaches standard output and standard error. Ejecuta
 * captures both streams, and it always restores them and deletes the file, even when Main throws.
 */
using System;
using System.IO;
using Digi21.Digi3D;
using Xunit;

namespace DalmeNia.Tests
{
    /// <summary>
    /// Órdenes lanzadas por el programa, como las lanza el usuario.
    /// </summary>
    public class ProgramaTests : PruebaDeOrden
    {
        private static int Ejecuta(string dibujo, StringWriter salida, StringWriter errores, params string[] orden)
        {
            var fichero = Path.GetTempFileName();
            File.WriteAllText(fichero, dibujo);
            TextWriter salidaAnterior = Console.Out, erroresAnterior = Console.Error;
            Console.SetOut(salida);
            Console.SetError(errores);
            try
            {
                // Main takes the drawing path first, then the command name and its arguments.
                var args = new string[orden.Length + 1];
                args[0] = fichero;
                orden.CopyTo(args, 1);
                return Programa.Main(args);
            }
            finally
            {
                Console.SetOut(salidaAnterior);
                Console.SetError(erroresAnterior);
                File.Delete(fichero);
            }
        }

        [Fact]
        public void UnaOrdenConLicenciaSeNiegaSinLlave()
        {
            StringWriter salida = new StringWriter(), errores = new StringWriter();
            // Without a licence key the command is refused: the exit code is 1, standard error
            // holds only the message, and no drawing is printed.
            Assert.Equal(1, Ejecuta("T A 0,0,0 1 X\n", salida, errores, "borra_texto_con_codigo", "X", "A"));
            Assert.Equal("No tienes licencia para ejecutar esta orden", errores.ToString().Trim());
            Assert.Equal("", salida.ToString());
        }

        [Fact]
        public void InsertaCentroideEnPoligonoYSusHuecosRotulaElHuecoYLuegoElÁrea()
        {
            StringWriter salida = new StringWriter(), errores = new StringWriter();
            // The drawing holds an outer EDIF with a PATIO hole, a second EDIF that already holds
            // a CENTRO text, and that text.
            string dibujo = "L EDIF 0,0,100 20,0,100 20,10,100 0,10,100 0,0,100\n" +
                "L PATIO 8,3,100 12,3,100 12,7,100 8,7,100 8,3,100\n" +
                "L EDIF 30,0,0 40,0,0 40,10,0 30,10,0 30,0,0\n" +
                "T CENTRO 35,5,0 1 Ya\n";
            // The arguments are the area codes, the text for the outer area, the text for the
            // hole, the height and the code.
            Assert.Equal(0, Ejecuta(dibujo, salida, errores, "InsertaCentroideEnPoligonoYSusHuecos", "EDIF PATIO", "Edificio", "Patio", "1", "CENTRO"));
            var líneas = salida.ToString().Trim().Split('\n');
            Assert.Equal(6, líneas.Length);
            // The whole drawing is printed: the four input lines come back unchanged and in order,
            // followed by the two new texts.
            Assert.Equal(dibujo, string.Join("\n", líneas, 0, 4) + "\n");
            // Textos also sees the texts that Main added. The existing Ya text shares their code,
            // so each label is picked out by its content.
            var patio = Assert.Single(Textos("CENTRO"), t => t.Txt == "Patio");
            var edificio = Assert.Single(Textos("CENTRO"), t => t.Txt == "Edificio");
            Assert.True(Dentro(patio, 8, 3, 12, 7));
            Assert.True(Dentro(edificio, 0, 0, 20, 10) && !Dentro(edificio, 8, 3, 12, 7));
            // The hole's text is printed first. A trailing carriage return is trimmed because the
            // output was split on \n alone.
            Assert.Equal(Describe(patio), líneas[4].TrimEnd('\r'));
        }
    }
}
