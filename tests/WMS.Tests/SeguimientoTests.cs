/*
 * Exercises the ticket tracking query and the delivery milestone page through the scripted
 * browser, across three seeded accounts. Entra signs in and asserts that a redirect was recorded.
 * AbreHitos then searches a ticket on the query page before opening the milestone page. Tests post
 * milestone forms as field dictionaries and check alerts, the event grid, the location dialog and
 * the mail sent for an account that notifies.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace WMS.Tests
{
    /// <summary>Seguimiento de tickets (MELVIFEN_PrcSeguimientoGuias) e hitos de entrega (MELVIFEN_Prc_Seguimiento).</summary>
    public class SeguimientoTests
    {
        private const string Guias = "MELVIFEN_PrcSeguimientoGuias.aspx";
        private const string Hitos = "MELVIFEN_Prc_Seguimiento.aspx";

        private static Navegador Entra(string cuenta, string alias, string contrasena)
        {
            var navegador = new Navegador();
            navegador.Abre("MELVIFEN_InicioSesionEs.aspx?Per=" + cuenta);
            navegador.Envia("imgEntrar", new Dictionary<string, string> { { "txtAlias", alias }, { "txtPassword", contrasena } });
            // A login counts as successful only when a redirect was recorded; otherwise the test
            // stops here instead of at a later step.
            Assert.NotNull(navegador.Redireccion);
            return navegador;
        }

        /// <summary>Busca el ticket en la consulta y abre la página de hitos, que lo toma de la sesión.</summary>
        private static Navegador AbreHitos(string cuenta, string alias, string contrasena, string ticket)
        {
            var navegador = Entra(cuenta, alias, contrasena);
            navegador.Abre(Guias);
            // The search must come before opening the milestone page, since that page takes the
            // ticket from the session.
            navegador.Envia("btnBuscar", new Dictionary<string, string> { { "txtID_Incidencia", ticket } });
            navegador.Abre(Hitos);
            return navegador;
        }

        [Fact]
        public void UnTicketSembradoMuestraSusDatosDeEntregaYSusEventos()
        {
            var navegador = Entra("FH_LORRENIA", "distribucion", "dist6");
            navegador.Abre(Guias);
            // The query takes the bare number 8001 and shows the full ticket 2899-8001.
            var html = navegador.Envia("btnBuscar", new Dictionary<string, string> { { "txtID_Incidencia", "8001" } });

            // No alert at all; an unknown ticket would produce one.
            Assert.DoesNotContain("alert(", html);
            Assert.Contains("value=\"2899-8001\"", html);
            Assert.Contains("value=\"PED-45120\"", html);
            Assert.Contains("value=\"Comercializadora del Bajío SA de CV\"", html);
            Assert.Contains("value=\"Av. Constituyentes 120, Querétaro, Qro.\"", html);
            Assert.Contains("value=\"Laura Méndez\"", html);
            // The event grid shows each event's process name followed by its time, in adjacent
            // cells.
            Assert.Contains("<td>Salida a ruta</td><td>10/03/2030 07:45</td>", html);
            Assert.Contains("<td>Entrega</td>", html);

            // The order button redirects, and the target is opened to check that the order editor
            // shows the ticket and preselects destination 8001, with é encoded as &#233;.
            navegador.Envia("imgOrdenDeSalida");
            html = navegador.Abre(navegador.Redireccion);
            Assert.Contains("2899-8001", html);
            Assert.Contains("<option selected=\"selected\" value=\"8001\">Av. Constituyentes 120, Quer&#233;taro", html);
        }

        [Fact]
        public void UnTicketDesconocidoMuestraElMensaje()
        {
            var navegador = Entra("FH_LORRENIA", "distribucion", "dist6");
            navegador.Abre(Guias);
            // A full ticket that does not exist triggers the alert, whose text has no accents.
            var html = navegador.Envia("btnBuscar", new Dictionary<string, string> { { "txtID_Incidencia", "2899-999999" } });
            Assert.Contains("alert('No se encontro informacion del ticket proporcionado')", html);
        }

        [Fact]
        public void BuscarElTicketEnLaPaginaDeHitosCargaSusProcesosYLosEstatus()
        {
            var navegador = Entra("FH_LORRENIA", "distribucion", "dist6");
            navegador.Abre(Hitos);
            // Searching on the milestone page itself loads the ticket's process and status lists.
            var html = navegador.Envia("imgBuscarTicketSalida", new Dictionary<string, string> { { "txtBuscarTicketSalida", "2899-8001" } });
            Assert.Contains("<option value=\"8\">Entrega</option>", html);
            Assert.Contains("<option value=\"8001\">Entregado completo</option>", html);

            // A second search in the same session with an unknown ticket echoes that ticket in the
            // alert.
            html = navegador.Envia("imgBuscarTicketSalida", new Dictionary<string, string> { { "txtBuscarTicketSalida", "2899-777" } });
            Assert.Contains("alert('El ticket 2899-777 no existe.')", html);
        }

        [Fact]
        public void UnHitoConGpsContactoYEstatusSeGuardaYSeListaEnLaRejilla()
        {
            var navegador = AbreHitos("FH_LORRENIA", "distribucion", "dist6", "8001");
            // The status list is filled on arrival, so the ticket was picked up from the search on
            // the query page.
            Assert.Contains("<option value=\"8001\">Entregado completo</option>", navegador.Html);

            // Process 8 with status 8001, a contact and both coordinates present lets the save
            // pass.
            var html = navegador.Envia("imgGuardar", new Dictionary<string, string>
            {
                { "txtBuscarTicketSalida", "2899-8001" }, { "ddlProceso", "8" }, { "txtFechaSeguimiento", "10/03/2030 16:20" },
                { "txtContacto", "Ana Ruiz" }, { "ddlEstatusProceso", "8001" }, { "hfLatitud", "20.5931" }, { "hfLongitud", "-100.3920" },
            });
            Assert.Contains("alert('Datos Guardados')", html);
            // The new event appears with process, time, contact and status, in that column order.
            Assert.Contains("<td>Entrega</td><td>10/03/2030 16:20</td><td>Ana Ruiz</td><td>Entregado completo</td>", html);

            // In ASP.NET's row naming, ctl04 is the third data row, after the two seeded events;
            // its location must show the latitude just posted.
            html = navegador.Envia("grdIncidenciaDetalle$ctl04$btnUbicacion");
            Assert.Contains("Latitud: <span id=\"spnLatitudGrid\">20.5931</span>", html);
        }

        [Fact]
        public void UnHitoSinContactoOSinGpsMuestraElMensajeYNoSeGuarda()
        {
            var navegador = AbreHitos("FH_LORRENIA", "distribucion", "dist6", "8001");

            // An empty contact with process 8 is refused with its own alert.
            var html = navegador.Envia("imgGuardar", new Dictionary<string, string>
            {
                { "ddlProceso", "8" }, { "txtFechaSeguimiento", "10/03/2030 16:20" }, { "txtContacto", "" },
                { "ddlEstatusProceso", "8001" }, { "hfLatitud", "20.5931" }, { "hfLongitud", "-100.3920" },
            });
            Assert.Contains("alert('Es necesario el contacto')", html);

            // Here the contact is present but both coordinates are empty, so the GPS rule refuses
            // the save and nothing is stored.
            html = navegador.Envia("imgGuardar", new Dictionary<string, string>
            {
                { "ddlProceso", "7" }, { "txtFechaSeguimiento", "10/03/2030 12:00" }, { "txtContacto", "Ana Ruiz" },
                { "ddlEstatusProceso", "-1" }, { "hfLatitud", "" }, { "hfLongitud", "" },
            });
            Assert.Contains("alert('Es necesario una Posición GPS, ubicarse en una zona donde tenga cobertura.')", html);
            Assert.DoesNotContain("Datos Guardados", html);
        }

        [Fact]
        public void LaUbicacionDeUnEventoMuestraSusCoordenadas()
        {
            var navegador = AbreHitos("FH_LORRENIA", "distribucion", "dist6", "8001");
            var boton = Regex.Match(navegador.Html, "name=\"(grdIncidenciaDetalle\\$ctl02\\$btnUbicacion)\"").Groups[1].Value;

            var html = navegador.Envia(boton);
            Assert.Contains("$('#modUbicacionSeguimiento').modal();", html);
            Assert.Contains("Latitud: <span id=\"spnLatitudGrid\">20.5888</span>", html);
            Assert.Contains("Longitud: <span id=\"spnLongitudGrid\">-100.3899</span>", html);
        }

        [Fact]
        public void LaLlegadaDeUnTicketDeLaCuentaQueAvisaEnviaElCorreo()
        {
            // Counted before the save, so EsperaNuevo waits for a message beyond it.
            var antes = Buzon.Cuenta();
            var navegador = AbreHitos("FH_IXBENO", "operador", "oper6", "8002");

            // A different account whose tickets carry the 8100 prefix; saving process 7 for it
            // sends mail naming that process.
            var html = navegador.Envia("imgGuardar", new Dictionary<string, string>
            {
                { "txtBuscarTicketSalida", "8100-8002" }, { "ddlProceso", "7" }, { "txtFechaSeguimiento", "02/04/2030 11:05" },
                { "txtContacto", "Jorge Treviño" },
                { "ddlEstatusProceso", "-1" }, { "hfLatitud", "25.6866" }, { "hfLongitud", "-100.3161" },
            });
            Assert.Contains("alert('Datos Guardados')", html);

            var correo = Buzon.EsperaNuevo(antes);
            Assert.Contains("To: avisos@ixbeno.test", correo);
            // The mail joins the ticket with the customer's reference and also carries the process
            // name, the posted time and a product code.
            Assert.Contains("Ticket 8100-8002 Referencia del cliente OC-77310", correo);
            Assert.Contains("Llegada a sitio", correo);
            Assert.Contains("02/04/2030 11:05", correo);
            Assert.Contains("MED-0500", correo);
        }

        [Fact]
        public void UnHitoPasadaLaFechaCompromisoPideElMotivoDeRetraso()
        {
            // This account's ticket has a commitment time earlier than the event time posted
            // below.
            var navegador = AbreHitos("FH_BOSTON", "operador", "oper6", "8003");
            var campos = new Dictionary<string, string>
            {
                { "txtBuscarTicketSalida", "8200-8003" }, { "ddlProceso", "7" }, { "txtFechaSeguimiento", "16/01/2024 10:00" },
                { "txtContacto", "" }, { "ddlEstatusProceso", "-1" }, { "ddlMotivoRetraso", "-1" }, { "hfLatitud", "42.3551" }, { "hfLongitud", "-71.0656" },
            };

            var html = navegador.Envia("imgGuardar", campos);
            // Without a delay reason the save is refused, with an alert quoting the commitment;
            // the text keeps the space after the opening parenthesis.
            Assert.Contains("alert('Se ha superado la fecha compromiso ( 15/01/2024 18:00). Por favor indique un motivo de retraso')", html);

            // Only the delay reason changes in the same dictionary. The save now passes even
            // though the contact is still empty.
            campos["ddlMotivoRetraso"] = "8001";
            html = navegador.Envia("imgGuardar", campos);
            Assert.Contains("alert('Datos Guardados')", html);
            Assert.Contains("<td>Llegada a sitio</td><td>16/01/2024 10:00</td>", html);
        }
    }
}
