using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;

/// <summary>
///     Interfaz con el servicio web de un cliente: le envia el XML de una transaccion (Wst_02R, Wst_43R,
///     Wst_44) y lee su respuesta Wst_03 (estatus, referencia y mensaje).
///     La direccion del servicio de cada base de datos esta en el web.config: appSettings "WS_Interfaz_" + BaseDeDatos.
/// </summary>
public class clsMELVIFEN_WS_Interfaz
{
    #region Enumeraciones

    public enum Metodos
    {
        MELVIFEN_Wst_02R,
        MELVIFEN_Wst_43R,
        MELVIFEN_Wst_44
    }

    #endregion

    #region Propiedades

    public string BaseDeDatos { get; set; }

    public string stringXML { get; set; }

    public Metodos MetodoWebService { get; set; }

    /// <summary>
    ///     Estatus de la respuesta: 340 = procesado.
    /// </summary>
    public int ID_Estatus { get; set; }

    public string ErrorInterFaz { get; set; }

    public string Respuesta { get; set; }

    public string Referencia { get; set; }

    #endregion

    #region Constructores

    public clsMELVIFEN_WS_Interfaz()
    {
        ErrorInterFaz = "";
        Respuesta = "";
        Referencia = "";
    }

    #endregion

    #region Metodos

    /// <summary>
    ///     Envia stringXML al metodo MetodoWebService del servicio del cliente y guarda lo que responde en Respuesta.
    /// </summary>
    public bool Envia()
    {
        // The key is built from the database name, e.g. BaseDeDatos "FH_ADS" reads
        // "WS_Interfaz_FH_ADS".
        string lsUrl = ConfigurationManager.AppSettings["WS_Interfaz_" + BaseDeDatos];
        string lsMetodo = MetodoWebService.ToString();

        // Clearing these first keeps a failed call from leaving an earlier response or error
        // behind.
        ErrorInterFaz = "";
        Respuesta = "";

        if (string.IsNullOrEmpty(lsUrl))
        {
            ErrorInterFaz = "No está configurada la dirección del servicio web de " + BaseDeDatos + ".";
            return false;
        }

        // The element name is the enum member's name, e.g. MELVIFEN_Wst_44. stringXML is
        // HTML-encoded so it travels as text inside strXML, not as child elements.
        string lsSobre = "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
            + "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
            + "<" + lsMetodo + " xmlns=\"http://tempuri.org/\"><strXML>" + HttpUtility.HtmlEncode(stringXML) + "</strXML></" + lsMetodo + ">"
            + "</soap:Body></soap:Envelope>";

        try
        {
            HttpWebRequest loPeticion = (HttpWebRequest)WebRequest.Create(lsUrl);
            byte[] laDatos = Encoding.UTF8.GetBytes(lsSobre);

            loPeticion.Method = "POST";
            loPeticion.ContentType = "text/xml; charset=utf-8";
            loPeticion.Headers.Add("SOAPAction", "\"http://tempuri.org/" + lsMetodo + "\"");
            // This is the length in UTF-8 bytes, not characters, because accented letters take two
            // bytes.
            loPeticion.ContentLength = laDatos.Length;
            using (Stream loCuerpo = loPeticion.GetRequestStream())
            {
                loCuerpo.Write(laDatos, 0, laDatos.Length);
            }

            using (WebResponse loRespuesta = loPeticion.GetResponse())
            using (StreamReader loLector = new StreamReader(loRespuesta.GetResponseStream()))
            {
                XmlDocument loSobre = new XmlDocument();
                loSobre.LoadXml(loLector.ReadToEnd());
                // The result element is the method name plus "Result", e.g.
                // MELVIFEN_Wst_02RResult. If it is absent, Respuesta stays "" and ProcesaRespuesta
                // then fails to load it.
                XmlNodeList loResultado = loSobre.GetElementsByTagName(lsMetodo + "Result");
                Respuesta = loResultado.Count > 0 ? loResultado[0].InnerText : "";
            }
        }
        catch (Exception ex)
        {
            // Network errors, HTTP error statuses and unreadable envelopes all end here. Nothing
            // is thrown to the caller.
            ErrorInterFaz = ex.Message;
            return false;
        }

        return true;
    }

    /// <summary>
    ///     Lee de la respuesta Wst_03 el estatus (ID_Estatus), la referencia y, si no se proceso, el mensaje de error.
    /// </summary>
    public bool ProcesaRespuesta()
    {
        try
        {
            XmlDocument loRespuesta = new XmlDocument();
            loRespuesta.LoadXml(Respuesta);

            // A missing ID_Estatus gives "", and int.Parse throws, which is reported as an invalid
            // response.
            ID_Estatus = int.Parse(Valor(loRespuesta, "ID_Estatus"));
            Referencia = Valor(loRespuesta, "Referencia");
            if (ID_Estatus != (int)enumMELVIFEN_Wst31_Estatus.Exitoso)
            {
                ErrorInterFaz = Valor(loRespuesta, "Mensaje");
            }
        }
        catch (Exception ex)
        {
            ErrorInterFaz = "La respuesta del servicio web no es válida: " + ex.Message;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Takes the first element with that tag anywhere in the document, trimmed, or "" when there is
    /// none.
    /// </summary>
    private static string Valor(XmlDocument Documento, string Etiqueta)
    {
        XmlNodeList loNodos = Documento.GetElementsByTagName(Etiqueta);
        return loNodos.Count > 0 ? loNodos[0].InnerText.Trim() : "";
    }

    #endregion
}
