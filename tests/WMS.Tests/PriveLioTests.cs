/*
 * Calls the label web service with SOAP 1.1 over HTTP and checks both the text each method returns
 * and the label files it leaves in a folder per printer. Llama builds and posts the envelope, and
 * Etiquetas reads a printer folder's files back in name order. Each test invents a printer name
 * with a random suffix, so its folder starts empty and file counts are exact. The packing list
 * goes to a fixed printer, so that check compares counts before and after the call.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace WMS.Tests
{
    /// <summary>El servicio de etiquetas PriveLio por SOAP: cada etiqueta queda en la carpeta de su impresora.</summary>
    public class PriveLioTests
    {
        /// <summary>
        /// Namespace for the method element, its parameters and its Result element; the SOAPAction
        /// header is built from the same URI.
        /// </summary>
        private static readonly XNamespace Tempuri = "http://tempuri.org/";

        private static string CarpetaImpresoras
        {
            // Printer folders sit beside the mail folder. With WMS_CORREO set to C:/wms/correo/,
            // the trailing slash is trimmed and the parent C:/wms taken, giving C:/wms/Impresoras.
            // The variable must be set, or the null path throws.
            get { return Path.Combine(Path.GetDirectoryName(Environment.GetEnvironmentVariable("WMS_CORREO").TrimEnd('/')), "Impresoras"); }
        }

        /// <summary>Llama al método con un sobre SOAP 1.1 y devuelve el texto de su resultado.</summary>
        private static string Llama(string metodo, params string[] parametros)
        {
            var cuerpo = new XElement(Tempuri + metodo);
            // Parameters come as name, value pairs in the service namespace; for example ("Bulto",
            // "CJ9001") becomes a Bulto element holding CJ9001.
            for (var i = 0; i < parametros.Length; i += 2) cuerpo.Add(new XElement(Tempuri + parametros[i], parametros[i + 1]));
            XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
            // The soap prefix is declared explicitly, so the envelope serializes as soap:Envelope
            // containing soap:Body.
            var sobre = new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap), new XElement(soap + "Body", cuerpo));

            using (var cliente = new HttpClient { BaseAddress = new Uri(Navegador.Sitio) })
            {
                var peticion = new HttpRequestMessage(HttpMethod.Post, "PriveLio/PriveLio.asmx")
                {
                    Content = new StringContent(sobre.ToString(), Encoding.UTF8, "text/xml")
                };
                // The SOAPAction value is sent in double quotes.
                peticion.Headers.Add("SOAPAction", "\"http://tempuri.org/" + metodo + "\"");
                // Blocks on the async calls. The response body must parse as XML, and a reply with
                // no Result element makes Single throw.
                var respuesta = cliente.SendAsync(peticion).Result;
                var xml = XDocument.Parse(respuesta.Content.ReadAsStringAsync().Result);
                return xml.Descendants(Tempuri + metodo + "Result").Single().Value;
            }
        }

        private static string[] Etiquetas(string impresora)
        {
            var carpeta = Path.Combine(CarpetaImpresoras, impresora);
            // Sorting by path gives the order the assertions index by. A missing folder yields an
            // empty array instead of an error.
            return Directory.Exists(carpeta) ? Directory.GetFiles(carpeta).OrderBy(f => f).Select(File.ReadAllText).ToArray() : new string[0];
        }

        [Fact]
        public void CadaEtiquetaQuedaEnLaImpresoraIndicada()
        {
            // Eight hex digits from a new GUID keep this test's printer folder apart from every
            // other run.
            var impresora = "Zebra-" + Guid.NewGuid().ToString("N").Substring(0, 8);

            Assert.Equal("Etiqueta del bulto CJ9001 enviada a la impresora " + impresora + ".",
                Llama("EtiquetaPorBulto", "Bulto", "CJ9001", "Cantidad", "5", "impre", impresora));
            Assert.Equal("Se enviaron 3 etiquetas del producto PRD9002 a la impresora " + impresora + ".",
                Llama("EtiquetaPorProducto", "Producto", "PRD9002", "Bulto", "CJ9002", "Cantidad", "3", "impre", impresora));
            Assert.Equal("Etiqueta del pedimento 24 47 3807 4009001 enviada a la impresora " + impresora + ".",
                Llama("EtiquetaPedimento", "Bulto", "CJ9002", "impre", impresora));
            Assert.Equal("Se enviaron 22 etiquetas EAN del ticket 9001 a la impresora " + impresora + ".",
                Llama("emiteEtiquetaEan", "ticket", "9001", "BD", "FH_TALRANO", "impre", impresora));

            var etiquetas = Etiquetas(impresora);
            // Four calls leave four files: the EAN call writes a single file, whose two counts, 12
            // and 10, add up to the 22 the call reported.
            Assert.Equal(4, etiquetas.Length);
            Assert.Contains("^FDTicket: 9001  Factura: FAC-9001^FS", etiquetas[0]);
            Assert.Contains("Productos: 2  Piezas: 18^FS", etiquetas[0]);
            Assert.Contains("^BCN,100,Y,N,N^FDCJ9001^FS\n^PQ1^XZ", etiquetas[0]);
            Assert.Contains("^FDPantalón de mezclilla azul 32^FS", etiquetas[1]);
            Assert.Contains("^FD7501000900024^FS\n^PQ3^XZ", etiquetas[1]);
            Assert.Contains("^FDFecha: 10/05/2024  Aduana: 470^FS", etiquetas[2]);
            Assert.Contains("^FDBulto: CJ9002  Producto: PRD9002^FS", etiquetas[2]);
            Assert.Contains("^FD7501000900017^FS\n^PQ12^XZ", etiquetas[3]);
            Assert.Contains("^FD7501000900024^FS\n^PQ10^XZ", etiquetas[3]);

            // Other runs also fill this fixed printer, so the count is compared with the count
            // taken before the call, and the last file in name order is checked.
            var antes = Etiquetas("ZebraPackingList").Length;
            Assert.Equal("Packing list del ticket 9001, bulto CJ9001 (2 partidas, 18 piezas) enviado a la impresora ZebraPackingList.",
                Llama("EmitePackingListPH", "ticket", "9001", "bulto", "CJ9001"));
            var lista = Etiquetas("ZebraPackingList");
            Assert.Equal(antes + 1, lista.Length);
            Assert.Contains("^FDPRD9001  Blusa manga larga rosa talla M  12^FS", lista.Last());
            Assert.Contains("^FDTotal de piezas: 18^FS", lista.Last());
        }

        [Fact]
        public void UnBultoQueNoExisteDevuelveElErrorYNoImprime()
        {
            var impresora = "Zebra-" + Guid.NewGuid().ToString("N").Substring(0, 8);

            // An unknown bundle returns an error text and must leave no file in the printer's
            // folder.
            Assert.Equal("No existe el bulto CJ0000.", Llama("EtiquetaPorBulto", "Bulto", "CJ0000", "Cantidad", "0", "impre", impresora));
            Assert.Empty(Etiquetas(impresora));
        }
    }
}
