using System.Collections.Generic;
using Xunit;

namespace WMS.Tests
{
    public class OrdenSalidaTests
    {
        private static Navegador Entra(string alias, string contrasena)
        {
            var navegador = new Navegador();
            navegador.Abre("MELVIFEN_InicioSesionEs.aspx?Per=FH_LORRENIA");
            navegador.Envia("imgEntrar", new Dictionary<string, string> { { "txtAlias", alias }, { "txtPassword", contrasena } });
            return navegador;
        }

        [Fact]
        public void LaListaMuestraLasOrdenesYLaBusquedaLasAcotaPorTicket()
        {
            var navegador = Entra("distribucion", "dist6");

            var html = navegador.Abre("MELVIFEN_Prc_OrdenSalidaCabEs.aspx");
            Assert.Contains("2899-7001", html);
            Assert.Contains("2899-7002", html);
            Assert.Contains("Tiendas Aurora SA de CV", html);
            Assert.Contains("6 hrs. 30 min.", html);

            html = navegador.Envia("imgBuscaOrdenSalida", new Dictionary<string, string> { { "txtBuscaOrdenSalida", "2899-7002" } });
            Assert.Contains("2899-7002", html);
            Assert.DoesNotContain("2899-7001", html);
            Assert.DoesNotContain("2899-7003", html);
        }
    }
}
