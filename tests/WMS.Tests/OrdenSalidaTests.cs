/*
 * Drives the outbound-order pages end to end through a scripted browser session. Each test signs
 * in with Entra, opens pages and posts control clicks, then asserts on the returned HTML, on
 * redirect targets, on the message file written for the receiving system, or on mail counted
 * through Buzon. Pulsa ties the helpers together: Formulario and Atributo rebuild from
 * navegador.Html the fields a browser would post, Pulsa overrides some of them and posts the
 * result as a click on one control. Steps inside a test must keep their order, because the server
 * remembers the current order between requests; the line editor redirects back when no order has
 * been chosen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace WMS.Tests
{
    public class OrdenSalidaTests
    {
        /// <summary>
        /// Page that edits an order header; several steps assert that a redirect ends with it, or
        /// reopen it before posting.
        /// </summary>
        private const string Orden = "MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx";

        /// <summary>
        /// Signs in to the account named in the login page's query string and returns the session
        /// for later requests. Nothing here checks that the login worked, so a bad password only
        /// shows up as later failed assertions.
        /// </summary>
        private static Navegador Entra(string alias, string contrasena)
        {
            var navegador = new Navegador();
            navegador.Abre("MELVIFEN_InicioSesionEs.aspx?Per=FH_LORRENIA");
            navegador.Envia("imgEntrar", new Dictionary<string, string> { { "txtAlias", alias }, { "txtPassword", contrasena } });
            return navegador;
        }

        /// <summary>Los campos que manda un navegador con el formulario (textos, listas, casillas marcadas), con los cambios indicados.</summary>
        private static Dictionary<string, string> Formulario(string html, params string[] cambios)
        {
            // Later sources override earlier ones for the same name: inputs first, then textareas,
            // then selects, then the requested changes, so a change always wins.
            var campos = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(html, "<input[^>]*>"))
            {
                // An input without a type attribute counts as text, as browsers treat it. Hidden,
                // radio, submit and image inputs are never collected here.
                var tipo = Atributo(m.Value, "type") ?? "text";
                var nombre = Atributo(m.Value, "name");
                // Nameless or disabled inputs are skipped because a browser does not submit them;
                // " disabled" is looked for with a leading space anywhere in the tag.
                if (nombre == null || m.Value.Contains(" disabled")) continue;
                // Unchecked checkboxes are left out entirely. A checked box without a value posts
                // "on", and a text box without a value posts an empty string.
                if (tipo == "text" || (tipo == "checkbox" && m.Value.Contains("checked")))
                    campos[nombre] = WebUtility.HtmlDecode(Atributo(m.Value, "value") ?? (tipo == "text" ? "" : "on"));
            }
            // Textarea content is taken literally up to the first '<', and its leading line breaks
            // are trimmed.
            foreach (Match m in Regex.Matches(html, "<textarea([^>]*)>([^<]*)</textarea>"))
                campos[Atributo(m.Groups[1].Value, "name")] = WebUtility.HtmlDecode(m.Groups[2].Value).TrimStart('\r', '\n');
            // Singleline lets (.*?) span the option lines, and the lazy match stops at the nearest
            // closing tag, so each select is read on its own.
            foreach (Match m in Regex.Matches(html, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
            {
                if (m.Groups[1].Value.Contains(" disabled")) continue;
                // The selected option is found only in the exact form selected="selected"
                // value="…", in that attribute order. If none matches, the first option that has a
                // value is used, which is what a browser posts.
                var opcion = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                if (!opcion.Success) opcion = Regex.Match(m.Groups[2].Value, "<option[^>]* value=\"([^\"]*)\"");
                // A select with no valued option posts nothing at all.
                if (opcion.Success) campos[Atributo(m.Groups[1].Value, "name")] = WebUtility.HtmlDecode(opcion.Groups[1].Value);
            }
            // Changes come as name, value pairs; for example ("txtOsd_Cantidad", "4") sets that
            // field to 4. A name that is not on the page is still added.
            for (var i = 0; i < cambios.Length; i += 2) campos[cambios[i]] = cambios[i + 1];
            return campos;
        }

        /// <summary>
        /// Returns the raw, still HTML-encoded value of a double-quoted attribute, or null when it
        /// is absent. The leading \s stops "name" from matching the tail of a longer attribute
        /// name, and single-quoted or unquoted attributes are not found.
        /// </summary>
        private static string Atributo(string etiqueta, string nombre)
        {
            var m = Regex.Match(etiqueta, "\\s" + nombre + "=\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }

        /// <summary>
        /// Cuts the HTML from the element with this id up to the first following &lt;/table&gt;, so
        /// assertions look only inside that grid. An absent id gives an empty string, on which
        /// Contains fails and DoesNotContain passes.
        /// </summary>
        private static string Tabla(string html, string id)
        {
            return Regex.Match(html, "id=\"" + id + "\".*?</table>", RegexOptions.Singleline).Value;
        }

        /// <summary>
        /// Posts a click on the control with every field the page in navegador.Html would send,
        /// plus the overrides, and returns the response HTML.
        /// </summary>
        private static string Pulsa(Navegador navegador, string control, params string[] cambios)
        {
            return navegador.Envia(control, Formulario(navegador.Html, cambios));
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

            // This post sends only the search box, not the whole form. The ticket filter must keep
            // 7002 and drop the other seeded orders, 7001 and 7003.
            html = navegador.Envia("imgBuscaOrdenSalida", new Dictionary<string, string> { { "txtBuscaOrdenSalida", "2899-7002" } });
            Assert.Contains("2899-7002", html);
            Assert.DoesNotContain("2899-7001", html);
            Assert.DoesNotContain("2899-7003", html);
        }

        [Fact]
        public void UnaOrdenNuevaConPartidasSeEnviaAOperacionYAPrirorix()
        {
            var navegador = Entra("distribucion", "dist6");
            navegador.Abre("MELVIFEN_Prc_OrdenSalidaCabEs.aspx");
            navegador.Envia("imgOrdenSalida_Nueva");
            // Starting a new order redirects to the header editor.
            Assert.EndsWith(Orden, navegador.Redireccion);
            // Sin orden elegida el editor de partidas vuelve a la orden.
            navegador.Abre("MELVIFEN_Prc_OrdenSalidaDetEditEs.aspx");
            Assert.EndsWith(Orden, navegador.Redireccion);
            navegador.Abre(Orden);

            // Sin referencia ni destino la página dice qué falta.
            Assert.Contains("alert('Es necesario la Referencia')", Pulsa(navegador, "imgGuardar"));

            // Destino, lugar de entrega y su tiempo de servicio (prioridad 1).
            var html = Pulsa(navegador, "imgBuscaDestino", "txtBuscaDestino", "Bajío");
            // The destination search marks the found place as selected in the dropdown, and that
            // selected option is what Formulario later posts back.
            Assert.Contains("<option selected=\"selected\" value=\"7021\">", html);
            Assert.Contains("6 hrs. 30 min.", html);

            // Saving with a distribution procedure chosen yields a ticket read from the success
            // message. A failed match yields "", which the next assertion rejects.
            html = Pulsa(navegador, "imgGuardar", "ddl_ID_ProcedimientoDistribucion", "134");
            var ticket = Regex.Match(html, "Orden generada con éxito. Ticket (2899-\\d+)").Groups[1].Value;
            Assert.NotEqual("", ticket);

            // Una partida por búsqueda, y un kit con su detalle.
            html = Pulsa(navegador, "imgBuscaProducto", "txtBuscaProducto", "LOR-");
            // The product search answers with script that opens the bulk-selection dialog.
            Assert.Contains("$('#modDetalleMasivo').modal();", html);
            html = Pulsa(navegador, "imgBuscaProducto_ConDetalleKit", "txtID_ProductoFamiliaConsultaDetalle", "7104");
            Assert.Contains("LOR-PAN-002", Tabla(html, "grdDetalleKit"));
            // Each chosen line is encoded as product id, quantity and two further fields left
            // blank, ending with '|'. Here that is product 7101 with quantity 2 and kit 7104 with
            // quantity 1.
            html = Pulsa(navegador, "imgGuardaDetalleMasivo", "txtID_Producto_Seleccionado", "7101,2, , |7104,1, , |");
            Assert.Contains("LOR-CAM-001", Tabla(html, "grdDetalle_Agrupado"));
            // Opening a kit's detail needs both its id and its description posted.
            html = Pulsa(navegador, "imgDetalleDeProductoKit", "txtID_ProductoKit", "7104", "txtID_ProductoKit_Descripcion", "Kit maleta de viaje");
            Assert.Contains("LOR-PAN-002", Tabla(html, "grdOrdenSalidaDetalle"));

            // Otra de los favoritos: se marca el zapato (sin existencia) y la búsqueda vacía trae los favoritos.
            html = Pulsa(navegador, "imgFavoritos");
            // Finds the favourites checkbox as the input named right after the tag whose value is
            // 7103. This relies on the grid rendering that value input immediately before the
            // checkbox.
            var casilla = Regex.Match(html, "value=\"7103\" />\\s*<input name=\"([^\"]+)\"").Groups[1].Value;
            // Only this box is posted as checked, with "on" as a browser sends for a checked box
            // without a value.
            Assert.Contains("alert('Favoritos guardados.')", Pulsa(navegador, "imgGuardaFavorito", casilla, "on"));
            // An empty search returns the favourites, so the bulk grid must list the marked
            // product and not the unmarked one.
            html = Pulsa(navegador, "imgBuscaProducto", "txtBuscaProducto", "");
            Assert.Contains("LOR-ZAP-003", Tabla(html, "grdDetalleMasivo"));
            Assert.DoesNotContain("LOR-CAM-001", Tabla(html, "grdDetalleMasivo"));
            html = Pulsa(navegador, "imgGuardaDetalleMasivo", "txtID_Producto_Seleccionado", "7103,1, , |");
            Assert.Contains("LOR-ZAP-003", Tabla(html, "grdDetalle_Agrupado"));

            // La cantidad de una partida se cambia en el editor de partidas.
            navegador.Abre("MELVIFEN_Prc_OrdenSalidaDetEditEs.aspx");
            // Chooses the line to edit by searching its product code inside the line editor.
            Pulsa(navegador, "imgBuscaProducto", "txtBuscaProducto", "LOR-CAM-001");
            html = Pulsa(navegador, "imgGuardar", "txtOsd_Cantidad", "4");
            Assert.Contains("alert('Datos Guardados')", html);
            // Whitespace is collapsed so the lazy .*? can reach the quantity cell after the
            // product code whatever the markup's line breaks. The cell must now read 4, not the
            // earlier 2.
            Assert.Matches("LOR-CAM-001.*?<td>4</td>", Regex.Replace(Tabla(html, "grdOrdenSalidaDetalle"), "\\s+", " "));

            // Al enviarla falta disponible del zapato: se envía con el disponible parcial.
            navegador.Abre(Orden);
            // Sending while one line lacks stock opens a validation dialog listing that product
            // instead of sending the order.
            html = Pulsa(navegador, "imgEnviarOrdenSalida");
            Assert.Contains("$('#modDisponibleValida').modal();", html);
            Assert.Contains("LOR-ZAP-003", Tabla(html, "grdDisponibleValida"));
            Assert.Contains("alert('Orden " + ticket + " enviada a operación.')", Pulsa(navegador, "imgEnviarConDisponibleParcial"));

            // PRIRORIX recibió la orden y su referencia quedó en la orden.
            var recibido = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "prirorix"), "*_" + ticket + ".xml")
                .OrderBy(File.GetLastWriteTimeUtc).Last();
            var mensaje = File.ReadAllText(recibido);
            // Quantities are written with three decimals, so the 4 set in the line editor appears
            // as 4.000.
            Assert.Contains("<ClaveProducto>LOR-CAM-001</ClaveProducto><Descripcion>Camisa oxford azul</Descripcion><Cantidad>4.000</Cantidad>", mensaje);
            Assert.Contains("<ID_Estatus>340</ID_Estatus>", mensaje);
            // The reference comes from the received message and must then appear in the order list
            // for this ticket.
            var referencia = Regex.Match(mensaje, "<Referencia>(PRX-\\d+)</Referencia>").Groups[1].Value;

            navegador.Abre("MELVIFEN_Prc_OrdenSalidaCabEs.aspx");
            html = navegador.Envia("imgBuscaOrdenSalida", new Dictionary<string, string> { { "txtBuscaOrdenSalida", ticket } });
            // The text stops before "ón", so the check holds whether the accent is sent raw or as
            // an entity.
            Assert.Contains("Enviada a operaci", html);
            Assert.Contains(referencia, html);
        }

        [Fact]
        public void LaOrdenDelPortalCustomerSeEnviaPorCorreoACustomer()
        {
            // Signs in as a portal customer; for this account, sending an order produces an email.
            var navegador = Entra("cliente", "cli55");
            navegador.Abre("MELVIFEN_Prc_OrdenSalidaCabEs.aspx");
            navegador.Envia("imgOrdenSalida_Nueva");
            navegador.Abre(Orden);
            Pulsa(navegador, "imgBuscaDestino", "txtBuscaDestino", "Aurora");
            var html = Pulsa(navegador, "imgGuardar", "ddl_ID_ProcedimientoDistribucion", "203", "ddl_ID_Prioridad", "2");
            var ticket = Regex.Match(html, "Ticket (2899-\\d+)").Groups[1].Value;
            Pulsa(navegador, "imgBuscaProducto", "txtBuscaProducto", "LOR-CIN");
            Pulsa(navegador, "imgGuardaDetalleMasivo", "txtID_Producto_Seleccionado", "7105,3, , |");

            // The mailbox count is taken before sending, so EsperaNuevo can tell the new message
            // from older ones.
            var antes = Buzon.Cuenta();
            Assert.Contains("alert('Se ha envíado la orden de salida a customer.')", Pulsa(navegador, "imgEnviarOrdenSalida"));
            var correo = Buzon.EsperaNuevo(antes);
            Assert.Contains("To: customer@lorrenia.test", correo);
            Assert.Contains("Orden de salida " + ticket, correo);
            // Each mailed line is product code, description and quantity, separated by two spaces.
            Assert.Contains("LOR-CIN-004  Cinturón de piel negro  3", correo);
        }

        /// <summary>Una orden nueva de la cuenta, guardada con destino y referencia; devuelve su ticket.</summary>
        private static string OrdenNueva(Navegador navegador)
        {
            navegador.Abre("MELVIFEN_Prc_OrdenSalidaCabEs.aspx");
            navegador.Envia("imgOrdenSalida_Nueva");
            navegador.Abre(Orden);
            Pulsa(navegador, "imgBuscaDestino", "txtBuscaDestino", "Aurora");
            // Posts the reference together with procedure 16 and priority 2. The returned ticket
            // is "" when the success text is absent.
            var html = Pulsa(navegador, "imgGuardar", "txtOsa_Referencia", "PED-7777", "ddl_ID_ProcedimientoDistribucion", "16", "ddl_ID_Prioridad", "2");
            return Regex.Match(html, "Ticket (2899-\\d+)").Groups[1].Value;
        }

        [Fact]
        public void ElProductoElegidoEnLaListaMuestraSuDisponibleYSeGuardaComoPartida()
        {
            var navegador = Entra("distribucion", "dist6");
            OrdenNueva(navegador);

            // El script de la página llena la lista con el método de la página por lo escrito en la búsqueda.
            var productos = navegador.LlamaMetodo(Orden, "Producto_Disponible_WS", "{\"strBusqueda\":\"CIN\",\"tempID_ProcedimientoDistribucion\":16}");
            Assert.Contains("\"ID_Producto\":7105", productos);
            Assert.Contains("\"Oed_CantidadDisponible\":\"20\"", productos);

            // The change of ddl_ID_Producto is posted with the search text and the chosen id 7105.
            // The refreshed page must show 20 in the available box, matching the page method's
            // answer.
            var html = navegador.Envia("ddl_ID_Producto", Formulario(navegador.Html, "txtBuscaProducto", "CIN", "ddl_ID_Producto", "7105"), evento: true);
            Assert.Equal("20", Atributo(Regex.Match(html, "<input[^>]*id=\"txtOed_CantidadDisponible\"[^>]*>").Value, "value"));
            html = Pulsa(navegador, "imgGuardar", "txtOsd_Cantidad", "3");
            Assert.Contains("alert('Datos Guardados')", html);
            // The saved line appears in the grouped grid with quantity 3.
            Assert.Matches("LOR-CIN-004.*?<td>3</td>", Regex.Replace(Tabla(html, "grdDetalle_Agrupado"), "\\s+", " "));
        }

        [Fact]
        public void UnaPartidaConLoteSeEditaYSeQuitaDesdeLaOrden()
        {
            var navegador = Entra("distribucion", "dist6");
            OrdenNueva(navegador);
            Pulsa(navegador, "imgBuscaProducto", "txtBuscaProducto", "LOR-CAM");
            // Adds one line with its third field filled; the grouped grid then shows quantity 2.
            var html = Pulsa(navegador, "imgGuardaDetalleMasivo", "txtID_Producto_Seleccionado", "7101,2,L-1, |");
            Assert.Matches("LOR-CAM-001.*?<td>2</td>", Regex.Replace(Tabla(html, "grdDetalle_Agrupado"), "\\s+", " "));

            // Editing posts the product id and the new quantity. The line must change to 5 in
            // place rather than gain a second row, which Assert.Single checks.
            html = Pulsa(navegador, "imgEditaPartida", "txtID_Producto", "7101", "txtCantidadEdita", "5");
            Assert.Matches("LOR-CAM-001.*?<td>5</td>", Regex.Replace(Tabla(html, "grdDetalle_Agrupado"), "\\s+", " "));
            Assert.Single(Regex.Matches(Tabla(html, "grdDetalle_Agrupado"), "LOR-CAM-001"));

            // Removing by product id confirms the save and drops the product from the grouped
            // grid.
            html = Pulsa(navegador, "imgProductoElimina", "txtID_Producto", "7101");
            Assert.Contains("alert('Datos Guardados')", html);
            Assert.DoesNotContain("LOR-CAM-001", Tabla(html, "grdDetalle_Agrupado"));
        }

        [Fact]
        public void ElTicketDeUnaOrdenNuevaSeSigueConSusHitos()
        {
            var navegador = Entra("distribucion", "dist6");
            var ticket = OrdenNueva(navegador);

            // The tracking button redirects to the guides page, which then shows the new ticket
            // and its delivery data without any search.
            Pulsa(navegador, "imgSeguimiento");
            Assert.EndsWith("MELVIFEN_PrcSeguimientoGuias.aspx", navegador.Redireccion);
            var html = navegador.Abre("MELVIFEN_PrcSeguimientoGuias.aspx");
            Assert.Contains("value=\"" + ticket + "\"", html);
            Assert.Contains("value=\"Tiendas Aurora SA de CV\"", html);
            Assert.Contains("value=\"Av. Reforma 505, Cuauhtémoc, CDMX\"", html);
            Assert.Contains("value=\"Patricia Solís\"", html);

            navegador.Abre("MELVIFEN_Prc_Seguimiento.aspx");
            // Saves a milestone for the new ticket with process 13, the status left at -1, a
            // contact and GPS coordinates. The guides page then lists it.
            html = navegador.Envia("imgGuardar", new Dictionary<string, string>
            {
                { "txtBuscarTicketSalida", ticket }, { "ddlProceso", "13" }, { "txtFechaSeguimiento", "11/12/2026 08:15" },
                { "txtContacto", "Andén 2" }, { "ddlEstatusProceso", "-1" }, { "hfLatitud", "19.4326" }, { "hfLongitud", "-99.1332" },
            });
            Assert.Contains("alert('Datos Guardados')", html);
            html = navegador.Abre("MELVIFEN_PrcSeguimientoGuias.aspx");
            // The event row shows the process name and the time exactly as it was posted.
            Assert.Contains("<td>Salida a ruta</td><td>11/12/2026 08:15</td>", html);
        }
    }
}
