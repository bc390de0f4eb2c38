using System;
using System.Data;
using System.IO;
using System.Web.UI.WebControls;
using QRCoder;

namespace WMS_m
{
    /// <summary>
    /// Métodos de la página de inicio que llaman las demás partes de la clase: operadores y manifiestos de
    /// distribución, acuses con código QR y validación de lo que se relaciona en documentos.
    /// </summary>
    public partial class MELVIFEN_InicioWMS : System.Web.UI.Page
    {
        /// <summary>
        /// Carga los operadores de distribución de la cuenta en ddlOperador.
        /// </summary>
        private void CargaOperador()
        {
            clsMELVIFEN_Cat_Persona objOperador = new clsMELVIFEN_Cat_Persona();
            objOperador.BaseDeDatos = Session["sBase"].ToString().Trim();
            objOperador.ID_Persona = 0;

            ddlOperador.DataSource = objOperador.CargaComboPersonaOperador().Tables[0];
            ddlOperador.DataTextField = "Operador";
            ddlOperador.DataValueField = "ID_Persona";
            ddlOperador.DataBind();
            ddlOperador.Items.Insert(0, new ListItem("Todos", "0"));
        }

        /// <summary>
        /// Carga los manifiestos del ticket buscado (Incidencia_Manifiesto) y del operador elegido.
        /// </summary>
        private void CargaDatos()
        {
            clsMELVIFEN_Prc_Manifiesto objManifiesto = new clsMELVIFEN_Prc_Manifiesto();
            // A missing session value becomes an empty ticket filter, not an exception.
            objManifiesto.ID_Incidencia = Session["Incidencia_Manifiesto"] == null ? "" : Session["Incidencia_Manifiesto"].ToString().Trim();
            objManifiesto.ID_PersonaOperador = int.Parse(ddlOperador.SelectedValue.Length > 0 ? ddlOperador.SelectedValue : "0");

            DataTable dtManifiestos = objManifiesto.ConsultaGridMovil().Tables[0];
            // The table is kept in session so paging can rebind it without querying again.
            Session["dtPaginacionManifiesto"] = dtManifiestos;

            // The index is reset so a shorter new result can't leave the grid on a page that no
            // longer exists.
            grdManifiestos.PageIndex = 0;
            grdManifiestos.DataSource = dtManifiestos;
            grdManifiestos.DataBind();
            lblNumeroManifiestos.Text = "(" + dtManifiestos.Rows.Count + ")";

            // This rebinds with whatever data source the grid already has. The label shows the
            // rows of the current page only.
            grdTicketSalida.DataBind();
            lblNumeroTickets.Text = "(" + grdTicketSalida.Rows.Count + ")";
        }

        /// <summary>
        /// Muestra los tickets asignados al manifiesto y lo deja en sesión para volver a mostrarlos.
        /// </summary>
        private void MuestraTicketsAsignados(int ID_Manifiesto)
        {
            clsMELVIFEN_Prc_Manifiesto objManifiesto = new clsMELVIFEN_Prc_Manifiesto();
            objManifiesto.ID_Manifiesto = ID_Manifiesto;

            DataTable dtTickets = objManifiesto.MuestraTicketsAsignados().Tables[0];
            // The manifest is kept in session so its tickets can be shown again later.
            Session["ID_Manifiesto"] = ID_Manifiesto;

            grdTicketSalida.DataSource = dtTickets;
            grdTicketSalida.DataBind();
            lblNumeroTickets.Text = "(" + dtTickets.Rows.Count + ")";
        }

        /// <summary>
        /// Valida que el ticket de salida de documentos exista y deja en sesión la base de datos
        /// (sBaseD) y la entidad (Id_Entidad) de su cuenta.
        /// </summary>
        private void validaTicketSalidaDocExiste()
        {
            DataAccess da = new DataAccess();
            DataSet dsTicket = null;
            da.DataBase = "FH_DISTRIBUCION";
            da.Sentencia = "select top 1 i.ID_Incidencia, i.ID_Entidad, ltrim(rtrim(p.Per_RazonSocial)) as BaseDatos" +
                " from fh_gestion..fh_incidencia i with (nolock)" +
                " inner join fh_gestion..fh_persona p with (nolock) on p.ID_Persona = i.ID_Entidad" +
                " where i.ID_Incidencia = '" + txtTicketSalidaDoc.Value.Trim().Replace("'", "''") + "'";
            da.GetData(ref dsTicket);

            // Throws instead of returning, so callers must catch the exception to show the
            // message.
            if (dsTicket.Tables[0].Rows.Count == 0)
            {
                throw new Exception("El ticket " + txtTicketSalidaDoc.Value.Trim() + " no existe.");
            }
            // The account's trimmed Per_RazonSocial is used as the database name (sBaseD) by later
            // code.
            Session["sBaseD"] = dsTicket.Tables[0].Rows[0]["BaseDatos"].ToString();
            Session["Id_Entidad"] = dsTicket.Tables[0].Rows[0]["ID_Entidad"].ToString();
        }

        /// <summary>
        /// Valida que el producto de documentos exista en la cuenta.
        /// </summary>
        private void validaProductoDocExiste()
        {
            DataAccess da = new DataAccess();
            DataSet dsProducto = null;
            da.DataBase = Session["sBase"].ToString().Trim();
            da.Sentencia = "select top 1 ID_Producto from MELVIFEN_Producto with (nolock) where Prd_ClaveProducto = '" + txtProductoDoc.Value.Trim().Replace("'", "''") + "'";
            da.GetData(ref dsProducto);

            if (dsProducto.Tables[0].Rows.Count == 0)
            {
                throw new Exception("El producto " + txtProductoDoc.Value.Trim() + " no existe en la cuenta " + Session["sBase"].ToString().Trim() + ".");
            }
        }

        /// <summary>
        /// Genera la imagen del código QR del acuse del ticket y deja su ruta en RutaQR.
        /// </summary>
        private void generaAcuse5(string ID_Incidencia)
        {
            string sCarpeta = Path.Combine(Server.MapPath("~/Documentos"), Session["sBaseD"].ToString().Trim(), "Acuses");
            // CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(sCarpeta);

            // The QR payload is "Ticket " plus the trimmed id. Level Q can still be read with
            // about a quarter of the symbol damaged.
            QRCodeData qr = new QRCodeGenerator().CreateQrCode("Ticket " + ID_Incidencia.Trim(), QRCodeGenerator.ECCLevel.Q);
            RutaQR = Path.Combine(sCarpeta, "Acuse" + ID_Incidencia.Trim() + ".png");
            // GetGraphic(5) draws each module as 5x5 pixels. An existing acuse for the same ticket
            // is overwritten.
            File.WriteAllBytes(RutaQR, new PngByteQRCode(qr).GetGraphic(5));
        }

        /// <summary>
        /// Genera el acuse con código QR de cada ticket de la lista (separados por comas).
        /// </summary>
        private void generaAcuseMELVIFEN(string Tickets)
        {
            // RemoveEmptyEntries drops empty pieces, so "12,13," yields two tickets. The entries
            // are not trimmed here; generaAcuse5 trims them.
            foreach (string sTicket in Tickets.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                generaAcuse5(sTicket);
            }
        }
    }
}
