// Sustituto del servicio web de PRIRORIX que recibe las órdenes de salida de WMS (transacción Wst_44), que no se
// tiene aquí. Revisa el mensaje, lo guarda con su respuesta en la carpeta CarpetaRecibidos (un archivo por mensaje)
// y responde con un Wst_03: ID_Estatus 340 y la referencia que le da PRIRORIX a la orden, o 341 y el motivo.
using System;
using System.Configuration;
using System.IO;
using System.Web.Hosting;
using System.Web.Services;
using System.Xml;

namespace PRIRORIX
{
    [WebService(Namespace = "http://tempuri.org/")]
    public class Wst_44 : WebService
    {
        private static readonly object Candado = new object();

        [WebMethod]
        public string MELVIFEN_Wst_44(string strXML)
        {
            DateTime lRecepcion = DateTime.Now;
            string lsUUID = "", lsTicket = "", lsReferencia = "", lsMensaje;
            int liEstatus = 341;

            try
            {
                XmlDocument loMensaje = new XmlDocument();
                loMensaje.LoadXml(strXML ?? "");
                lsUUID = Valor(loMensaje, "UUID");
                lsTicket = Valor(loMensaje, "ID_Incidencia");
                if (loMensaje.DocumentElement.Name != "MELVIFEN_Wst_44")
                {
                    lsMensaje = "El mensaje no es una transacción Wst_44.";
                }
                else if (lsTicket.Length == 0)
                {
                    lsMensaje = "El mensaje no trae el ticket (ID_Incidencia).";
                }
                else if (loMensaje.GetElementsByTagName("Wst_44_Detail").Count == 0)
                {
                    lsMensaje = "La orden " + lsTicket + " no trae partidas.";
                }
                else
                {
                    liEstatus = 340;
                    lsMensaje = "Orden " + lsTicket + " recibida.";
                }
            }
            catch (XmlException ex)
            {
                lsMensaje = "El mensaje no es XML válido: " + ex.Message;
            }

            lock (Candado)
            {
                string lsCarpeta = Path.GetFullPath(Path.Combine(HostingEnvironment.ApplicationPhysicalPath,
                    ConfigurationManager.AppSettings["CarpetaRecibidos"]));
                Directory.CreateDirectory(lsCarpeta);
                int liFolio = Directory.GetFiles(lsCarpeta, "*.xml").Length + 1;
                if (liEstatus == 340)
                {
                    lsReferencia = "PRX-" + liFolio.ToString("000000");
                }

                string lsRespuesta = Respuesta(lsUUID, liEstatus, lRecepcion, lsReferencia, lsMensaje);
                string lsNombre = liFolio.ToString("000000") + "_" + (lsTicket.Length > 0 ? lsTicket : "sin_ticket") + ".xml";
                File.WriteAllText(Path.Combine(lsCarpeta, lsNombre),
                    "<!-- recibido " + lRecepcion.ToString("yyyy-MM-dd HH:mm:ss") + " -->\n" + strXML + "\n<!-- respuesta -->\n" + lsRespuesta + "\n");
                return lsRespuesta;
            }
        }

        private static string Respuesta(string UUID, int ID_Estatus, DateTime Recepcion, string Referencia, string Mensaje)
        {
            XmlDocument loRespuesta = new XmlDocument();
            XmlElement loRaiz = loRespuesta.CreateElement("MELVIFEN_Wst_03");
            XmlElement loHeader = loRespuesta.CreateElement("MELVIFEN_Wst_03_Header");
            XmlElement loDetail = loRespuesta.CreateElement("Wst_03_Detail");
            loRespuesta.AppendChild(loRaiz);
            loRaiz.AppendChild(loHeader);
            loRaiz.AppendChild(loDetail);
            Agrega(loHeader, "UUID", UUID);
            Agrega(loHeader, "ID_Estatus", ID_Estatus.ToString());
            Agrega(loHeader, "MELVIFEN_Wst_Transaction", "Wst_44");
            Agrega(loHeader, "RecepcionFecha", Recepcion.ToString("s"));
            Agrega(loHeader, "RespuestaFecha", DateTime.Now.ToString("s"));
            Agrega(loDetail, "Referencia", Referencia);
            Agrega(loDetail, "Mensaje", Mensaje);
            return loRespuesta.OuterXml;
        }

        private static void Agrega(XmlElement Padre, string Nombre, string Texto)
        {
            XmlElement loNodo = Padre.OwnerDocument.CreateElement(Nombre);
            loNodo.InnerText = Texto;
            Padre.AppendChild(loNodo);
        }

        private static string Valor(XmlDocument Documento, string Etiqueta)
        {
            XmlNodeList loNodos = Documento.GetElementsByTagName(Etiqueta);
            return loNodos.Count > 0 ? loNodos[0].InnerText.Trim() : "";
        }
    }
}
