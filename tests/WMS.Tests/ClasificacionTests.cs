/*
 * Tests the classification page the way a logged-in clasificador user reaches it, either by
 * clicking through from the start page or by searching a product key on the page itself. Each test
 * builds its posts with Campos, which rebuilds from the last HTML what a browser would submit, and
 * then overrides or drops single fields. Results are read back by reopening the page with a GET
 * and reading fields through Campo. What SIR stored is checked through its Partes WCF service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Text.RegularExpressions;
using MELVIFEN.wmsClases.WCFPartes;
using Xunit;

namespace WMS.Tests
{
    /// <summary>
    /// Clasificación arancelaria (MELVIFEN_Prc_Clasificacion) como la usa el clasificador (rol 45): desde el inicio, y las
    /// partes que SIR (su sustituto) guarda.
    /// </summary>
    public class ClasificacionTests
    {
        private const string Pagina = "MELVIFEN_Prc_Clasificacion.aspx";
        /// <summary>
        /// Naming-container prefix of controls inside the master page's content placeholder;
        /// AbreDesdeElInicio prepends it to the search box and button names.
        /// </summary>
        private const string Contenido = "ctl00$ContentPlaceHolder1$";

        /// <summary>
        /// Logs in through the login page; the returned Navegador keeps the session cookie, and its
        /// Redireccion holds the login redirect that AbreDesdeElInicio follows.
        /// </summary>
        private static Navegador Entra()
        {
            var navegador = new Navegador();
            navegador.Abre("MELVIFEN_InicioSesionEs.aspx?Per=FH_LORRENIA");
            navegador.Envia("imgEntrar", new Dictionary<string, string> { { "txtAlias", "clasificador" }, { "txtPassword", "clas45" } });
            return navegador;
        }

        /// <summary>Desde el inicio: la aduana de Manzanillo, el control CTL-5001 y "Clasificar" en su primer producto.</summary>
        private static Navegador AbreDesdeElInicio()
        {
            var navegador = Entra();
            // Trimming a leading '/' turns the Location into a relative path, so it resolves under
            // Sitio's BaseAddress instead of the host root.
            navegador.Abre(navegador.Redireccion.TrimStart('/'));
            // The aduana list posts back through __doPostBack (evento), carrying 5001 as its
            // selected value.
            navegador.Envia("ctl00$ddlAduana", new Dictionary<string, string> { { "ctl00$ddlAduana", "5001" } }, evento: true);
            navegador.Envia(Contenido + "imgBuscarOrdenControl", new Dictionary<string, string> { { Contenido + "txtBuscarOrdenControl", "CTL-5001" } });
            // GridView row controls carry a generated prefix, so Boton finds the full name by its
            // ending; ctl02 is the first data row.
            navegador.Envia(Boton(navegador.Html, "grdClasificacionControl$ctl02$btnControl"));
            navegador.Envia(Boton(navegador.Html, "grdProductoControlClasificacion$ctl02$btnClasificar"));
            // Clasificar answers with a redirect that the client does not follow, so the test
            // checks its last segment and then opens the page itself.
            Assert.Equal(Pagina, navegador.Redireccion.Split('/').Last());
            navegador.Abre(Pagina);
            return navegador;
        }

        /// <summary>La página con un producto buscado por su clave, como lo hace el clasificador en la página.</summary>
        private static Navegador AbreProducto(string clave)
        {
            var navegador = Entra();
            navegador.Abre(Pagina);
            // Posts every visible field as it is rendered, with only txtUPC replaced by the key,
            // as the search button would.
            navegador.Envia("imgBuscaUPC", Campos(navegador.Html, new Dictionary<string, string> { { "txtUPC", clave } }));
            return navegador;
        }

        private static string Boton(string html, string fin)
        {
            // Returns the first name attribute ending in fin, or "" when none matches, in which
            // case the post names no control.
            return Regex.Match(html, "name=\"([^\"]*" + Regex.Escape(fin) + ")\"").Groups[1].Value;
        }

        /// <summary>Lo que el navegador envía del formulario (textos, casillas marcadas, listas), con los cambios indicados.</summary>
        private static Dictionary<string, string> Campos(string html, IDictionary<string, string> cambios, params string[] desmarcadas)
        {
            // Hidden inputs are not gathered here because Envia adds them itself from the same
            // HTML.
            var campos = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(html, "<input([^>]*)>"))
            {
                // An input without a type attribute counts as text, as in HTML.
                var tipo = Atributo(m.Value, "type") ?? "text";
                var nombre = Atributo(m.Value, "name");
                // Only text inputs and checked checkboxes are kept; "checked" is a substring test
                // on the whole tag.
                if (nombre == null || (tipo != "text" && tipo != "checkbox") || (tipo == "checkbox" && !m.Value.Contains("checked")))
                    continue;
                // A checked box is posted as "on", the browser default for a checkbox without a
                // value.
                campos[nombre] = tipo == "checkbox" ? "on" : WebUtility.HtmlDecode(Atributo(m.Value, "value") ?? "");
            }
            foreach (Match m in Regex.Matches(html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
                campos[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value).TrimStart('\r', '\n');
            foreach (Match m in Regex.Matches(html, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
            {
                // The pattern only matches the selected attribute written before value; a list
                // with no option marked selected is left out.
                var elegida = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                if (!m.Groups[1].Value.Contains("disabled") && elegida.Success)
                    campos[Atributo(m.Groups[1].Value, "name")] = WebUtility.HtmlDecode(elegida.Groups[1].Value);
            }
            // Names in desmarcadas are removed before cambios are applied, so a name in both ends
            // up with the cambios value.
            foreach (var nombre in desmarcadas)
                campos.Remove(nombre);
            foreach (var cambio in cambios)
                campos[cambio.Key] = cambio.Value;
            return campos;
        }

        private static string Atributo(string etiqueta, string nombre)
        {
            // Requires whitespace before the attribute name, so asking for "name" does not match
            // inside "data-name".
            var m = Regex.Match(etiqueta, "\\s" + nombre + "=\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }

        private static string Campo(string html, string nombre)
        {
            string valor;
            // Returns null for a field that would not be posted, which for a checkbox means it is
            // unchecked.
            return Campos(html, new Dictionary<string, string>()).TryGetValue(nombre, out valor) ? valor : null;
        }

        private static Parte ParteEnSir(string clave)
        {
            // Asks SIR's Partes service on the same site. SingleOrDefault gives null when no part
            // has the key and throws if more than one does.
            var cliente = new PartesClient(new BasicHttpBinding(), new EndpointAddress(Navegador.Sitio + "SIRPartes/Partes.svc"));
            var partes = cliente.ConsultarPartes(new FiltroPartes { sParte = clave }, TipoBusqueda.Parte);
            cliente.Close();
            return partes.SingleOrDefault();
        }

        [Fact]
        public void DesdeElInicioClasificaUnProductoConProfepaYDiscrepanciaYSirGuardaLaParte()
        {
            var navegador = AbreDesdeElInicio();
            // Arriving from the start page must not raise any script alert.
            Assert.DoesNotContain("alert(", navegador.Html);
            Assert.Equal("LOR-5001", Campo(navegador.Html, "txtClaveProducto"));
            Assert.Equal("Bolsa piel cocodrilo", Campo(navegador.Html, "txtDescripcion"));
            Assert.Contains("CTL-5001", navegador.Html);
            Assert.Contains("NOM-020-SCFI-1997", navegador.Html);
            // Row ctl04 of grdProfepa is already checked; the save below adds row ctl05.
            Assert.Equal("on", Campo(navegador.Html, "grdProfepa$ctl04$chkProfepa"));

            // Marca también la pitón (Profepa) y una discrepancia, y guarda clasificado con una fracción de 8 dígitos.
            navegador.Envia("btnGuardaclasificacion", Campos(navegador.Html, new Dictionary<string, string>
            {
                { "txtPreclasificacion", "42022101" }, { "chkProductoClasificado", "on" }, { "txtOsa_Observaciones", "Piel exótica" },
                { "grdProfepa$ctl05$chkProfepa", "on" }, { "grdDiscrepancias$ctl03$chkDiscrepancia", "on" }
            }));
            Assert.Contains("alert('Información guardada correctamente.')", navegador.Html);

            // The GET reloads the page, so these values come from what was stored and not from the
            // form just posted.
            navegador.Abre(Pagina);
            Assert.Equal("42022101", Campo(navegador.Html, "txtPreclasificacion"));
            Assert.Equal("on", Campo(navegador.Html, "chkProductoClasificado"));
            Assert.Equal("Clara Ortiz", Campo(navegador.Html, "txtPersona"));
            Assert.Equal("on", Campo(navegador.Html, "grdProfepa$ctl05$chkProfepa"));
            Assert.Equal("on", Campo(navegador.Html, "grdDiscrepancias$ctl03$chkDiscrepancia"));
            // The ctl02 discrepancy was never checked, so it is absent from the post and Campo
            // gives null.
            Assert.Null(Campo(navegador.Html, "grdDiscrepancias$ctl02$chkDiscrepancia"));

            var parte = ParteEnSir("LOR-5001");
            Assert.NotNull(parte);
            Assert.Equal("42022101", parte.sFraccion);
            Assert.Equal("Bolsa de mano de piel de cocodrilo", parte.sDescripcionAA);
            // The keys are sorted so the comparison does not depend on the order the service
            // returns them in.
            Assert.Equal(new[] { 5001, 5002 }, parte.LstClavesExotico.OrderBy(c => c));

            // Quitar la marca también se guarda.
            navegador.Envia("btnGuardaclasificacion", Campos(navegador.Html, new Dictionary<string, string>(), "grdDiscrepancias$ctl03$chkDiscrepancia"));
            navegador.Abre(Pagina);
            Assert.Null(Campo(navegador.Html, "grdDiscrepancias$ctl03$chkDiscrepancia"));
        }

        [Fact]
        public void UnKitGanaYPierdeUnComponente()
        {
            var navegador = AbreProducto("LOR-5002");
            Assert.Contains("<td>LOR-5003</td>", navegador.Html);

            // The search fills ddlSubProductos, and the next post adds the chosen id 5004 with
            // quantity 2.
            navegador.Envia("imgBuscaSubProducto", Campos(navegador.Html, new Dictionary<string, string> { { "txtBuscaSubProducto", "LOR-5004" } }));
            navegador.Envia("imgAgregaSubProducto", Campos(navegador.Html, new Dictionary<string, string>
            {
                { "ddlSubProductos", "5004" }, { "txtCantidadSubProducto", "2" }
            }));
            Assert.Contains("<td>LOR-5004</td>", navegador.Html);
            Assert.Contains("<td>LOR-5003</td>", navegador.Html);

            // Row ctl03 is the second data row, the component just added; the existing LOR-5003
            // must stay.
            navegador.Envia(Boton(navegador.Html, "grdSubProductoClasificacion$ctl03$btnQuitar"), Campos(navegador.Html, new Dictionary<string, string>()));
            Assert.DoesNotContain("<td>LOR-5004</td>", navegador.Html);
            Assert.Contains("<td>LOR-5003</td>", navegador.Html);

            // Una clave que no existe no deja a la vista el producto anterior ni su kit.
            navegador.Envia("imgBuscaUPC", Campos(navegador.Html, new Dictionary<string, string> { { "txtUPC", "LOR-9999" } }));
            // The key field is still rendered but empty, so Campo returns "" and not null.
            Assert.Equal("", Campo(navegador.Html, "txtClaveProducto"));
            Assert.DoesNotContain("<td>LOR-5003</td>", navegador.Html);
        }

        [Fact]
        public void UnProductoNuevoSinClaveMuestraElMensajeYConSusDatosQuedaEnWmsYEnSir()
        {
            var navegador = AbreProducto("LOR-5002");
            var nuevo = new Dictionary<string, string>
            {
                { "txtClaveProductoNuevo", "" }, { "txtDescripcionProductoNuevo", "Llavero de piel" },
                { "ddlPaisOrigenProductoNuevo", "MEX" }, { "txtEstiloProductoNuevo", "LL-10" },
                { "txtEANProductoNuevo", "7501000500109" }, { "ddlTallaProductoNuevo", "6005" }
            };
            navegador.Envia("btnGuardaProductoNuevo", Campos(navegador.Html, nuevo));
            // An empty key is rejected with an alert before anything is saved.
            Assert.Contains("alert('La clave del producto es un dato requerido')", navegador.Html);

            // The key ends with the time of day down to milliseconds, so reruns against the shared
            // database usually get a key that does not exist yet.
            var clave = "LOR-N" + DateTime.Now.ToString("HHmmssfff");
            nuevo["txtClaveProductoNuevo"] = clave;
            navegador.Envia("btnGuardaProductoNuevo", Campos(navegador.Html, nuevo));
            Assert.Contains("alert('Datos guardados')", navegador.Html);
            // The saved product shows up as a list option labelled with its key and description.
            Assert.Contains(">" + clave + " - Llavero de piel</option>", navegador.Html);

            var parte = ParteEnSir(clave);
            Assert.NotNull(parte);
            Assert.Equal("Llavero de piel", parte.sDescripcionAA);
            // The new part carries exactly this one client relation.
            Assert.Equal(new[] { "40211" }, parte.lstRelacClienteParte);
        }

        [Fact]
        public void LaBusquedaDeLaPaginaListaLosProductosYElElegidoSeAbre()
        {
            var navegador = Entra();
            navegador.Abre(Pagina);
            // Calls the page's WebMethod with a JSON body as the page script does; the prefix
            // "LOR-500" matches LOR-5001 and LOR-5004 but not LOR-1001.
            var productos = navegador.LlamaMetodo(Pagina, "Producto_Disponible_WS", "{\"strBusqueda\":\"LOR-500\",\"tempID_ProcedimientoDistribucion\":0}");
            Assert.Contains("\"Prd_ClaveProducto\":\"LOR-5001\"", productos);
            Assert.Contains("\"Prd_ClaveProducto\":\"LOR-5004\"", productos);
            Assert.DoesNotContain("LOR-1001", productos);

            // El renglón elegido se abre por su clave, como la búsqueda por UPC de la página.
            navegador.Envia("imgBuscaUPC", Campos(navegador.Html, new Dictionary<string, string> { { "txtUPC", "LOR-5004" } }));
            Assert.Equal("LOR-5004", Campo(navegador.Html, "txtClaveProducto"));
        }

        [Fact]
        public void AgregarUnValorAUnCatalogoLoDejaEnSuLista()
        {
            var navegador = AbreProducto("LOR-5001");
            // hfTabla is a hidden field set directly here to choose the catalog that receives the
            // new value.
            navegador.Envia("btnActualizarCatalogo", Campos(navegador.Html, new Dictionary<string, string>
            {
                { "hfTabla", "6" }, { "txtDescripcionCatalogo", "Industrial" }
            }));
            // The check is cut down to the ddl_Uso list, so finding the value anywhere else in the
            // page does not pass.
            var uso = Regex.Match(navegador.Html, "<select name=\"ddl_Uso\".*?</select>", RegexOptions.Singleline).Value;
            Assert.Contains(">Industrial</option>", uso);
        }
    }
}
