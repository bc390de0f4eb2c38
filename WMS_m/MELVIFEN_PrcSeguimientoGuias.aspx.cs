/*
 * Looks up one record by an incident ID and shows its header fields in text boxes and the returned
 * rows in a grid. On the first request it reuses an ID kept in session, and the search button runs
 * the same lookup again. An ID typed without a hyphen gets the session's entity code and a hyphen
 * put in front of it. A found ID is written back to session. The image button sends the user to
 * another page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace WMS_m
{
    public class MELVIFEN_PrcSeguimientoGuias : System.Web.UI.Page
    {
        protected ImageButton imgOrdenDeSalida;
        protected HtmlInputText txtID_Incidencia;
        protected ImageButton btnBuscar;
        protected Label lbl1;
        protected TextBox txtIdentificador;
        protected TextBox txtProcedimiento;
        protected TextBox txtServicioDistribucion;
        protected TextBox txtFechaEntrega;
        protected TextBox txtEntidad;
        protected TextBox txtContacto;
        protected TextBox txtDireccion;
        protected DataGrid grdSeguimiento;

        /// <summary>
        /// The lookup runs by itself only on the first request and only when the session holds a
        /// non-blank ID. On postbacks the fields are left for the button handler to fill.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                if (Session["ID_Incidencia"] != null)
                {
                    if (Session["ID_Incidencia"].ToString().Trim().Length > 0)
                    {
                        txtID_Incidencia.Value = Session["ID_Incidencia"].ToString();
                        BuscaInformacionTicket();
                    }
                }
            }

        }

        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            BuscaInformacionTicket();
        }

        /// <summary>
        /// Builds the full ID, queries the database named in session, then either fills or clears
        /// every field. For example, entity "A1" and typed "205" become "A1-205", while a typed
        /// "A1-205" is used as it stands, without trimming.
        /// </summary>
        private void BuscaInformacionTicket()
        {
            DataSet Setds = new DataSet();
            string vIncidencia="";
            clsMELVIFEN_Prc_Seguimiento Consulta = new clsMELVIFEN_Prc_Seguimiento();
            // Session["sBase"] and, for IDs without a hyphen, Session["sEntidad"] must be set, or
            // ToString throws.
            Consulta.BasedeDatos = Session["sBase"].ToString();
            if (txtID_Incidencia.Value.Trim().IndexOf("-") > -1)
            {
                vIncidencia = txtID_Incidencia.Value;
            }
            else
            {
                vIncidencia = Session["sEntidad"].ToString() + "-" + txtID_Incidencia.Value.Trim();
                txtID_Incidencia.Value = vIncidencia;
            }
            Consulta.Id_incidencia = vIncidencia;
            Setds = Consulta.ConsultaTicket();
            // The header fields come from the first row of the first table only, but the grid
            // binds the whole DataSet.
            if (Setds.Tables[0].Rows.Count > 0)
            {
                txtIdentificador.Text = Setds.Tables[0].Rows[0]["inc_identificador"].ToString().Trim();
                txtContacto.Text = Setds.Tables[0].Rows[0]["osa_contactoEntrega"].ToString().Trim();
                txtFechaEntrega.Text = Setds.Tables[0].Rows[0]["osa_fechacompromisoinicio"].ToString().Trim();
                txtEntidad.Text = Setds.Tables[0].Rows[0]["Ene_RazonSocial"].ToString().Trim();
                txtProcedimiento.Text = Setds.Tables[0].Rows[0]["Pro_Nombre"].ToString().Trim();
                txtServicioDistribucion.Text = Setds.Tables[0].Rows[0]["ServicioD"].ToString().Trim();
                txtDireccion.Text = Setds.Tables[0].Rows[0]["Direccion"].ToString().Trim();
                grdSeguimiento.DataSource = Setds;
                grdSeguimiento.DataBind();
                // Keeping the ID in session lets a later first load of this page show the same
                // record again.
                Session["ID_Incidencia"] = txtID_Incidencia.Value.Trim();
            }
            else
            {
                // When no rows come back, every field and the grid are emptied so data from an
                // earlier search does not stay on screen, and a message is shown.
                txtIdentificador.Text = "";
                txtContacto.Text = "";
                txtFechaEntrega.Text = "";
                txtEntidad.Text = "";
                txtServicioDistribucion.Text = "";
                txtProcedimiento.Text = "";
                txtDireccion.Text = "";
                grdSeguimiento.DataSource = null;
                grdSeguimiento.DataBind();
                clsMELVIFEN_Utils.muestraError(this, "No se encontro informacion del ticket proporcionado");
            }
        }

        protected void imgOrdenDeSalida_Click(object sender, ImageClickEventArgs e)
        {
            Response.Redirect("MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx");
        }

    }
}
