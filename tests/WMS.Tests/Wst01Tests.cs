/*
 * Tests send SOAP 1.1 envelopes to two ASMX services on the site in Navegador.Sitio and check the
 * parsed response body. Wst01 builds a shipping notice with a header and two detail lines, sends
 * it through Soap and returns the reply's Wst_03 element. Consulta reads FH_LORRENIA through
 * DataAccess to confirm that a ticketed notice created one entry order with its lines, and that a
 * rejected notice created none. Service1Tests reuses Soap for a call with no arguments.
 */
using System;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace WMS.Tests
{
    /// <summary>
    /// Los servicios SOAP de 005: la recepción de avisos de embarque Wst_01 (FH_wsDMS) y Service1 (wsWMS_IXLATO).
    /// </summary>
    public class Wst01Tests
    {
        private const string UuidSesion = "7c1e5a9b-3f2d-4e8a-9b10-000000010001";

        /// <summary>Envía un sobre SOAP 1.1 con la operación indicada y devuelve el cuerpo de la respuesta.</summary>
        internal static XElement Soap(string ruta, string operacion, string contenido)
        {
            string sobre = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                "<" + operacion + " xmlns=\"http://tempuri.org/\">" + contenido + "</" + operacion + ">" +
                "</soap:Body></soap:Envelope>";
            using (var cliente = new HttpClient { BaseAddress = new Uri(Navegador.Sitio), Timeout = TimeSpan.FromMinutes(2) })
            {
                var peticion = new HttpRequestMessage(HttpMethod.Post, ruta) { Content = new StringContent(sobre, Encoding.UTF8, "text/xml") };
                peticion.Headers.Add("SOAPAction", "\"http://tempuri.org/" + operacion + "\"");
                var respuesta = cliente.SendAsync(peticion).Result;
                string texto = respuesta.Content.ReadAsStringAsync().Result;
                Assert.True(respuesta.IsSuccessStatusCode, texto);
                return XDocument.Parse(texto).Descendants().First(e => e.Name.LocalName == "Body");
            }
        }

        private static XElement Wst01(string uuid, string referencia)
        {
            // The placeholders are quantity, product, lot and expiry; the second line passes an
            // empty expiry, so one notice covers a line with a date and one without.
            string partida = "<wst_01Det><Oed_CantidadAsn>{0}</Oed_CantidadAsn><Prd_ClaveProducto>{1}</Prd_ClaveProducto>" +
                "<Prd_ClaveProducto2></Prd_ClaveProducto2><Oed_Lote>{2}</Oed_Lote><Oed_FechaCaducidad>{3}</Oed_FechaCaducidad></wst_01Det>";
            var cuerpo = Soap("FH_wsDMS/WS_01.asmx", "MELVIFEN_Wst_01",
                "<Cabecera><UUID>" + uuid + "</UUID><Oen_Referencia>" + referencia + "</Oen_Referencia><Oen_Factura>F-" + referencia +
                "</Oen_Factura><ID_PersonaEntidad>2899</ID_PersonaEntidad><ID_Procedimiento>1</ID_Procedimiento>" +
                "<ID_Almacen>10001</ID_Almacen><ID_Estatus>0</ID_Estatus><ID_Incidencia></ID_Incidencia></Cabecera>" +
                "<Detalle>" + string.Format(partida, 12, "LOR-BLU-010", "L-1", "2027-06-30") +
                string.Format(partida, 5, "LOR-CHA-011", "L-2", "") + "</Detalle>");
            // Single throws if the reply holds no Wst_03 element or more than one.
            return cuerpo.Descendants("Wst_03").Single();
        }

        private static DataTable Consulta(string sentencia)
        {
            var ds = new DataSet();
            // GetData replaces ds with a new set, and the first table is the first result set of
            // the statement.
            new DataAccess { DataBase = "FH_LORRENIA", Sentencia = sentencia }.GetData(ref ds);
            return ds.Tables[0];
        }

        [Fact]
        public void UnAvisoConUuidDeSesionGeneraElTicketDeLaOrdenDeEntradaConSusPartidas()
        {
            // Ten random hex characters keep each run's reference distinct, so lookups cannot
            // match orders left by earlier runs.
            string referencia = "ASN-" + Guid.NewGuid().ToString("N").Substring(0, 10);
            var wst03 = Wst01(UuidSesion, referencia);

            Assert.Equal("340", (string)wst03.Element("ID_Estatus"));
            Assert.Equal(UuidSesion, (string)wst03.Element("UUID"));
            string ticket = (string)wst03.Element("TicketWMS");
            Assert.False(string.IsNullOrEmpty(ticket), wst03.ToString());
            Assert.Contains(ticket, (string)wst03.Element("Mensaje"));

            // The order is found by id_incidencia equal to the returned ticket, and Single on the
            // next line requires exactly one match.
            var orden = Consulta("SELECT oen_referencia, id_almacen, id_personausuario FROM melvifen_ordenentrada WHERE id_incidencia = '" + ticket + "'");
            Assert.Equal(referencia, orden.Rows.Cast<DataRow>().Single()["oen_referencia"].ToString());
            Assert.Equal("104", orden.Rows[0]["id_personausuario"].ToString());

            var partidas = Consulta("SELECT p.prd_claveproducto, d.oed_cantidadasn FROM melvifen_ordenentradadetalle d " +
                "JOIN melvifen_producto p ON p.id_producto = d.id_producto WHERE d.id_incidencia = '" + ticket + "' ORDER BY d.id_ordenentradadetalle");
            // Rows come in detail-id order as product:quantity, e.g. LOR-BLU-010 with 12 gives
            // "LOR-BLU-010:12"; Convert.ToInt32 keeps the text independent of how the column's
            // numeric type prints.
            Assert.Equal(new[] { "LOR-BLU-010:12", "LOR-CHA-011:5" },
                partidas.Rows.Cast<DataRow>().Select(r => r[0] + ":" + Convert.ToInt32(r[1])).ToArray());
        }

        [Fact]
        public void UnUuidSinSesionDevuelve341ConElMotivoYNoGeneraOrden()
        {
            string referencia = "ASN-" + Guid.NewGuid().ToString("N").Substring(0, 10);
            var wst03 = Wst01("00000000-0000-0000-0000-000000000000", referencia);

            Assert.Equal("341", (string)wst03.Element("ID_Estatus"));
            Assert.Equal("El UUID 00000000-0000-0000-0000-000000000000 no corresponde a una sesión activa.", (string)wst03.Element("Mensaje"));
            Assert.True(string.IsNullOrEmpty((string)wst03.Element("TicketWMS")));
            // With no ticket returned, the check uses the reference instead.
            Assert.Equal(0, Consulta("SELECT 1 FROM melvifen_ordenentrada WHERE oen_referencia = '" + referencia + "'").Rows.Count);
        }
    }

    public class Service1Tests
    {
        [Fact]
        public void HelloWorldContesta()
        {
            // An empty content string sends an empty HelloWorld element.
            var cuerpo = Wst01Tests.Soap("wsWMS_IXLATO/Service1.asmx", "HelloWorld", "");
            Assert.Equal("Hello World", cuerpo.Descendants().Single(e => e.Name.LocalName == "HelloWorldResult").Value);
        }
    }
}
