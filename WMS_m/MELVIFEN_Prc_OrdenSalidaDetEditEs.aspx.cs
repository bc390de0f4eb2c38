/*
 * Edits the detail lines of the outbound order whose id is held in Session["ID_Incidencia"],
 * reloading that order's header fields and its line grid on every request, postbacks included. The
 * user searches products into a combo, picks one and a quantity, and saving sends them with the
 * session's database, user and role to GuardaOrdenSalidaDetalle. The returned error code picks a
 * Spanish or English message by Session["culture"], and a successful save resets the quantity and
 * reloads the grid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Wms_Classes;

namespace WMS_m
{
    public partial class MELVIFEN_Prc_OrdenSalidaDetEditEs : System.Web.UI.Page {

        protected void Page_Load(object sender, EventArgs e) {

            // Without an order id in session the line page has nothing to show, so the user is
            // sent to the header edit page.
            if (Session["ID_Incidencia"] == null || Session["ID_Incidencia"].ToString().Trim() == "") {
                Response.Redirect("MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx");
            }

            // There is no IsPostBack check, so the header and grid are refreshed before any click
            // handler runs, including after a save.
            if (Session["ID_Incidencia"] != null && Session["ID_Incidencia"].ToString().Trim() != ""){
                
                cargaOrdenSalida();
            }

        }

        private void cargaOrdenSalida() {
            int id;
            clsMELVIFEN_Prc_OrdenSalida_Mobil incidencia = new clsMELVIFEN_Prc_OrdenSalida_Mobil();
            incidencia.BasedeDatos = Session["sBase"].ToString();
            incidencia.ID_Incidencia = Session["ID_Incidencia"].ToString();

            // The order id is also used as the search text so that the header query targets this
            // order.
            incidencia.busquedaBus = incidencia.ID_Incidencia;
            incidencia.EstatusBus = "NULL";
            incidencia.ID_PersonaUsuario = (int.TryParse(Session["ID_Persona"].ToString(), out id) ? id : id);
            incidencia.ConsultaOrdenesSalidaCab();
            // asignaValores runs after the query and before Osa_Referencia is read below, so this
            // order of calls has to be kept.
            incidencia.asignaValores();

            //carga en los label el valor de la orden del DB
            txtID_Incidencia.Value = incidencia.ID_Incidencia.Trim();
            txtOsa_Referencia.Value = incidencia.Osa_Referencia.Trim();

            //muestra la lista de lineas de detalle
            cargaGridOrdenSalidaDetalle();

        }

        private void cargaGridOrdenSalidaDetalle(){
            clsMELVIFEN_Prc_OrdenSalida_Mobil incidencia = new clsMELVIFEN_Prc_OrdenSalida_Mobil();
            incidencia.BasedeDatos = Session["sBase"].ToString();
            incidencia.ID_Incidencia = Session["ID_Incidencia"].ToString();
            //asigna valor vacio para que traiga los artifacts de todo los productos
            incidencia.Osa_ProductoDet = "";

            DataSet dt1 = incidencia.ObtienePartidasDetalle();
            if (dt1 != null)
            {
                if (dt1.Tables.Count > 0)
                {
                    // When the last table has no rows, one blank row is added so the grid still
                    // draws a line instead of rendering nothing.
                    if (dt1.Tables[dt1.Tables.Count - 1].Rows.Count == 0)
                    {
                        DataRow drow = dt1.Tables[dt1.Tables.Count - 1].NewRow();
                        dt1.Tables[dt1.Tables.Count - 1].Rows.Add(drow);
                    }
                }
            }

            this.grdOrdenSalidaDetalle.DataSource = dt1;
            // Bind the data to the List.
            this.grdOrdenSalidaDetalle.DataBind();
        }

        protected void imgBuscaProducto_Click(Object sender, ImageClickEventArgs e){
            cls_MELVIFEN_Combos.Producto_CargaCombo(ddl_ID_Producto, txtBuscaProducto.Value.Trim());
            // The quantity is set to 1 only when the search left more than one entry in the combo.
            if(ddl_ID_Producto.Items.Count >1)
                txtOsd_Cantidad.Value = Convert.ToString(1);
        }

        protected void imgOrdenSalida_Click(object sender, ImageClickEventArgs e){
            Response.Redirect("MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx");
        }

        protected void imgGuardar_Click(object sender, ImageClickEventArgs e) {
            guardaDetalle();
        }

        private void guardaDetalle() {

            ClsUtilities notNumeric = new ClsUtilities();
            clsMELVIFEN_Prc_OrdenSalida_Mobil insertar = new clsMELVIFEN_Prc_OrdenSalida_Mobil();
            decimal result;
            // The quantity is normalized to the parsed decimal, and TryParse yields 0 on failure,
            // so "abc" becomes "0".
            txtOsd_Cantidad.Value = (Decimal.TryParse(txtOsd_Cantidad.Value, out result) ? Convert.ToString(result) : Convert.ToString(result));
            // Only negative amounts are rejected here, so zero passes on to the save.
            if (notNumeric.IsNumeric(txtOsd_Cantidad.Value))
            {
                if (decimal.Parse(txtOsd_Cantidad.Value) < 0)
                {
                    if (Session["culture"].ToString() == "es-MX") {
                        clsMELVIFEN_Utils.muestraError(this, "La cantidad solicitada no puede ser negativa");
                    } else {
                        clsMELVIFEN_Utils.muestraError(this, "The amount requested can not be negative");
                    }
                    return;
                }

            }
        
            // A product must be selected before anything is sent, and the empty-value case shows
            // an error instead of saving.
            if (ddl_ID_Producto.SelectedValue.ToString().Trim() == "") {
                if(Session["culture"].ToString() == "es-MX"){
                    clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar un producto");
                } else {
                    clsMELVIFEN_Utils.muestraError(this, "You need to select a product");
                }
            } else {
                insertar.BasedeDatos = Session["sBase"].ToString().Trim();
                // Session keys are case-insensitive, so these lowercase keys read the same values
                // as ID_Incidencia and ID_Persona.
                insertar.ID_Incidencia = Session["id_incidencia"].ToString();
                // int.Parse throws if the selected value or the session values are not integers.
                insertar.ID_Producto = int.Parse(ddl_ID_Producto.SelectedValue.ToString());
                insertar.Osd_Cantidad = decimal.Parse(txtOsd_Cantidad.Value);
                insertar.ID_PersonaUsuario = int.Parse(Session["id_persona"].ToString());
                insertar.ID_Roll = int.Parse(Session["sRol"].ToString().Trim());

                DataSet ds = insertar.GuardaOrdenSalidaDetalle();

                // The save result is read from the error column of the first row of the first
                // table: "0" means success, "20" gets its own message, and any other code shows
                // the generic failure.
                if (ds.Tables[0].Rows[0]["error"].ToString() == "0"){
                    if(Session["culture"].ToString() == "es-MX"){
                        clsMELVIFEN_Utils.muestraExito(this, "Datos Guardados");
                    } else {
                        clsMELVIFEN_Utils.muestraExito(this, "Data Saved");
                    }
                    //limpia la cantidad a solicitar 
                    txtOsd_Cantidad.Value = Convert.ToString(0);

                    //actualiza la lista de ordenes de salida en el grid
                    cargaGridOrdenSalidaDetalle();
                } else {
                    if (ds.Tables[0].Rows[0]["error"].ToString() == "20"){
                        if(Session["culture"].ToString() == "es-MX"){
                            clsMELVIFEN_Utils.muestraError(this, "No se puede desapartar ya se escaneo");
                        } else {
                            clsMELVIFEN_Utils.muestraError(this, "can not remove the hold, if it was scanned");
                        }
                    } else {
                        if(Session["culture"].ToString() == "es-MX"){
                            clsMELVIFEN_Utils.muestraError(this, "No se Guardaron los Datos");
                        } else {
                            clsMELVIFEN_Utils.muestraError(this, "Data not saved");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The session order is cleared before redirecting, so this page would also send the user
        /// to the header page if it were reached without choosing another order.
        /// </summary>
        protected void imgOrdenSalida_Nueva_Click(object sender, ImageClickEventArgs e){
            Session["ID_Incidencia"] = "";
            Response.Redirect("MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx");
        }

        /// <summary>
        /// Choosing a different product resets the quantity to 1.
        /// </summary>
        protected void ddl_ID_Producto_SelectedIndexChanged(object sender, EventArgs e) {
            txtOsd_Cantidad.Value = Convert.ToString(1);
        }
    }
}
