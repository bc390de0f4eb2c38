/*
 * Checks the product verification page as a verifier: reaching a product from the customs, control
 * and invoice grids, editing its standards, precautions and care symbols, saving, and reopening
 * it. Controls on the start page are posted with the C prefix, while the verification page's
 * controls are posted with plain names. Formulario rebuilds the browser's post from the current
 * page so each click keeps what is on screen. Valor, Elegida, Tabla and Quitar read inputs,
 * selected options, decoded grids and a row's remove control back out of the HTML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace WMS.Tests
{
    public class VerificacionTests
    {
        private const string Pagina = "MELVIFEN_Prc_Verificacion.aspx";
        /// <summary>
        /// Naming prefix of controls inside the content area of the start page; it is joined to
        /// each control id before posting.
        /// </summary>
        private const string C = "ctl00$ContentPlaceHolder1$";

        private static Navegador EntraComoVerificador()
        {
            var navegador = new Navegador();
            navegador.Abre("MELVIFEN_InicioSesionEs.aspx?Per=FH_LORRENIA");
            navegador.Envia("imgEntrar", new Dictionary<string, string> { { "txtAlias", "verificador" }, { "txtPassword", "veri46" } });
            return navegador;
        }

        /// <summary>Lo que el navegador envía del formulario: cajas de texto, combos y casillas (sin los deshabilitados).</summary>
        private static Dictionary<string, string> Formulario(string html, IDictionary<string, string> cambios = null)
        {
            var campos = new Dictionary<string, string>();
            // Only inputs with an explicit type of text or checkbox are collected. Hidden fields
            // such as hfLavado are never read from the page and are sent only when given in
            // cambios.
            foreach (Match m in Regex.Matches(html, "<input[^>]*type=\"(text|checkbox)\"[^>]*>"))
            {
                var nombre = Regex.Match(m.Value, "\\sname=\"([^\"]*)\"").Groups[1].Value;
                var valor = Regex.Match(m.Value, "\\svalue=\"([^\"]*)\"");
                // Any "disabled" in the tag skips it, and a checkbox counts only when "checked"
                // appears in its tag.
                if (m.Value.Contains("disabled") || (m.Groups[1].Value == "checkbox" && !m.Value.Contains("checked"))) continue;
                // A missing value posts "" for a text box and "on" for a checked box.
                campos[nombre] = valor.Success ? WebUtility.HtmlDecode(valor.Groups[1].Value) : (m.Groups[1].Value == "checkbox" ? "on" : "");
            }
            // Textareas are matched by the name inside the tag, with Singleline so their content
            // may span lines; leading line breaks are trimmed.
            foreach (Match m in Regex.Matches(html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
                campos[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value).TrimStart('\r', '\n');
            foreach (Match m in Regex.Matches(html, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
            {
                if (m.Groups[1].Value.Contains("disabled")) continue;
                var elegida = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                // With neither a selected option nor any valued option, the select is still
                // posted, with an empty value.
                var primera = Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
                campos[Regex.Match(m.Groups[1].Value, "name=\"([^\"]*)\"").Groups[1].Value] =
                    WebUtility.HtmlDecode(elegida.Success ? elegida.Groups[1].Value : primera.Groups[1].Value);
            }
            // Changes override the page's values and may add names the page does not show.
            if (cambios != null)
                foreach (var c in cambios) campos[c.Key] = c.Value;
            return campos;
        }

        private static string Valor(string html, string id)
        {
            // Finds the first input with exactly this id, wherever the id sits among its
            // attributes. An absent input or value gives "" after decoding.
            var etiqueta = Regex.Match(html, "<input[^>]*id=\"" + id + "\"[^>]*>").Value;
            return WebUtility.HtmlDecode(Regex.Match(etiqueta, "value=\"([^\"]*)\"").Groups[1].Value);
        }

        private static string Elegida(string html, string combo)
        {
            // Matches the select by its exact name and returns the explicitly selected value, or
            // "" when none is marked; unlike Formulario, it does not fall back to the first
            // option.
            var select = Regex.Match(html, "<select name=\"" + combo + "\".*?</select>", RegexOptions.Singleline).Value;
            return Regex.Match(select, "<option selected=\"selected\" value=\"([^\"]*)\"").Groups[1].Value;
        }

        private static string Tabla(string html, string id)
        {
            // The grid HTML is decoded so that accented text can be checked as written.
            return WebUtility.HtmlDecode(Regex.Match(html, "<table[^>]*id=\"" + id + "\".*?</table>", RegexOptions.Singleline).Value);
        }

        /// <summary>El control "Quitar" del renglón de la tabla que contiene el texto.</summary>
        private static string Quitar(string html, string tabla, string texto)
        {
            // First throws when no row contains the text, so a missing row fails the test at this
            // point.
            var renglon = Regex.Matches(Tabla(html, tabla), "<tr>.*?</tr>", RegexOptions.Singleline).Cast<Match>().First(r => r.Value.Contains(texto));
            // The remove link is a __doPostBack call whose first argument is the control name to
            // post. A row without one returns "".
            return Regex.Match(renglon.Value, "__doPostBack\\('([^']*)'").Groups[1].Value;
        }

        [Fact]
        public void ElVerificadorAbreUnProductoAgregaYQuitaNormasYPrecaucionesEligeSimbolosYGuarda()
        {
            // Desde el inicio: la aduana, el control, su factura y el producto por verificar.
            var navegador = EntraComoVerificador();
            // Only the file name after the last '/' of the login redirect is opened.
            navegador.Abre(navegador.Redireccion.Split('/').Last());
            // The customs is chosen as a change of the start page's dropdown before the control is
            // searched.
            navegador.Envia("ctl00$ddlAduana", new Dictionary<string, string> { { "ctl00$ddlAduana", "6001" } }, evento: true);
            navegador.Envia(C + "imgBuscarControlVeficacion", new Dictionary<string, string> { { C + "txtBuscarOrdenControlVerificacion", "CTL-6001" } });
            // Opens the control's first invoice, whose button sits in grid row ctl02.
            navegador.Envia(Regex.Match(navegador.Html, "name=\"([^\"]*grdFacturaVerificacion\\$ctl02\\$btnFacturaV)\"").Groups[1].Value);
            // Exactly one product row must hold BLU-6001 as a cell's whole text; Single fails on
            // none or on duplicates.
            var producto = Regex.Matches(Tabla(navegador.Html, "ctl00_ContentPlaceHolder1_grdProductoControlVerificacion"), "<tr.*?</tr>", RegexOptions.Singleline).Cast<Match>().Single(r => r.Value.Contains(">BLU-6001<"));
            navegador.Envia(Regex.Match(producto.Value, "name=\"([^\"]*btnVerificar)\"").Groups[1].Value);
            // Verifying redirects to the verification page, which then loads the chosen product.
            Assert.EndsWith(Pagina, navegador.Redireccion);

            // El producto con sus datos de verificación, sus normas y los símbolos de cuidado elegidos.
            var html = navegador.Abre(Pagina);
            Assert.DoesNotContain("alert(", html);
            Assert.Contains("CTL-6001", html);
            Assert.Contains("FAC-6001", html);
            Assert.Equal("BLU-6001", Valor(html, "txtClaveProducto"));
            Assert.Contains("Blusa manga larga para dama", html);
            Assert.Equal("6002", Elegida(html, "ddl_Talla"));
            Assert.Contains("NOM-004-SCFI-2006", Tabla(html, "grdNormasProducto"));
            Assert.Contains("Lavar a máquina a 30 °C", WebUtility.HtmlDecode(html));
            Assert.Contains("Secar colgado", WebUtility.HtmlDecode(html));
            // The washing symbol lives in a hidden field, so its chosen id is read with Valor.
            Assert.Equal("6101", Valor(html, "hfLavado"));

            // Una norma de etiquetado: se agrega y se quita; la de clasificación no se puede quitar.
            html = navegador.Envia("imgAgregaNormaSUVA", Formulario(html, new Dictionary<string, string> { { "ddl_TipoNormaVerificacion", "4" }, { "ddl_NormaUVa", "6002" } }));
            Assert.Contains("NOM-015-SCFI-2007", Tabla(html, "grdNormasProducto"));
            // The classification standard's row has no postback link, so Quitar returns an empty
            // name.
            Assert.Equal("", Quitar(html, "grdNormasProducto", "NOM-004-SCFI-2006"));
            // The link's target is posted as the event together with the full form, so the other
            // fields keep their values.
            html = navegador.Envia(Quitar(html, "grdNormasProducto", "NOM-015-SCFI-2007"), Formulario(html), evento: true);
            Assert.DoesNotContain("NOM-015-SCFI-2007", Tabla(html, "grdNormasProducto"));
            Assert.Contains("NOM-004-SCFI-2006", Tabla(html, "grdNormasProducto"));

            // Una precaución: se agrega y se quita.
            html = navegador.Envia("imgAgregaPrecaucion", Formulario(html, new Dictionary<string, string> { { "ddlPrecacionesTipoProducto", "6002" } }));
            Assert.Contains("Contiene partes pequeñas", Tabla(html, "grdPrecauciones"));
            html = navegador.Envia(Quitar(html, "grdPrecauciones", "Contiene partes pequeñas"), Formulario(html), evento: true);
            // Checked against the whole page, so the text must not remain anywhere, not only in
            // the grid.
            Assert.DoesNotContain("Contiene partes pequeñas", html);

            // Se eligen otros símbolos y se guarda; al volver a abrir el producto están los datos guardados.
            html = navegador.Envia("btnGuardaVerificacion", Formulario(html, new Dictionary<string, string>
            {
                { "hfLavado", "6103" }, { "hfSecado", "6303" }, { "hfPlanchado", "6402" },
                { "txtMarca", "Lorrenia Mujer" }, { "ddl_Talla", "6003" }, { "ddlTipoEtiqueta", "2" }
            }));
            // The symbols go through their hidden fields, which Formulario never collects, so they
            // are posted only as overrides.
            Assert.Contains("alert('Información guardada correctamente.')", html);

            // Bleaching was not posted, yet on reopening it must read 6203, next to the values
            // just saved.
            html = navegador.Abre(Pagina);
            Assert.Equal("BLU-6001", Valor(html, "txtClaveProducto"));
            Assert.Equal("6103", Valor(html, "hfLavado"));
            Assert.Equal("6203", Valor(html, "hfBlanqueado"));
            Assert.Equal("6303", Valor(html, "hfSecado"));
            Assert.Equal("6402", Valor(html, "hfPlanchado"));
            Assert.Equal("Lorrenia Mujer", Valor(html, "txtMarca"));
            Assert.Equal("6003", Elegida(html, "ddl_Talla"));
            Assert.Equal("2", Elegida(html, "ddlTipoEtiqueta"));
            Assert.Contains("Víctor Reyes", html);

            // "Otro" en las normas abre el diálogo; la norma nueva queda en la lista.
            html = navegador.Envia("ddl_NormaUVa", Formulario(html, new Dictionary<string, string> { { "ddl_NormaUVa", "-2" } }), evento: true);
            // Posting option -2 as a change of ddl_NormaUVa must answer with script that opens the
            // catalogue dialog.
            Assert.Contains("$('#modActualizaCatalogo').modal();", html);
            // A random six-hex suffix keeps the new standard unique across runs, so the option
            // found is this run's.
            var norma = "NOM-141-SSA1 " + Guid.NewGuid().ToString("N").Substring(0, 6);
            html = navegador.Envia("btnActualizarCatalogo", Formulario(html, new Dictionary<string, string> { { "txtDescripcionCatalogo", norma } }));
            // The new option gets a numeric value from the server, so only its digits are matched.
            Assert.Matches("<option value=\"\\d+\">" + norma + "</option>", html);
        }

        [Fact]
        public void UnUpcQueNoExisteMuestraElMensaje()
        {
            var navegador = EntraComoVerificador();
            var html = navegador.Abre(Pagina);
            // A code that is not in the catalogue raises the alert and leaves the product key
            // empty.
            html = navegador.Envia("imgBuscaUPC", Formulario(html, new Dictionary<string, string> { { "txtUPC", "000000000000" } }));
            Assert.Contains("alert('No encontro el UPC proporcionado')", html);
            Assert.Equal("", Valor(html, "txtClaveProducto"));
        }
    }
}
