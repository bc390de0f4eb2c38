/*
 * Simulates a browser for WebForms pages over HttpClient. One cookie container keeps the session,
 * redirects are not followed so their target stays in Redireccion, and each response is kept in
 * Html. Envia and EnviaArchivo rebuild a postback from the hidden fields of the last Html plus the
 * given fields and post it to the page last opened with Abre, so Abre must come first. LlamaMetodo
 * posts JSON to a page method and leaves Html as it is. The assembly attribute makes the tests run
 * one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

// Las pruebas comparten la base de datos, el buzón y el servidor web: una tras otra.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace WMS.Tests
{
    /// <summary>Un usuario en el navegador: abre páginas de WMS y hace postbacks de WebForms.</summary>
    public class Navegador
    {
        /// <summary>
        /// The address should end with '/', otherwise relative paths replace its last segment
        /// instead of extending it.
        /// </summary>
        public static readonly string Sitio = Environment.GetEnvironmentVariable("WMS_URL") ?? "http://127.0.0.1:8080/";

        private readonly HttpClient cliente;
        /// <summary>
        /// The last path opened; every postback goes there, even after a response that redirected
        /// elsewhere.
        /// </summary>
        private string pagina;

        public string Html { get; set; }
        public string Redireccion { get; private set; }
        public string TipoContenido { get; private set; }

        public Navegador()
        {
            // Auto-redirect is off so tests can inspect the Location of each response.
            var manejador = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false };
            cliente = new HttpClient(manejador) { BaseAddress = new Uri(Sitio), Timeout = TimeSpan.FromMinutes(2) };
        }

        public string Abre(string ruta)
        {
            pagina = ruta;
            return Lee(cliente.GetAsync(ruta).Result);
        }

        /// <summary>Envía el formulario de la página con los campos indicados, pulsando el control (un ImageButton o Button) o, con evento, por __doPostBack.</summary>
        public string Envia(string control, IDictionary<string, string> campos = null, bool evento = false)
        {
            // Hidden fields the caller also supplies are dropped so the caller's value wins and no
            // name is sent twice.
            var datos = Regex.Matches(Html, "<input[^>]*type=\"hidden\"[^>]*>")
                .Cast<Match>()
                .Select(m => new KeyValuePair<string, string>(Atributo(m.Value, "name"), WebUtility.HtmlDecode(Atributo(m.Value, "value"))))
                .Where(c => c.Key != null && (campos == null || !campos.ContainsKey(c.Key)))
                .ToList();
            if (campos != null) datos.AddRange(campos);
            if (evento)
            {
                // As __doPostBack does, the control's name replaces __EVENTTARGET; any value it
                // needs travels in campos.
                datos.RemoveAll(c => c.Key == "__EVENTTARGET");
                datos.Add(new KeyValuePair<string, string>("__EVENTTARGET", control));
            }
            else
            {
                // Sends image-click coordinates and the name as a button value, so either an
                // ImageButton or a Button sees the click.
                datos.Add(new KeyValuePair<string, string>(control + ".x", "5"));
                datos.Add(new KeyValuePair<string, string>(control + ".y", "5"));
                datos.Add(new KeyValuePair<string, string>(control, control));
            }
            return Lee(cliente.PostAsync(pagina, new FormUrlEncodedContent(datos)).Result);
        }

        /// <summary>Envía el formulario (multipart) con un archivo en el campo indicado, por __doPostBack del control.</summary>
        public string EnviaArchivo(string control, IDictionary<string, string> campos, string campoArchivo, string nombreArchivo, byte[] archivo)
        {
            var datos = new MultipartFormDataContent();
            foreach (Match m in Regex.Matches(Html, "<input[^>]*type=\"hidden\"[^>]*>"))
            {
                var nombre = Atributo(m.Value, "name");
                // The page's own __EVENTTARGET is always skipped because the control's name is
                // added as the event target below.
                if (nombre != null && nombre != "__EVENTTARGET" && !campos.ContainsKey(nombre))
                    datos.Add(new StringContent(WebUtility.HtmlDecode(Atributo(m.Value, "value") ?? "")), nombre);
            }
            foreach (var campo in campos) datos.Add(new StringContent(campo.Value), campo.Key);
            datos.Add(new StringContent(control), "__EVENTTARGET");
            // The file goes in its own part under campoArchivo, with nombreArchivo as the file
            // name.
            datos.Add(new ByteArrayContent(archivo), campoArchivo, nombreArchivo);
            return Lee(cliente.PostAsync(pagina, datos).Result);
        }

        /// <summary>Llama un método de la página (WebMethod) como el script de la página: JSON por POST.</summary>
        public string LlamaMetodo(string pagina, string metodo, string json)
        {
            // Posts to page/method with a JSON content type and returns the raw response body.
            var respuesta = cliente.PostAsync(pagina + "/" + metodo, new StringContent(json, System.Text.Encoding.UTF8, "application/json")).Result;
            return respuesta.Content.ReadAsStringAsync().Result;
        }

        private string Lee(HttpResponseMessage respuesta)
        {
            // Reset on every response, so a null Redireccion always describes the latest request.
            Redireccion = respuesta.Headers.Location == null ? null : respuesta.Headers.Location.ToString();
            TipoContenido = respuesta.Content.Headers.ContentType == null ? null : respuesta.Content.Headers.ContentType.MediaType;
            Html = respuesta.Content.ReadAsStringAsync().Result;
            return Html;
        }

        private static string Atributo(string etiqueta, string nombre)
        {
            var m = Regex.Match(etiqueta, "\\s" + nombre + "=\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }
    }
}
