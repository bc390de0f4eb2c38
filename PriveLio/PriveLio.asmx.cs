/*
 * Exposes an ASMX SOAP web service whose methods each create a new clsMELVIFEN_Etiqueta, fill its
 * properties from the request and a fixed BasedeDatos value, call one of its Emite methods, and
 * return that method's string to the caller unchanged. Every request gets its own instance, so no
 * state is shared between calls. The properties must be assigned before the Emite call, because
 * that call is where the object does its work. Methods differ mainly in which BasedeDatos value
 * they set, which emit method they call, and whether they pass a quantity, invoice, ticket or
 * label type.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.Services;

namespace PriveLio
{
    /// <summary>
    /// Summary description for TalraNo_Etiquetado
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class TalraNo_Etiquetado : System.Web.Services.WebService
    {
        /// <summary>
        /// Builds a label from a Bulto with BasedeDatos "FH_TALRANO". The quantity is sent as the
        /// string "0" whatever Cantidad the caller passes, so the emit method gets no count from
        /// this request.
        /// </summary>
        [WebMethod]
        public string EtiquetaPorBulto(string Bulto, string Cantidad, string impre)
        {
            clsMELVIFEN_Etiqueta etiquet = new clsMELVIFEN_Etiqueta();
            String paraEnviar = String.Empty;

            etiquet.BasedeDatos = "FH_TALRANO";
            etiquet.Bulto = Bulto;
            etiquet.cantidad = "0";
            etiquet.Impresora = impre;

            string estable = etiquet.EmiteEtiquetaTalraNoBulto();
            return estable;
        }


        /// <summary>
        /// Follows the same steps as EtiquetaPorBulto and ends in the same
        /// EmiteEtiquetaTalraNoBulto call. Only the BasedeDatos value differs.
        /// </summary>
        [WebMethod]
        public string EtiquetaPorBulto_Aepto(string Bulto, string Cantidad, string impre)
        {
            clsMELVIFEN_Etiqueta etiquet = new clsMELVIFEN_Etiqueta();
            String paraEnviar = String.Empty;

            etiquet.BasedeDatos = "FH_ADUANA_AEPTO";
            etiquet.Bulto = Bulto;
            etiquet.cantidad = "0";
            etiquet.Impresora = impre;

            string estable = etiquet.EmiteEtiquetaTalraNoBulto();
            return estable;
        }

        /// <summary>
        /// Pairs BasedeDatos "FH_MELDEVEX" with its own emit method, EmiteEtiquetaMeldevexBulto,
        /// instead of the shared bulto method.
        /// </summary>
        [WebMethod]
        public string EtiquetaPorBulto_Meldevex(string Bulto, string Cantidad, string impre)
        {
            clsMELVIFEN_Etiqueta etiquet = new clsMELVIFEN_Etiqueta();
            String paraEnviar = String.Empty;

            etiquet.BasedeDatos = "FH_MELDEVEX";
            etiquet.Bulto = Bulto;
            etiquet.cantidad = "0";
            etiquet.Impresora = impre;

            string estable = etiquet.EmiteEtiquetaMeldevexBulto();
            return estable;
        }

        /// <summary>
        /// Copies TipoEt into TipoEti before the emit call. The other bulto methods never set
        /// TipoEti, so the new instance keeps whatever it starts with.
        /// </summary>
        [WebMethod]
        public string EtiquetaPorBulto_Amazon(string Bulto, string Cantidad, string impre, string TipoEt)
        {
            clsMELVIFEN_Etiqueta etiquet = new clsMELVIFEN_Etiqueta();
            String paraEnviar = String.Empty;

            etiquet.BasedeDatos = "FH_TALRANO";
            etiquet.Bulto = Bulto;
            etiquet.cantidad = "0";
            etiquet.Impresora = impre;
            etiquet.TipoEti  = TipoEt;

            string estable = etiquet.EmiteEtiquetaTalraNoBulto_Amazon();
            return estable;
        }

        /// <summary>
        /// Sets the same properties and BasedeDatos as the previous method but calls
        /// EmiteEtiquetaTalraNoBulto_Amazon_Prueba. Callers choose between the two by method name
        /// alone.
        /// </summary>
        [WebMethod]
        public string EtiquetaPorBulto_Amazon_Prueba(string Bulto, string Cantidad, string impre, string TipoEt)
        {
            clsMELVIFEN_Etiqueta etiquet = new clsMELVIFEN_Etiqueta();
            String paraEnviar = String.Empty;

            etiquet.BasedeDatos = "FH_TALRANO";
            etiquet.Bulto = Bulto;
            etiquet.cantidad = "0";
            etiquet.Impresora = impre;
            etiquet.TipoEti = TipoEt;

            string estable = etiquet.EmiteEtiquetaTalraNoBulto_Amazon_Prueba();
            return estable;
        }

        /// <summary>
        /// Unlike the bulto methods, product labels pass the caller's Cantidad through to the
        /// object and store Producto in material.
        /// </summary>
        [WebMethod]
        public string EtiquetaPorProducto(string Producto, string Bulto, string Cantidad, string impre)
        {
            clsMELVIFEN_Etiqueta etiquet = new clsMELVIFEN_Etiqueta();
            String paraEnviar = String.Empty;
            etiquet.BasedeDatos = "FH_TALRANO";
            etiquet.material = Producto;
            etiquet.cantidad = Cantidad;
            etiquet.Impresora = impre;
            etiquet.Bulto = Bulto;

            // int.Parse throws FormatException for text such as "2.5" or "", ArgumentNullException
            // for null, and OverflowException above 2147483647, so such a request fails before any
            // label is emitted. "12" parses to 12 and the call goes on.
            int TotEnt = int.Parse(Cantidad);

            // envia la etiqueta 
            string estable = etiquet.EmiteEtiquetaAlataModaProducto();
            return estable;
        }

        /// <summary>
        /// Adds TipoEt, copied into TipoEti. It shares BasedeDatos "FH_TALRANO" with
        /// EtiquetaPorProducto but calls a separate emit method.
        /// </summary>
        [WebMethod]
        public string EtiquetaPorProducto_Amazon(string Producto, string Bulto, string Cantidad, string impre, string TipoEt)
        {
            clsMELVIFEN_Etiqueta etiquet = new clsMELVIFEN_Etiqueta();
            String paraEnviar = String.Empty;
            etiquet.BasedeDatos = "FH_TALRANO";
            etiquet.material = Producto;
            etiquet.cantidad = Cantidad;
            etiquet.Impresora = impre;
            etiquet.Bulto = Bulto;
            etiquet.TipoEti = TipoEt;

            int TotEnt = int.Parse(Cantidad);

            // envia la etiqueta 
            string estable = etiquet.EmiteEtiquetaAlataModaProducto_Amazon();
            return estable;
        }

        [WebMethod]
        public string EtiquetaPorProducto_Aepto(string Producto, string Bulto, string Cantidad, string impre)
        {
            clsMELVIFEN_Etiqueta etiquet = new clsMELVIFEN_Etiqueta();
            String paraEnviar = String.Empty;
            // Points the object at "FH_ADUANA_AEPTO" and then reuses
            // EmiteEtiquetaAlataModaProducto, so one emit method serves both BasedeDatos values.
            etiquet.BasedeDatos = "FH_ADUANA_AEPTO";
            etiquet.material = Producto;
            etiquet.cantidad = Cantidad;
            etiquet.Impresora = impre;
            etiquet.Bulto = Bulto;
            int TotEnt = int.Parse(Cantidad);

            // envia la etiqueta 
            string estable = etiquet.EmiteEtiquetaAlataModaProducto();
            return estable;
        }

        [WebMethod]
        public string EtiquetaPorProducto_Meldevex(string Producto, string Bulto, string Cantidad, string impre)
        {
            clsMELVIFEN_Etiqueta etiquet = new clsMELVIFEN_Etiqueta();
            String paraEnviar = String.Empty;
            etiquet.BasedeDatos = "FH_MELDEVEX";
            etiquet.material = Producto;
            etiquet.cantidad = Cantidad;
            etiquet.Impresora = impre;
            etiquet.Bulto = Bulto;
            // The same Cantidad parse applies here, so a non-integer quantity stops the request
            // before EmiteEtiquetaMeldevexProducto runs.
            int TotEnt = int.Parse(Cantidad);

            // envia la etiqueta 
            string estable = etiquet.EmiteEtiquetaMeldevexProducto();
            return estable;
        }

        /// <summary>
        /// Needs only Bulto and the printer. The cantidad property is not set, so the object keeps
        /// its initial value for it.
        /// </summary>
        [WebMethod]
        public string EtiquetaPedimento(string Bulto, string impre)
        {
            clsMELVIFEN_Etiqueta etiquet = new clsMELVIFEN_Etiqueta();

            String paraEnviar = String.Empty;
            etiquet.BasedeDatos = "FH_TALRANO";
            etiquet.Bulto = Bulto;
            etiquet.Impresora = impre;

            return etiquet.EmiteEtiquetaPedimento();
        }

        /// <summary>
        /// Matches EtiquetaPedimento, including the emit method. Only BasedeDatos differs.
        /// </summary>
        [WebMethod]
        public string EtiquetaPedimentoMeldevex(string Bulto, string impre)
        {
            clsMELVIFEN_Etiqueta etiquet = new clsMELVIFEN_Etiqueta();

            String paraEnviar = String.Empty;
            etiquet.BasedeDatos = "FH_MELDEVEX";
            etiquet.Bulto = Bulto;
            etiquet.Impresora = impre;

            return etiquet.EmiteEtiquetaPedimento();
        }

        [WebMethod]
        public string EtiquetaPedimento_ProductoAepto(string factura, string impre, string producto, string cantidad)
        {
            clsMELVIFEN_Etiqueta etiquet = new clsMELVIFEN_Etiqueta();

            String paraEnviar = String.Empty;
            etiquet.BasedeDatos = "FH_ADUANA_AEPTO";
            // Stores the producto argument in the Bulto property rather than in material as the
            // product-label methods do, so the product code travels to
            // EmiteEtiquetaPedimento_ProductoAepto in Bulto.
            etiquet.Bulto = producto;
            etiquet.factura = factura;
            etiquet.cantidad = cantidad;
            etiquet.Impresora = impre;

            return etiquet.EmiteEtiquetaPedimento_ProductoAepto();
        }

        /// <summary>
        /// Passes bulto and factura together with the printer. No cantidad is set, unlike the
        /// product variant above.
        /// </summary>
        [WebMethod]
        public string EmiteEtiquetaPedimento_FacturaAepto(string bulto, string impre, string factura)
        {
            clsMELVIFEN_Etiqueta etiquet = new clsMELVIFEN_Etiqueta();

            String paraEnviar = String.Empty;
            etiquet.BasedeDatos = "FH_ADUANA_AEPTO";
            etiquet.Bulto = bulto;
            etiquet.factura = factura;
            etiquet.Impresora = impre;

            return etiquet.EmiteEtiquetaPedimento_FacturaAepto();
        }

        /// <summary>
        /// The only method here that sets no Impresora. Only BasedeDatos, Bulto and ticket are set
        /// before EmitePlPH runs, and its string is returned.
        /// </summary>
        [WebMethod]
        public string EmitePackingListPH(string ticket, string bulto)
        {
            clsMELVIFEN_Etiqueta etiquet = new clsMELVIFEN_Etiqueta();

            String paraEnviar = String.Empty;
            etiquet.BasedeDatos = "FH_TALRANO";
            etiquet.Bulto = bulto;
            etiquet.ticket = ticket;

            return etiquet.EmitePlPH();
        }

        /// <summary>
        /// imprime una etiqueta del material especificado
        /// </summary>
        [WebMethod]
        public string emiteEtiquetaEan(string ticket,string BD,string impre)
        {
            clsMELVIFEN_Etiqueta etiquet = new clsMELVIFEN_Etiqueta();

            String paraEnviar = String.Empty;
            // The only method whose BasedeDatos comes from the caller (BD) instead of a fixed
            // value, so any value the client sends reaches the object unchanged.
            etiquet.BasedeDatos = BD;
            // Stores the ticket argument as ID_Incidencia, not in the ticket property that
            // EmitePackingListPH fills.
            etiquet.ID_Incidencia  = ticket;
            etiquet.Impresora = impre;
          
            return etiquet.EmiteEtiquetaEan();
        }


    }
}
