/*
 * Lists outbound order headers in a grid for the session's database and user, filtered by the
 * search box text, and loads them on the first request and again on each search click. The new and
 * edit buttons put an order id into Session["ID_Incidencia"] (empty for a new order, the hidden
 * field's value for an edit) and then redirect to the header edit page, which reads it from there.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace WMS_m
{
    public partial class MELVIFEN_Prc_OrdenSalidaCabEs : System.Web.UI.Page {
        protected void Page_Load(object sender, EventArgs e) {
            if (!IsPostBack)
            {
                cargaGridOrdenSalida();
            }
        }

        private void cargaGridOrdenSalida()
        {
            int id;
            clsMELVIFEN_Prc_OrdenSalida_Mobil ordenSALIDA = new clsMELVIFEN_Prc_OrdenSalida_Mobil();
            ordenSALIDA.BaseDeDatos = Session["sBase"].ToString();
            // TryParse sets id to 0 when the session value is not a number, so the user id passed
            // is the parsed value or 0.
            ordenSALIDA.ID_PersonaUsuario = (int.TryParse(Session["ID_Persona"].ToString(), out id) ? id : id);
            ordenSALIDA.busquedaBus = txtBuscaOrdenSalida.Value.Trim();
            DataSet ds = ordenSALIDA.ConsultaOrdenesSalidaCab();
            grdOrdenSalida.DataSource = ds;
            grdOrdenSalida.DataBind();
        }

        protected void imgBuscaOrdenSalida_Click(Object sender, ImageClickEventArgs e)
        {
            cargaGridOrdenSalida();
        }

        protected void imgOrdenSalida_Nueva_Click(object sender, ImageClickEventArgs e)
        {
            Session["ID_Incidencia"] = "";
            Response.Redirect("MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx");
        }

        protected void imgOrdenSalida_Edita_Click(object sender, ImageClickEventArgs e)
        {
            Session["ID_Incidencia"] = txtID_Incidencia.Value.Trim();
            Response.Redirect("MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx");
        }
    }
}
