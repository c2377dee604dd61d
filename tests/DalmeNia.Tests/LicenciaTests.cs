using System;
using System.Reflection;
using DalmeNia;
using Xunit;

namespace DalmeNia.Tests
{
    public class LicenciaTests
    {
        [Fact]
        public void UnaOrdenConLicenciaSeNiegaSinLlave()
        {
            // Como la crea el programa: por su constructor.
            var error = Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(typeof(BorraTextoConCodigo)));
            Assert.Equal("No tienes licencia para ejecutar esta orden", error.InnerException.Message);
        }
    }
}
