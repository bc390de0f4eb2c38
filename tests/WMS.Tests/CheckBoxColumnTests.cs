/*
 * Drives the CheckBoxColumn example page through a Navegador. It reads the four checkbox field
 * names from the first render and posts btnVer twice, first with no boxes and then with the first
 * and third boxes checked. It checks that the labels show indices 0,2 and their keys, then that
 * btnTodos renders all four boxes checked.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace WMS.Tests
{
    public class CheckBoxColumnTests
    {
        [Fact]
        public void LasCasillasElegidasDanSusIndicesYClavesYElegirTodosLasMarca()
        {
            var navegador = new Navegador();
            var casillas = Regex.Matches(navegador.Abre("examples/CheckBoxColumn.aspx"), "name=\"([^\"]*chkElegido)\"")
                .Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            Assert.Equal(4, casillas.Count);

            navegador.Envia("btnVer");
            Assert.Contains("Índices: <span id=\"lblIndices\"></span>", navegador.Html);

            // Only the two names sent as "on" are posted, just as a browser leaves out unchecked
            // boxes, so only those rows count as chosen.
            navegador.Envia("btnVer", new Dictionary<string, string> { { casillas[0], "on" }, { casillas[2], "on" } });
            Assert.Contains("<span id=\"lblIndices\">0,2</span>", navegador.Html);
            Assert.Contains("<span id=\"lblClaves\">P-100,P-300</span>", navegador.Html);

            navegador.Envia("btnTodos");
            Assert.Equal(4, Regex.Matches(navegador.Html, "type=\"checkbox\" checked=\"checked\"").Count);
        }
    }
}
