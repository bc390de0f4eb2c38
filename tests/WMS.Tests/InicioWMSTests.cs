/*
 * End-to-end tests of the WMS mobile start page, driven through a Navegador whose Html holds the
 * last page returned, with Buzon used to read the mail the server sends. Each test logs in with
 * Entra for one role (clasificador, verificador or distribucion). It then sends controls by their
 * full ASP.NET names, built from C, and reads results back with Texto for label text and with
 * Nombres for control names inside grids. Several tests save navegador.Html and put it back before
 * another send, so that each request starts from the same page state. The expected values depend
 * on seeded data such as controls CTL-4001 and CTL-4002, products LOR-100x and tickets 2899-400x.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace WMS.Tests
{
    /// <summary>La página de inicio de WMS Móvil: clasificación, verificación, documentos y distribución.</summary>
    public class InicioWMSTests
    {
        /// <summary>
        /// Prefix of the server-side names of controls inside the content placeholder. Envia and
        /// Nombres take this '$' form, while Texto matches the corresponding '_' form of client
        /// IDs.
        /// </summary>
        private const string C = "ctl00$ContentPlaceHolder1$";

        // Dos fotos PNG de 8 x 6 puntos, una roja y una azul.
        private static readonly byte[] FotoRoja = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAgAAAAGCAIAAABxZ0isAAAAEUlEQVR4nGM4ISeHFTEMpAQAaYgwwWSFouIAAAAASUVORK5CYII=");
        private static readonly byte[] FotoAzul = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAgAAAAGCAIAAABxZ0isAAAAEUlEQVR4nGOQkzuBFTEMpAQAKcgwwdSt6V4AAAAASUVORK5CYII=");

        /// <summary>
        /// Logs in as the given user and returns the Navegador left on the page reached after
        /// login. The redirect target is cut to its last path segment before Abre, so it is opened
        /// relative to the same site. The assert fails the test if login answered with an alert.
        /// With eligeAduana the customs dropdown is set to 4001 as an event postback, which the
        /// classification searches need; without it they answer with the 'Debe seleccionar una
        /// Aduana' alert.
        /// </summary>
        private static Navegador Entra(string alias, string contrasena, bool eligeAduana)
        {
            var navegador = new Navegador();
            navegador.Abre("MELVIFEN_InicioSesionEs.aspx?Per=FH_LORRENIA");
            navegador.Envia("imgEntrar", new Dictionary<string, string> { { "txtAlias", alias }, { "txtPassword", contrasena } });
            navegador.Abre(navegador.Redireccion.Split('/').Last());
            Assert.DoesNotContain("alert(", navegador.Html);
            if (eligeAduana)
                navegador.Envia("ctl00$ddlAduana", new Dictionary<string, string> { { "ctl00$ddlAduana", "4001" } }, evento: true);
            return navegador;
        }

        /// <summary>El texto de la etiqueta de la página con ese ID.</summary>
        private static string Texto(string html, string id)
        {
            // Captures the text between the tag carrying the client ID and the next '<', so only
            // plain text directly inside the element is read. For example, <span
            // id="ctl00_ContentPlaceHolder1_lblNumeroProductos">(3)</span> yields "(3)". Entities
            // are decoded. When no such element exists the result is null, and the Assert.Equal
            // calls then fail.
            var m = Regex.Match(html, "id=\"ctl00_ContentPlaceHolder1_" + id + "\"[^>]*>([^<]*)<");
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        /// <summary>Los nombres de los controles (botones, casillas) de los renglones de una tabla.</summary>
        private static List<string> Nombres(string html, string patron)
        {
            // The pattern goes unescaped into a regex, so callers write '$' in ASP.NET names as
            // \\$. Matches keep page order and duplicates, so .Single() and Count in the tests
            // check exactly how many controls match.
            return Regex.Matches(html, "name=\"(" + patron + ")\"").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        }

        [Fact]
        public void ElClasificadorAbreUnControlConSusProductosYRutaYBuscaUnProductoPorCajaYPorClave()
        {
            var navegador = Entra("clasificador", "clas45", true);

            // An empty search text is sent, and the page must then report two controls, one of
            // them listing invoice FAC-4002.
            navegador.Envia(C + "imgBuscarOrdenControl", new Dictionary<string, string> { { C + "txtBuscarOrdenControl", "" } });
            Assert.Equal("(2)", Texto(navegador.Html, "lblNumeroControlesC"));
            Assert.Contains(">FAC-4002<", navegador.Html);

            // Sends the button in grid row ctl02 of the classification controls. Single() fails if
            // the pattern matches zero or several controls, so a change of layout shows up here.
            // The counters then describe CTL-4001: three products, two first-time, one already
            // classified and one with a discrepancy.
            navegador.Envia(Nombres(navegador.Html, "[^\"]*grdClasificacionControl\\$ctl02\\$btnControl").Single());
            Assert.DoesNotContain("alert(", navegador.Html);
            Assert.Equal("CTL-4001", Texto(navegador.Html, "lblControlClasificacion"));
            Assert.Equal("(3)", Texto(navegador.Html, "lblNumeroProductos"));
            Assert.Equal("(2)", Texto(navegador.Html, "lblCantidadPrimeraVez"));
            Assert.Equal("(1)", Texto(navegador.Html, "lblCantidadConClasificacion"));
            Assert.Equal("(1)", Texto(navegador.Html, "lblCantidadConDiscrepancia"));
            Assert.Contains(">A-02-01<", navegador.Html);

            // Box-and-product lookup with the product given as a numeric code; the message reports
            // it by its key LOR-1001 together with its fraction.
            navegador.Envia(C + "imgBuscaProductoClasificacion", new Dictionary<string, string> { { C + "txtNumeroCaja", "CJ-4001" }, { C + "txtProductoClasificacion", "7501000001011" } });
            Assert.Equal("El producto LOR-1001 de la caja CJ-4001 está clasificado con la fracción 6206.30.01.", Texto(navegador.Html, "lblMensajeProductoClasificacion"));

            navegador.Envia(C + "imgBuscaOrdenSalida", new Dictionary<string, string> { { C + "txtBuscaOrdenSalida", "LOR-1001" } });
            Assert.Equal("El producto LOR-1001 está clasificado con la fracción 6206.30.01.", Texto(navegador.Html, "lblResultado"));
            // Only the HTML before the optimal-route grid is searched, so the product list must
            // hold LOR-1001 and not LOR-1002, whatever the route grid below shows. If the grid
            // name were absent, IndexOf would return -1 and Substring would throw, failing the
            // test.
            var productos = navegador.Html.Substring(0, navegador.Html.IndexOf("grdRutaOptimaClasificacion"));
            Assert.Contains(">LOR-1001<", productos);
            Assert.DoesNotContain(">LOR-1002<", productos);
        }

        [Fact]
        public void UnaCajaQueNoTieneElProductoMuestraElMensajeYSinAduanaNoSeBusca()
        {
            // Logged in without choosing a customs office, so the box search below is refused with
            // an alert.
            var navegador = Entra("clasificador", "clas45", false);
            navegador.Envia(C + "imgBuscaProductoClasificacion", new Dictionary<string, string> { { C + "txtNumeroCaja", "CJ-4001" }, { C + "txtProductoClasificacion", "LOR-1001" } });
            Assert.Contains("alert('Debe seleccionar una Aduana...')", navegador.Html);

            // After the dropdown event picks 4001, a box that does not hold the product gives the
            // second alert instead.
            navegador.Envia("ctl00$ddlAduana", new Dictionary<string, string> { { "ctl00$ddlAduana", "4001" } }, evento: true);
            navegador.Envia(C + "imgBuscaProductoClasificacion", new Dictionary<string, string> { { C + "txtNumeroCaja", "CJ-9999" }, { C + "txtProductoClasificacion", "LOR-1001" } });
            Assert.Contains("alert('El Producto no existe en la Caja que introdujo...')", navegador.Html);
        }

        [Fact]
        public void ElVerificadorVeLosControlesPorVerificarYLosContadoresDeUnaFactura()
        {
            var navegador = Entra("verificador", "veri46", true);
            // The page must carry a 'verificacion' value for this user.
            Assert.Contains("value=\"verificacion\"", navegador.Html);

            navegador.Envia(C + "imgBuscarControlVeficacion", new Dictionary<string, string> { { C + "txtBuscarOrdenControlVerificacion", "" } });
            Assert.Equal("(2)", Texto(navegador.Html, "lblNumeroControlesV"));

            // Opens invoice row ctl02 nested in control row ctl03. The assertions tie it to
            // CTL-4002 and FAC-4003, with two products: one not labelled and one requiring UVA.
            navegador.Envia(Nombres(navegador.Html, "[^\"]*grdVerificacionControl\\$ctl03\\$grdFacturaVerificacion\\$ctl02\\$btnFacturaV").Single());
            Assert.DoesNotContain("alert(", navegador.Html);
            Assert.Equal("CTL-4002", Texto(navegador.Html, "lblControlVerificacion"));
            Assert.Equal("FAC-4003", Texto(navegador.Html, "lblFacturaVerificacion"));
            Assert.Equal("(2)", Texto(navegador.Html, "lblNumeroProductosV"));
            Assert.Equal("(1)", Texto(navegador.Html, "lblCantidadNoEtiquetados"));
            Assert.Equal("(1)", Texto(navegador.Html, "lblCantidadRequiereUVA"));
            Assert.Contains(">B-03-01<", navegador.Html);

            // «Buscar producto» filtra los productos de la factura abierta por la clave escrita a su lado.
            const string Productos = "[^\"]*grdProductoControlVerificacion\\$ctl\\d+\\$btnVerificar";
            // The first invoice of control row ctl02 is FAC-4001, which lists two products before
            // any search.
            navegador.Envia(Nombres(navegador.Html, "[^\"]*grdVerificacionControl\\$ctl02\\$grdFacturaVerificacion\\$ctl02\\$btnFacturaV").Single());
            Assert.Equal("FAC-4001", Texto(navegador.Html, "lblFacturaVerificacion"));
            Assert.Equal(2, Nombres(navegador.Html, Productos).Count);
            // The unfiltered invoice page is kept so the second search starts from it rather than
            // from the filtered result.
            var factura = navegador.Html;
            navegador.Envia(C + "imgBuscarProductoVerificacion", new Dictionary<string, string> { { C + "txtBuscarVerficacion", "LOR-1002" } });
            Assert.Equal("(1)", Texto(navegador.Html, "lblNumeroProductosV"));
            Assert.Single(Nombres(navegador.Html, Productos));
            // The only remaining row has button index 0, and its next cell holds LOR-1002, so the
            // filter kept the right product.
            Assert.Matches("btnVerificar_0\" />\\s*</td><td>LOR-1002<", navegador.Html);

            // A key that is not among this invoice's products leaves no verify buttons at all.
            navegador.Html = factura;
            navegador.Envia(C + "imgBuscarProductoVerificacion", new Dictionary<string, string> { { C + "txtBuscarVerficacion", "LOR-2001" } });
            Assert.Empty(Nombres(navegador.Html, Productos));
        }

        [Fact]
        public void ElCatalogoDeVerificacionTraeSoloLosControlesQueLlegaronEnLasFechas()
        {
            var navegador = Entra("verificador", "veri46", true);
            // Kept so the second date range is sent from the start page, not from the page
            // returned by the first query.
            var pagina = navegador.Html;
            // A range covering the arrival of BLU-6001's control must list that product and leave
            // out LOR-1001.
            navegador.Envia(C + "imgProductoVerifica", new Dictionary<string, string> { { C + "txtdtp3", "2026-09-01" }, { C + "txtdtp4", "2026-09-30" } });
            Assert.Contains(">BLU-6001<", navegador.Html);
            Assert.DoesNotContain(">LOR-1001<", navegador.Html);

            navegador.Html = pagina;
            // A range with no arrivals lists neither product.
            navegador.Envia(C + "imgProductoVerifica", new Dictionary<string, string> { { C + "txtdtp3", "2030-01-01" }, { C + "txtdtp4", "2030-12-31" } });
            Assert.DoesNotContain(">BLU-6001<", navegador.Html);
            Assert.DoesNotContain(">LOR-1001<", navegador.Html);
        }

        [Fact]
        public void DosArchivosDeUnProductoSeEncuentranYSeEnvianEnUnCorreo()
        {
            var navegador = Entra("clasificador", "clas45", true);
            // Eight hex characters from a new GUID make the file names and the subject unique to
            // this run, so the mail checks below cannot match files uploaded earlier.
            var marca = Guid.NewGuid().ToString("N").Substring(0, 8);
            // Two uploads of different types, a PNG and a text file, to the same product, each
            // through btnRelacionaArchivos with the file field fuArchivos.
            navegador.EnviaArchivo(C + "btnRelacionaArchivos", new Dictionary<string, string> { { C + "txtProductoDoc", "LOR-1003" } },
                C + "fuArchivos", "etiqueta" + marca + ".png", FotoRoja);
            navegador.EnviaArchivo(C + "btnRelacionaArchivos", new Dictionary<string, string> { { C + "txtProductoDoc", "LOR-1003" } },
                C + "fuArchivos", "factura" + marca + ".txt", System.Text.Encoding.ASCII.GetBytes("Factura FAC-4002"));
            Assert.DoesNotContain("alert(", navegador.Html);

            navegador.Envia(C + "btnBuscarArchivos", new Dictionary<string, string> { { C + "txtProductoDoc", "LOR-1003" } }, evento: true);
            var casillas = Nombres(navegador.Html, "[^\"]*grdArchivos\\$ctl\\d+\\$chkArchivo");
            // The check is at least two, not exactly two, because the product may keep files from
            // earlier runs. Every listed checkbox is then ticked by posting it as "on".
            Assert.True(casillas.Count >= 2);
            var elegidas = casillas.ToDictionary(c => c, c => "on");

            // Sending with files chosen must open the send dialog through the startup script that
            // shows modEnviaArchivos.
            navegador.Envia(C + "btnEnviar", elegidas, evento: true);
            Assert.Contains("$('#modEnviaArchivos').modal();", navegador.Html);

            // The count is taken before the send and handed to EsperaNuevo, whose result is the
            // mail text checked below.
            var antes = Buzon.Cuenta();
            var campos = new Dictionary<string, string>(elegidas)
            {
                { C + "txtEnviarPara", "cliente@lorrenia.test" }, { C + "txtEnviarAsunto", "Documentos " + marca }, { C + "txtEnviarMensaje", "Documentos del producto." }
            };
            navegador.Envia(C + "btnEnviarCorreo", campos);
            Assert.Contains("alert('Los archivos seleccionados fueron enviados correctamente...')", navegador.Html);

            var correo = Buzon.EsperaNuevo(antes);
            Assert.Contains("To: cliente@lorrenia.test", correo);
            Assert.Contains("Subject: Documentos " + marca, correo);
            // Each attachment is expected under its uploaded name plus an underscore and digits
            // before the extension. The optional quote accepts both quoted and bare filename
            // parameters.
            Assert.Matches("filename=\"?etiqueta" + marca + "_\\d+\\.png", correo);
            Assert.Matches("filename=\"?factura" + marca + "_\\d+\\.txt", correo);

            // The same selection with a recipient lacking '@' must give no success alert and must
            // show a 'Revisar: ' notice instead.
            campos[C + "txtEnviarPara"] = "cliente.lorrenia.test";
            navegador.Envia(C + "btnEnviarCorreo", campos);
            Assert.DoesNotContain("enviados correctamente", navegador.Html);
            Assert.Contains("Revisar: ", navegador.Html);
        }

        [Fact]
        public void LasFotosDeUnTicketSeVuelvenUnPdfQueSeDescarga()
        {
            // Logged in as distribucion without a customs office; two different photos are
            // attached to ticket 2899-4003.
            var navegador = Entra("distribucion", "dist6", false);
            navegador.EnviaArchivo(C + "btnRelacionaArchivos", new Dictionary<string, string> { { C + "txtTicketSalidaDoc", "2899-4003" } }, C + "fuArchivos", "entrega1.png", FotoRoja);
            navegador.EnviaArchivo(C + "btnRelacionaArchivos", new Dictionary<string, string> { { C + "txtTicketSalidaDoc", "2899-4003" } }, C + "fuArchivos", "entrega2.png", FotoAzul);
            Assert.DoesNotContain("alert(", navegador.Html);
            // The number of files listed for the ticket, including at least the two just uploaded,
            // is the number of images and pages the PDF must contain.
            var fotos = Nombres(navegador.Html, "[^\"]*grdArchivos\\$ctl\\d+\\$chkArchivo").Count;
            Assert.True(fotos >= 2);

            // Dos veces seguidas desde la misma página, como en el navegador: cada vez el PDF entero y nada más.
            var pagina = navegador.Html;
            // Each pass restores the saved page before converting. The response must carry the PDF
            // content type, start with the %PDF header and end with the %%EOF trailer. It must
            // also have one image object per listed file, and a page-tree /Count equal to that
            // number.
            for (var vez = 0; vez < 2; vez++)
            {
                navegador.Html = pagina;
                navegador.Envia(C + "btnConvertirOrdenSalida", new Dictionary<string, string> { { C + "txtTicketSalidaDoc", "2899-4003" } }, evento: true);
                Assert.Equal("application/pdf", navegador.TipoContenido);
                Assert.StartsWith("%PDF", navegador.Html);
                Assert.EndsWith("%%EOF", navegador.Html.TrimEnd());
                Assert.Equal(fotos, Regex.Matches(navegador.Html, "/Subtype\\s*/Image").Count);
                Assert.Contains("/Count " + fotos, navegador.Html);
            }
        }

        [Fact]
        public void ElOperadorEncuentraSuManifiestoYVeSusTickets()
        {
            var navegador = Entra("distribucion", "dist6", false);
            // The page must carry a 'distribucion' value for this role.
            Assert.Contains("value=\"distribucion\"", navegador.Html);

            // Searching manifest 2899-4001 must give exactly one manifest, whose row shows
            // ABC-123-D.
            navegador.Envia(C + "imgBuscarManifiesto", new Dictionary<string, string> { { C + "txtBuscarManifiesto", "2899-4001" } });
            Assert.Equal("(1)", Texto(navegador.Html, "lblNumeroManifiestos"));
            Assert.Contains(">ABC-123-D<", navegador.Html);

            // The tickets button of that manifest row must list two tickets, GU-4002 and GU-4003.
            navegador.Envia(Nombres(navegador.Html, "[^\"]*grdManifiestos\\$ctl02\\$btnTickets").Single());
            Assert.DoesNotContain("alert(", navegador.Html);
            Assert.Equal("(2)", Texto(navegador.Html, "lblNumeroTickets"));
            Assert.Contains(">GU-4002<", navegador.Html);
            Assert.Contains(">GU-4003<", navegador.Html);

            // An unknown ticket number answers with an alert instead of a list.
            navegador.Envia(C + "imgBuscarTicketSalida", new Dictionary<string, string> { { C + "txtBuscarTicketSalida", "9999" } });
            Assert.Contains("alert('El Ticket proporcionado no existe o no esta relacionado a ningun manifiesto')", navegador.Html);
        }
    }
}
