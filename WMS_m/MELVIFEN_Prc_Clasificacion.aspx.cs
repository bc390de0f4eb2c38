/*
 * Web Forms code-behind that shows and saves the classification record of one product, with its
 * kit sub-products and its Profepa and discrepancy links. State between requests lives in Session:
 * the searched product key in ID_Producto, the invoice and control number, the pending product
 * table and the database name in sBase. A first request fills the dropdowns and then lets
 * MuestraClasificacion copy the stored row into the controls, so the lists must be loaded before
 * it runs. Saving calls the SIR service first and writes to WMS only when SIR answers "0", then
 * updates the link tables and drops the product from the pending table.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using MELVIFEN.wmsClases;
using System.Collections.Generic;
using System.Web.Services;


namespace WMS_m
{
    /// <summary>
    /// Page whose protected control fields ASP.NET fills from the markup by matching control IDs.
    /// Each request gets a new instance, so only Session and view state carry data from one
    /// postback to the next.
    /// </summary>
    public class MELVIFEN_Prc_Clasificacion : System.Web.UI.Page
    {
        #region --[Clases]--

        /// <summary>
        /// Row shape returned by the Producto_Disponible_WS page method. Each instance is filled
        /// from a DataRow through asignaValores, inherited from clsMELVIFEN_ClaseBase, and is then
        /// serialized for the script caller.
        /// </summary>
        public class Producto : clsMELVIFEN_ClaseBase
        {
            private int cID_Producto;
            private string cPrd_ClaveProducto;
            private string cPrd_Descripcion;
            private string cPrd_UPC;
            private string cPrd_SKU;
            private string cPrd_EAN;

            public int ID_Producto
            {
                get { return cID_Producto; }
                set { cID_Producto = value; }
            }

            public string Prd_ClaveProducto
            {
                get { return cPrd_ClaveProducto; }
                set { cPrd_ClaveProducto = value; }
            }

            public string Prd_Descripcion
            {
                get { return cPrd_Descripcion; }
                set { cPrd_Descripcion = value; }
            }

            public string Prd_UPC
            {
                get { return cPrd_UPC; }
                set { cPrd_UPC = value; }
            }

            public string Prd_SKU
            {
                get { return cPrd_SKU; }
                set { cPrd_SKU = value; }
            }

            public string Prd_EAN
            {
                get { return cPrd_EAN; }
                set { cPrd_EAN = value; }
            }
        }

        /// <summary>
        /// Row shape that keeps the available quantity and the estimated time as strings rather
        /// than numbers, plus the kit and kit-family ids, on the same base class as Producto.
        /// </summary>
        public class Producto_Disponible : clsMELVIFEN_ClaseBase
        {
            private int cID_Producto;
            private string cPrd_ClaveProducto;
            private string cPrd_Descripcion;
            private string cConcatenacion;
            private string cOed_CantidadDisponible;
            private string cTiempoEstimado;
            private int cID_ProductoKit;
            private int cID_ProductoKitFamilia;

            public int ID_Producto
            {
                get { return cID_Producto; }
                set { cID_Producto = value; }
            }

            public string Prd_ClaveProducto
            {
                get { return cPrd_ClaveProducto; }
                set { cPrd_ClaveProducto = value; }
            }

            public string Prd_Descripcion
            {
                get { return cPrd_Descripcion; }
                set { cPrd_Descripcion = value; }
            }

            public string Concatenacion
            {
                get { return cConcatenacion; }
                set { cConcatenacion = value; }
            }

            public string Oed_CantidadDisponible
            {
                get { return cOed_CantidadDisponible; }
                set { cOed_CantidadDisponible = value; }
            }

            public string TiempoEstimado
            {
                get { return cTiempoEstimado; }
                set { cTiempoEstimado = value; }
            }

            public int ID_ProductoKit
            {
                get { return cID_ProductoKit; }
                set { cID_ProductoKit = value; }
            }

            public int ID_ProductoKitFamilia
            {
                get { return cID_ProductoKitFamilia; }
                set { cID_ProductoKitFamilia = value; }
            }
        }

        #endregion --[Clases]--

        #region --[Variables]

        /// <summary>
        /// Holds the classification lookup result. Because the page object is rebuilt on each
        /// request, this is only populated during a request that calls MuestraClasificacion and is
        /// an empty DataSet otherwise.
        /// </summary>
        DataSet dsClasificacion = new DataSet();
        #endregion

        #region --[Load_Form]--
        /// <summary>
        /// On the first request, and also after the redirect in grdProductos_RowCommand, this loads
        /// the lists, the current product, the invoice labels and the pending grid. Postbacks skip
        /// all of that and rely on view state; they only reapply the header marks at the end.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                cargaCombos();
                // A missing ID_Producto is seeded as "0", and "0" means no product is chosen, so
                // MuestraClasificacion runs only for a real key. The seeded value also keeps later
                // ToString calls on this key from failing on null.
                if (Session["ID_Producto"] != null)
                {
                    if (Session["ID_Producto"].ToString() != "0")
                    {
                        //buscar producto
                        MuestraClasificacion();
                        HabilitaClasificacionRoll();
                    }
                }
                else
                {
                    Session.Add("ID_Producto", "0");
                }

                //cargamos controles con datos en caso de que traigan entradas y partidas
                
                if (Session["sFactura"] != null)
                {
                    // The labels only display these Session values. The save handler rereads the
                    // same Session keys and does not read these labels.
                    lblFactura.Text = Session["sFactura"].ToString();
                }

                if (Session["sNumeroControl"] != null)
                {
                    lblCotnrol.Text = Session["sNumeroControl"].ToString();
                }

                // The pending product table lives in Session as a DataTable and shrinks as
                // products are saved in btnGuardaclasificacion_Click. While it is null the grid
                // stays unbound.
                if (Session["dsProductosClasificar"] != null)
                {
                    grdProductos.DataSource = (DataTable)Session["dsProductosClasificar"];
                    grdProductos.DataBind();
                }

                if (Session["sNavegacion"] != null)
                {
                    // sNavegacion is written into the element as raw HTML, not as encoded text.
                    lblNavegacion.InnerHtml = Session["sNavegacion"].ToString();
                }

                InicializaGridBusqueda();
            }
            // These calls run on every request, postbacks included, so the header marks are
            // reapplied even when an event handler does not rebind these grids. The second
            // argument picks the column layout in tableSelection.
            tableSelection(grdNormasProducto, 2);
            tableSelection(grdSubProductoClasificacion, 3);
            tableSelection(grdProfepa, 4);
        }
        #endregion

        private void HabilitaClasificacionRoll()
        {
        }

        /// <summary>
        /// Binds a single blank row to grdDetalleMasivo so the grid renders its columns before any
        /// search result exists. The SKU and EAN cells of that row are left as DBNull rather than
        /// empty strings.
        /// </summary>
        private void InicializaGridBusqueda()
        {

            DataTable dt = new DataTable("Vacio");

            dt.Columns.Add("ID_Producto");
            dt.Columns.Add("prd_ClaveProducto");
            dt.Columns.Add("prd_Descripcion");
            dt.Columns.Add("prd_UPC");
            dt.Columns.Add("prd_SKU");
            dt.Columns.Add("prd_EAN");

            DataRow drFila = dt.NewRow();

            drFila["ID_Producto"] = "";
            drFila["prd_ClaveProducto"] = "";
            drFila["prd_UPC"] = "";
            drFila["prd_Descripcion"] = "";

            dt.Rows.Add(drFila);

            grdDetalleMasivo.DataSource = dt.DefaultView;
            grdDetalleMasivo.DataBind();
        }
        #region --[Carga_Busqueda]--
        /// <summary>
        /// Carga los productos seleccionados
        /// </summary>
        private void MuestraClasificacion()
        {
            // Loads the classification for the Session product key and invoice and spreads it over
            // the form in this order: the norms, then the first classification row into each
            // field, then the Profepa and discrepancy grids keyed by that row's id, and last the
            // kit sub-products keyed by the product key that the row filled in.
            clsMELVIFEN_Prc_ProductoClasificacion r = new clsMELVIFEN_Prc_ProductoClasificacion();
            // The key is whatever ID_Producto holds, either a product key chosen in grdProductos
            // or the raw text typed into txtUPC, trimmed here. A null invoice is sent as an empty
            // string.
            r.prd_ClaveProducto = Session["ID_Producto"].ToString().Trim();
            r.cla_Factura = Session["sFactura"] != null ? Session["sFactura"].ToString() : "";

            // Only the first table and its first row are read below; any further rows are ignored.
            dsClasificacion = r.BuscaProductosClasificacion(8);
            // Norms are bound before the classification row is checked, so they show even when no
            // classification row exists.
            grdNormasProducto.DataSource = r.BuscarNormasProducto();
            grdNormasProducto.DataBind();

            if (grdNormasProducto.Rows.Count > 0)
            {
                tableSelection(grdNormasProducto, 2);
            }

            // Three outcomes follow. A row found fills the whole form. A table without rows blanks
            // the fields. No table at all reloads only the link grids.
            if (dsClasificacion.Tables.Count > 0)
            {
                if (dsClasificacion.Tables[0].Rows.Count > 0)
                {
                    if (dsClasificacion.Tables[0].Rows[0]["cla_ClasificacionSugerida"] != DBNull.Value)
                        txtClasificacionSugerida.Value = dsClasificacion.Tables[0].Rows[0]["cla_ClasificacionSugerida"].ToString().Trim();
                    else
                        txtClasificacionSugerida.Value = "";

                    if (dsClasificacion.Tables[0].Rows[0]["cla_FraccionArancelaria"] != DBNull.Value)
                        txtPreclasificacion.Value = dsClasificacion.Tables[0].Rows[0]["cla_FraccionArancelaria"].ToString().Trim();
                    else
                        txtPreclasificacion.Value = "";

                    // Flags are read from the text form of the column. Only the exact text "False"
                    // unchecks the box, so "True" and any other non-null text, such as "0", both
                    // check it.
                    if (dsClasificacion.Tables[0].Rows[0]["cla_Clasificado"] != DBNull.Value)
                        chkProductoClasificado.Checked = (dsClasificacion.Tables[0].Rows[0]["cla_Clasificado"].ToString() == "False" ? false : true);
                    else
                        chkProductoClasificado.Checked = false;

                    // The confirmation date and user are written only for a classified product;
                    // otherwise this code does not touch these two controls.
                    if (chkProductoClasificado.Checked)
                    {
                        if (dsClasificacion.Tables[0].Rows[0]["cla_FechaClasificacion"] != DBNull.Value)
                        {
                            // The date is shown as the input's placeholder, not as its value, so
                            // it is never posted back. The cast requires the column to hold a
                            // DateTime and throws otherwise.
                            if (dsClasificacion.Tables[0].Rows[0]["cla_FechaClasificacion"].ToString().Length > 0)
                                txtClasificacionConfirmada.Attributes.Add("placeholder", ((DateTime)dsClasificacion.Tables[0].Rows[0]["cla_FechaClasificacion"]).ToString());
                            else
                                txtClasificacionConfirmada.Attributes.Add("placeholder", "");

                        }
                        else
                            txtClasificacionConfirmada.Attributes.Add("placeholder", "");

                        if (dsClasificacion.Tables[0].Rows[0]["cla_Usaurio"] != DBNull.Value)
                            txtPersona.Value = dsClasificacion.Tables[0].Rows[0]["cla_Usaurio"].ToString().Trim();
                        else
                            txtPersona.Value = "";
                    }
                    // This key shown on the form is the one later used for kit lookups, for WMS
                    // saves and for matching in the pending list, even when the search was made by
                    // UPC text.
                    if (dsClasificacion.Tables[0].Rows[0]["prd_Claveproducto"] != DBNull.Value)
                        txtClaveProducto.Value = dsClasificacion.Tables[0].Rows[0]["prd_Claveproducto"].ToString().Trim();
                    else
                        txtClaveProducto.Value = "";

                    if (dsClasificacion.Tables[0].Rows[0]["Prd_SKU"] != DBNull.Value)
                        txtSKU.Value = dsClasificacion.Tables[0].Rows[0]["Prd_SKU"].ToString().Trim();
                    else
                        txtSKU.Value = "";

                    if (dsClasificacion.Tables[0].Rows[0]["Prd_EAN"] != DBNull.Value)
                    {
                        if (dsClasificacion.Tables[0].Rows[0]["Prd_EAN"] != DBNull.Value)
                            txtEAN.Value = dsClasificacion.Tables[0].Rows[0]["Prd_EAN"].ToString().Trim();
                    }
                    else
                        txtEAN.Value = "";

                    if (dsClasificacion.Tables[0].Rows[0]["cla_Producto_DescripcionWMS"] != DBNull.Value)
                        txtDescripcion.Text = dsClasificacion.Tables[0].Rows[0]["cla_Producto_DescripcionWMS"].ToString().Trim();
                    else
                        txtDescripcion.Text = "";

                    if (dsClasificacion.Tables[0].Rows[0]["cla_Producto_DescripcionPedimento"] != DBNull.Value)
                        txtDescripcionPedimento.Text = dsClasificacion.Tables[0].Rows[0]["cla_Producto_DescripcionPedimento"].ToString().Trim();
                    else
                        txtDescripcionPedimento.Text = "";

                    if (dsClasificacion.Tables[0].Rows[0]["Pve_DescripcionVerificacion"] != DBNull.Value)
                        txtDescripcionVerificacion.Text = dsClasificacion.Tables[0].Rows[0]["Pve_DescripcionVerificacion"].ToString().Trim();
                    else
                        txtDescripcionVerificacion.Text = "";

                    if (dsClasificacion.Tables[0].Rows[0]["cla_DescripcionPrevio"] != DBNull.Value)
                        txtDescripcionPrevio.Text = dsClasificacion.Tables[0].Rows[0]["cla_DescripcionPrevio"].ToString().Trim();
                    else
                        txtDescripcionPrevio.Text = "";

                    // Each list is cleared before selecting because a DropDownList with two items
                    // marked Selected throws when rendered. A DBNull, or a stored value not in the
                    // list, falls back to the "-1" entry. Every list loaded in cargaCombos must
                    // therefore contain "-1", or FindByValue returns null and the assignment
                    // throws.
                    ddl_PaisOrigenFactura.ClearSelection();
                    if (dsClasificacion.Tables[0].Rows[0]["Imp_ORIGIN"] != DBNull.Value)
                    {
                        if (ddl_PaisOrigenFactura.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["Imp_ORIGIN"].ToString().Trim()) != null)
                        {
                            // The invoice-origin and traffic-origin lists are made read-only in
                            // every branch. The previo-origin list below is enabled in every
                            // branch, and the remaining lists keep their current enabled state.
                            ddl_PaisOrigenFactura.Enabled = false;
                            ddl_PaisOrigenFactura.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["Imp_ORIGIN"].ToString().Trim()).Selected = true;
                        }
                        else
                        {
                            ddl_PaisOrigenFactura.Items.FindByValue("-1").Selected = true;
                            ddl_PaisOrigenFactura.Enabled = false;
                        }
                    }
                    else
                    {
                        ddl_PaisOrigenFactura.Items.FindByValue("-1").Selected = true;
                        ddl_PaisOrigenFactura.Enabled = false;
                    }

                    ddl_PaisOrigenTrafico.ClearSelection();
                    if (dsClasificacion.Tables[0].Rows[0]["ID_PaisOrigenTrafico"] != DBNull.Value)
                    {
                        if (ddl_PaisOrigenTrafico.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_PaisOrigenTrafico"].ToString().Trim()) != null)
                        {
                            ddl_PaisOrigenTrafico.Enabled = false;
                            ddl_PaisOrigenTrafico.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_PaisOrigenTrafico"].ToString().Trim()).Selected = true;
                        }
                        else
                        {
                            ddl_PaisOrigenTrafico.Items.FindByValue("-1").Selected = true;
                            ddl_PaisOrigenTrafico.Enabled = false;
                        }
                    }
                    else
                    {
                        ddl_PaisOrigenTrafico.Items.FindByValue("-1").Selected = true;
                        ddl_PaisOrigenTrafico.Enabled = false;
                    }

                    ddl_PaisOrigenPrevio.ClearSelection();
                    if (dsClasificacion.Tables[0].Rows[0]["ID_PaisOrigenPrevio"] != DBNull.Value)
                    {
                        if (ddl_PaisOrigenPrevio.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_PaisOrigenPrevio"].ToString().Trim()) != null)
                        {
                            ddl_PaisOrigenPrevio.Enabled = true;
                            ddl_PaisOrigenPrevio.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_PaisOrigenPrevio"].ToString().Trim()).Selected = true;
                        }
                        else
                        {
                            ddl_PaisOrigenPrevio.Items.FindByValue("-1").Selected = true;
                            ddl_PaisOrigenPrevio.Enabled = true;
                        }
                    }
                    else
                    {
                        ddl_PaisOrigenPrevio.Items.FindByValue("-1").Selected = true;
                        ddl_PaisOrigenPrevio.Enabled = true;
                    }

                    ddl_PaisVendedor.ClearSelection();
                    if (dsClasificacion.Tables[0].Rows[0]["cla_PaisVendedor"] != DBNull.Value)
                    {
                        if (ddl_PaisVendedor.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["cla_PaisVendedor"].ToString().Trim()) != null)
                        {
                            ddl_PaisVendedor.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["cla_PaisVendedor"].ToString().Trim()).Selected = true;
                        }
                        else
                            ddl_PaisVendedor.Items.FindByValue("-1").Selected = true;
                    }
                    else
                        ddl_PaisVendedor.Items.FindByValue("-1").Selected = true;

                    if (dsClasificacion.Tables[0].Rows[0]["cla_Composicion"] != DBNull.Value)
                        txtComposicion.Text = dsClasificacion.Tables[0].Rows[0]["cla_Composicion"].ToString().Trim();
                    else
                        txtComposicion.Text = "";

                    if (dsClasificacion.Tables[0].Rows[0]["cla_Observaciones"] != DBNull.Value)
                        txtOsa_Observaciones.Value = dsClasificacion.Tables[0].Rows[0]["cla_Observaciones"].ToString().Trim();
                    else
                        txtOsa_Observaciones.Value = "";

                    if (dsClasificacion.Tables[0].Rows[0]["cla_TallaNotas"] != DBNull.Value)
                        txtTallaNotas.Value = dsClasificacion.Tables[0].Rows[0]["cla_TallaNotas"].ToString().Trim();
                    else
                        txtTallaNotas.Value = "";

                    ddl_Talla.ClearSelection();
                    if (dsClasificacion.Tables[0].Rows[0]["cla_Talla"] != DBNull.Value)
                    {
                        if (ddl_Talla.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["cla_Talla"].ToString().Trim()) != null)
                        {
                            ddl_Talla.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["cla_Talla"].ToString().Trim()).Selected = true;
                        }
                        else
                        {
                            ddl_Talla.Items.FindByValue("-1").Selected = true;
                        }
                    }
                    else
                        ddl_Talla.Items.FindByValue("-1").Selected = true;

                    ddl_UnidadMedida.ClearSelection();
                    if (dsClasificacion.Tables[0].Rows[0]["Id_UnidadMedidaComercial"] != DBNull.Value)
                    {
                        if (ddl_UnidadMedida.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["Id_UnidadMedidaComercial"].ToString().Trim()) != null)
                        {
                            ddl_UnidadMedida.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["Id_UnidadMedidaComercial"].ToString().Trim()).Selected = true;
                        }
                        else
                            ddl_UnidadMedida.Items.FindByValue("-1").Selected = true;
                    }
                    else
                        ddl_UnidadMedida.Items.FindByValue("-1").Selected = true;

                    if (dsClasificacion.Tables[0].Rows[0]["cla_SeRequiereUVA"] != DBNull.Value)
                        chkRequiereUVA.Checked = (dsClasificacion.Tables[0].Rows[0]["cla_SeRequiereUVA"].ToString() == "False" ? false : true);
                    else
                        chkRequiereUVA.Checked = false;

                    if (dsClasificacion.Tables[0].Rows[0]["cla_ProductoPrimeraVez"] != DBNull.Value)
                        chkProductoPrimeravez.Checked = (dsClasificacion.Tables[0].Rows[0]["cla_ProductoPrimeraVez"].ToString() == "False" ? false : true);
                    else
                        chkProductoPrimeravez.Checked = false;

                    if (dsClasificacion.Tables[0].Rows[0]["cla_ProductoExotico"] != DBNull.Value)
                        chkProductoExotico.Checked = (dsClasificacion.Tables[0].Rows[0]["cla_ProductoExotico"].ToString() == "False" ? false : true);
                    else
                        chkProductoExotico.Checked = false;

                    ddl_Genero.ClearSelection();
                    if (dsClasificacion.Tables[0].Rows[0]["ID_Genero"] != DBNull.Value)
                    {
                        if (ddl_Genero.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_Genero"].ToString().Trim()) != null)
                        {
                            ddl_Genero.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_Genero"].ToString().Trim()).Selected = true;
                        }
                        else
                        {
                            ddl_Genero.Items.FindByValue("-1").Selected = true;
                        }
                    }
                    else
                        ddl_Genero.Items.FindByValue("-1").Selected = true;

                    ddl_Corte.ClearSelection();
                    if (dsClasificacion.Tables[0].Rows[0]["ID_Corte"] != DBNull.Value)
                    {
                        if (ddl_Corte.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_Corte"].ToString().Trim()) != null)
                        {
                            ddl_Corte.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_Corte"].ToString().Trim()).Selected = true;
                        }
                        else
                        {
                            ddl_Corte.Items.FindByValue("-1").Selected = true;
                        }
                    }
                    else
                        ddl_Corte.Items.FindByValue("-1").Selected = true;

                    ddl_Forro.ClearSelection();
                    if (dsClasificacion.Tables[0].Rows[0]["ID_Forro"] != DBNull.Value)
                    {
                        if (ddl_Forro.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_Forro"].ToString().Trim()) != null)
                        {
                            ddl_Forro.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_Forro"].ToString().Trim()).Selected = true;
                        }
                        else
                        {
                            ddl_Forro.Items.FindByValue("-1").Selected = true;
                        }
                    }
                    else
                        ddl_Forro.Items.FindByValue("-1").Selected = true;

                    ddl_Suela.ClearSelection();
                    if (dsClasificacion.Tables[0].Rows[0]["ID_Suela"] != DBNull.Value)
                    {
                        if (ddl_Suela.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_Suela"].ToString().Trim()) != null)
                        {
                            ddl_Suela.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_Suela"].ToString().Trim()).Selected = true;
                        }
                        else
                        {
                            ddl_Suela.Items.FindByValue("-1").Selected = true;
                        }
                    }
                    else
                        ddl_Suela.Items.FindByValue("-1").Selected = true;

                    ddl_Uso.ClearSelection();
                    if (dsClasificacion.Tables[0].Rows[0]["ID_Uso"] != DBNull.Value)
                    {
                        if (ddl_Uso.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_Uso"].ToString().Trim()) != null)
                        {
                            ddl_Uso.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_Uso"].ToString().Trim()).Selected = true;
                        }
                        else
                        {
                            ddl_Uso.Items.FindByValue("-1").Selected = true;
                        }
                    }
                    else
                        ddl_Uso.Items.FindByValue("-1").Selected = true;

                    ddl_PartesCubre.ClearSelection();
                    if (dsClasificacion.Tables[0].Rows[0]["ID_PartesCubre"] != DBNull.Value)
                    {
                        if (ddl_PartesCubre.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_PartesCubre"].ToString().Trim()) != null)
                        {
                            ddl_PartesCubre.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_PartesCubre"].ToString().Trim()).Selected = true;
                        }
                        else
                        {
                            ddl_PartesCubre.Items.FindByValue("-1").Selected = true;
                        }
                    }
                    else
                        ddl_PartesCubre.Items.FindByValue("-1").Selected = true;

                    ddl_SistemaFabricacion.ClearSelection();
                    if (dsClasificacion.Tables[0].Rows[0]["ID_SistemaFabricacion"] != DBNull.Value)
                    {
                        if (ddl_SistemaFabricacion.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_SistemaFabricacion"].ToString().Trim()) != null)
                        {
                            ddl_SistemaFabricacion.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_SistemaFabricacion"].ToString().Trim()).Selected = true;
                        }
                        else
                        {
                            ddl_SistemaFabricacion.Items.FindByValue("-1").Selected = true;
                        }
                    }
                    else
                        ddl_SistemaFabricacion.Items.FindByValue("-1").Selected = true;

                    if (dsClasificacion.Tables[0].Rows[0]["cla_TipoPrenda"] != DBNull.Value)
                        txtTipoPrenda.Text = dsClasificacion.Tables[0].Rows[0]["cla_TipoPrenda"].ToString().Trim();
                    else
                        txtTipoPrenda.Text = "";

                    ddl_TipoTejido.ClearSelection();
                    if (dsClasificacion.Tables[0].Rows[0]["ID_Tejido"] != DBNull.Value)
                    {
                        if (ddl_TipoTejido.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_Tejido"].ToString().Trim()) != null)
                        {
                            ddl_TipoTejido.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_Tejido"].ToString().Trim()).Selected = true;
                        }
                        else
                        {
                            ddl_TipoTejido.Items.FindByValue("-1").Selected = true;
                        }
                    }
                    else
                        ddl_TipoTejido.Items.FindByValue("-1").Selected = true;

                    // Unlike the other text fields, a DBNull finish defaults to "No Aplica"
                    // instead of an empty string.
                    if (dsClasificacion.Tables[0].Rows[0]["cla_Acabado"] != DBNull.Value)
                        txtAcabado.Text = dsClasificacion.Tables[0].Rows[0]["cla_Acabado"].ToString().Trim();
                    else
                        txtAcabado.Text = "No Aplica";

                    ddl_TipoAplicacion.ClearSelection();
                    if (dsClasificacion.Tables[0].Rows[0]["ID_TipoAplicacion"] != DBNull.Value)
                    {
                        if (ddl_TipoAplicacion.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_TipoAplicacion"].ToString().Trim()) != null)
                        {
                            ddl_TipoAplicacion.Items.FindByValue(dsClasificacion.Tables[0].Rows[0]["ID_TipoAplicacion"].ToString().Trim()).Selected = true;
                        }
                        else
                        {
                            ddl_TipoAplicacion.Items.FindByValue("-1").Selected = true;
                        }
                    }
                    else
                        ddl_TipoAplicacion.Items.FindByValue("-1").Selected = true;

                    if (dsClasificacion.Tables[0].Rows[0]["cla_ConfirmaPrevio"] != DBNull.Value)
                        chkConfirmaPrevio.Checked = (dsClasificacion.Tables[0].Rows[0]["cla_ConfirmaPrevio"].ToString() == "False" ? false : true);
                    else
                        chkConfirmaPrevio.Checked = false;

                    // The previo confirmation date is copied as the column's text into the value,
                    // unlike the classification date, which is cast and shown only as a
                    // placeholder.
                    if (dsClasificacion.Tables[0].Rows[0]["cla_FechaConfirmaPrevio"] != DBNull.Value)
                        txtFechaConfirmaPrevio.Value = dsClasificacion.Tables[0].Rows[0]["cla_FechaConfirmaPrevio"].ToString();
                    else
                        txtFechaConfirmaPrevio.Value = string.Empty;

                    if (dsClasificacion.Tables[0].Rows[0]["cla_UsaurioPrevio"] != DBNull.Value)
                        txtUsuarioConfirmaPrevio.Value = dsClasificacion.Tables[0].Rows[0]["cla_UsaurioPrevio"].ToString();
                    else
                        txtUsuarioConfirmaPrevio.Value = string.Empty;

                    // The row id keys the Profepa and discrepancy lookups. Int64.Parse throws if
                    // the column is DBNull, and nothing in this method catches that.
                    r.ID_Producto_Clasificacion = Int64.Parse(dsClasificacion.Tables[0].Rows[0]["ID_Producto_Clasificacion"].ToString());
                    grdProfepa.DataSource = r.BuscarProfepa();
                    grdProfepa.DataBind();

                    grdDiscrepancias.DataSource = r.BuscarDiscrepancias();
                    grdDiscrepancias.DataBind();
                }
                else
                {
                    // With a table but no rows, the text fields and checkboxes are blanked while
                    // the dropdown selections are left as they were. The link grids are then
                    // loaded with id 0.
                    txtClasificacionSugerida.Value = "";
                    txtPreclasificacion.Value = "";
                    chkProductoClasificado.Checked = false;
                    txtClaveProducto.Value = "";
                    txtSKU.Value = "";
                    txtEAN.Value = "";
                    txtDescripcion.Text = "";
                    txtDescripcionPedimento.Text = "";
                    txtDescripcionVerificacion.Text = "";
                    txtDescripcionPrevio.Text = "";
                    txtComposicion.Text = "";
                    txtOsa_Observaciones.Value = "";
                    txtTallaNotas.Value = "";
                    txtTipoPrenda.Text = "";
                    chkRequiereUVA.Checked = false;
                    chkProductoPrimeravez.Checked = false;
                    chkProductoExotico.Checked = false;
                    chkConfirmaPrevio.Checked = false;
                    txtFechaConfirmaPrevio.Value = string.Empty;
                    txtUsuarioConfirmaPrevio.Value = string.Empty;

                    r.ID_Producto_Clasificacion = 0;
                    grdProfepa.DataSource = r.BuscarProfepa();
                    grdProfepa.DataBind();

                    grdDiscrepancias.DataSource = r.BuscarDiscrepancias();
                    grdDiscrepancias.DataBind();
                }
            }
            else
            {
                // With no table at all, only the link grids are reloaded with id 0, and every form
                // field keeps its current value.
                r.ID_Producto_Clasificacion = 0;
                grdProfepa.DataSource = r.BuscarProfepa();
                grdProfepa.DataBind();

                grdDiscrepancias.DataSource = r.BuscarDiscrepancias();
                grdDiscrepancias.DataBind();
            }
            // BaseDeDatos is set only here, after the earlier lookups. The kit lookup uses the key
            // now in txtClaveProducto, which is an empty string when no classification row was
            // found.
            r.BaseDeDatos = Session["sBase"].ToString();
            r.prd_ClaveProducto = txtClaveProducto.Value.Trim();
            grdSubProductoClasificacion.DataSource = r.BuscarProductosKit();
            grdSubProductoClasificacion.DataBind();

            // Marks are applied right after binding because a rebind rebuilds the header row and
            // discards the attributes that Page_Load added earlier in the same request.
            if (grdSubProductoClasificacion.Rows.Count > 0)
            {
                tableSelection(grdSubProductoClasificacion, 3);
            }


            if (grdNormasProducto.Rows.Count > 0)
            {
                tableSelection(grdNormasProducto, 2);
            }


            if (grdProfepa.Rows.Count > 0)
            {
                tableSelection(grdProfepa, 4);
            }

            if (grdProductos.Rows.Count > 0)
            {
                tableSelection(grdProfepa, 4);
            }
        }
        #endregion

        #region --[Carga_Combos]--
        /// <summary>
        /// Fills every dropdown that MuestraClasificacion and the save handlers read. The number
        /// passed with each country list picks which country set is loaded, as the inline notes
        /// label. This runs only on the first request; after that the items survive postbacks in
        /// view state.
        /// </summary>
        private void cargaCombos()
        {
            clsMELVIFEN_Combo_Extensiones.Paises_CargaCombo(ddl_PaisOrigenFactura, 3); //Origen Factura
            clsMELVIFEN_Combo_Extensiones.Paises_CargaCombo(ddl_PaisOrigenTrafico, 1); //Origen SCT
            clsMELVIFEN_Combo_Extensiones.Paises_CargaCombo(ddl_PaisOrigenPrevio, 2); //Previo
            clsMELVIFEN_Combo_Extensiones.Tallas_CargaCombo(ddl_Talla);
            clsMELVIFEN_Combo_Extensiones.UnidadMedida_CargaCombo(ddl_UnidadMedida);
            clsMELVIFEN_Combo_Extensiones.Paises_CargaCombo(ddl_PaisVendedor, 2);
            clsMELVIFEN_Combo_Extensiones.Genero_CargaCombo(ddl_Genero);
            clsMELVIFEN_Combo_Extensiones.Corte_CargaCombo(ddl_Corte);
            clsMELVIFEN_Combo_Extensiones.Forro_CargaCombo(ddl_Forro);
            clsMELVIFEN_Combo_Extensiones.Suela_CargaCombo(ddl_Suela);
            clsMELVIFEN_Combo_Extensiones.Uso_CargaCombo(ddl_Uso);
            clsMELVIFEN_Combo_Extensiones.ParteCubre_CargaCombo(ddl_PartesCubre);
            clsMELVIFEN_Combo_Extensiones.SistemaFabricacion_CargaCombo(ddl_SistemaFabricacion);
            clsMELVIFEN_Combo_Extensiones.Tejido_CargaCombo(ddl_TipoTejido);
            clsMELVIFEN_Combo_Extensiones.TipoAplicacion_CargaCombo(ddl_TipoAplicacion);
            clsMELVIFEN_Combo_Extensiones.Paises_CargaCombo(ddlPaisOrigenProductoNuevo, 1);
            clsMELVIFEN_Combo_Extensiones.Tallas_CargaCombo(ddlTallaProductoNuevo);
        }

        #endregion

        #region --[Btn_Click]--

        /// <summary>
        /// Saves the form in three stages. First it gathers the checked Profepa and discrepancy ids
        /// and the kit parts. Then it fills oClasifica and oSIR from the controls and Session.
        /// Finally, for the product itself or for each kit part, it calls SIR when the product is
        /// classified and saves to WMS only if SIR answered "0". The link tables are then updated
        /// and the saved product leaves the pending list. Any exception is logged through Bitacora
        /// and shown as an error, and nothing after it runs.
        /// </summary>
        protected void btnGuardaclasificacion_Click(object sender, EventArgs e)
        {
            clsMELVIFEN_Prc_ProductoClasificacion oClasifica = new clsMELVIFEN_Prc_ProductoClasificacion();
            WSClasificacionWMSaSIR oSIR = new WSClasificacionWMSaSIR();
            // ListaExotico goes to SIR, and only for exotic products. The pipe-joined strings
            // built alongside it feed the WMS link updates.
            List<int> ListaExotico = new List<int>();
            List<int> ListaDiscrepancia = new List<int>();
            string ExoticoRegistrado = string.Empty;
            string DiscrepanciaRegistrado = string.Empty;
            List<string> Lista_SubProducto = new List<string>();
            Regex regex = new Regex("^[0-9]*$");
            DataSet ds = new DataSet();
            // SIR answers "0" on success. Starting at "0" lets the WMS save run when the SIR call
            // is skipped.
            string Respuesta = "0";

            try
            {
                // Column 3 of each kit row holds the sub-product key. A non-empty list switches
                // the save to one pass per sub-product.
                foreach (GridViewRow row in grdSubProductoClasificacion.Rows)
                {
                    Lista_SubProducto.Add(row.Cells[3].Text);
                }
                foreach (GridViewRow row in grdProfepa.Rows)
                {
                    // oClasifica.check serves only as a scratch flag for each row here. Its final
                    // value is whatever the last discrepancy row left.
                    oClasifica.check = (((CheckBox)row.FindControl("chkProfepa")).Checked == true) ? 1 : 0;
                    if (oClasifica.check == 1)
                    {
                        // The hidden id must be numeric; otherwise Int32.Parse throws and the
                        // whole save ends in the catch block.
                        ListaExotico.Add(Int32.Parse(((HiddenField)row.FindControl("hfIdProfepa")).Value));
                        ExoticoRegistrado = ExoticoRegistrado + ((HiddenField)row.FindControl("hfIdProfepa")).Value + "|";
                    }
                }
                // Drops the trailing separator. Checked ids 3 and 7 build "3|7|", which becomes
                // "3|7". With nothing checked the string stays empty.
                ExoticoRegistrado = ExoticoRegistrado.Length > 0 ? ExoticoRegistrado.Substring(0, ExoticoRegistrado.Length - 1) : "";

                foreach (GridViewRow row in grdDiscrepancias.Rows)
                {
                    oClasifica.check = (((CheckBox)row.FindControl("chkDiscrepancia")).Checked == true) ? 1 : 0;
                    if (oClasifica.check == 1)
                    {
                        ListaDiscrepancia.Add(Int32.Parse(((HiddenField)row.FindControl("hfIdDiscrepancias")).Value));
                        DiscrepanciaRegistrado = DiscrepanciaRegistrado + ((HiddenField)row.FindControl("hfIdDiscrepancias")).Value + "|";
                    }
                }
                DiscrepanciaRegistrado = DiscrepanciaRegistrado.Length > 0 ? DiscrepanciaRegistrado.Substring(0, DiscrepanciaRegistrado.Length - 1) : "";

                oClasifica.prd_ClaveProducto = txtClaveProducto.Value;
                // Session id_Persona must hold a number. A missing or non-numeric value throws and
                // ends up in the catch block.
                oClasifica.ID_PersonaUsuario = Int32.Parse(Session["id_Persona"].ToString());
                oClasifica.cla_Clasificado = chkProductoClasificado.Checked;
                oClasifica.cla_ProductoExotico = chkProductoExotico.Checked;
                oClasifica.cla_ProductoPrimeraVez = chkProductoPrimeravez.Checked;
                oClasifica.prd_requiereuva = chkRequiereUVA.Checked;
                oClasifica.cla_FraccionArancelaria = txtPreclasificacion.Value;
                oClasifica.ID_PaisOrigenFactura = ddl_PaisOrigenFactura.SelectedItem.Value;
                oClasifica.ID_PaisOrigenTrafico = ddl_PaisOrigenTrafico.SelectedItem.Value;
                oClasifica.ID_PaisOrigenPrevio = ddl_PaisOrigenPrevio.SelectedItem.Value;
                oClasifica.ID_PaisVendedor = ddl_PaisVendedor.SelectedItem.Value;
                // Numeric dropdowns are parsed straight from SelectedValue, so an unselected "-1"
                // entry is saved as -1 rather than rejected. The country ids stay strings.
                oClasifica.ID_UnidadMedidaComercial = Int32.Parse(ddl_UnidadMedida.SelectedValue);
                oClasifica.cla_Talla = Int32.Parse(ddl_Talla.SelectedValue);
                oClasifica.cla_Composicion = txtComposicion.Text;
                oClasifica.cla_Observaciones = txtOsa_Observaciones.Value;
                // The confirmed classification comes from a hidden field and is sent only when the
                // classified box is checked; otherwise an empty string is saved.
                oClasifica.cla_ClasificacionConfirmada = (chkProductoClasificado.Checked) ? hfClasifcacionConfirmada.Value : "";
                oClasifica.cla_ClasificacionSugerida = txtClasificacionSugerida.Value;
                oClasifica.cla_Producto_DescripcionWMS = txtDescripcion.Text;
                oClasifica.cla_Producto_DescripcionPedimento = txtDescripcionPedimento.Text;
                oClasifica.cla_Producto_DescripcionCliente = "";
                oClasifica.cla_Producto_DescripcionPrevio = txtDescripcionPrevio.Text;
                oClasifica.ID_Genero = Int32.Parse(ddl_Genero.SelectedValue);
                oClasifica.ID_Corte = Int32.Parse(ddl_Corte.SelectedValue);
                oClasifica.ID_Forro = Int32.Parse(ddl_Forro.SelectedValue);
                oClasifica.ID_Suela = Int32.Parse(ddl_Suela.SelectedValue);
                oClasifica.ID_Uso = Int32.Parse(ddl_Uso.SelectedValue);
                oClasifica.ID_PartesCubre = Int32.Parse(ddl_PartesCubre.SelectedValue);
                oClasifica.ID_SistemaFabricacion = Int32.Parse(ddl_SistemaFabricacion.SelectedValue);
                oClasifica.cla_TipoPrenda = txtTipoPrenda.Text.Trim();
                oClasifica.ID_Tejido = Int32.Parse(ddl_TipoTejido.SelectedValue);
                oClasifica.cla_Acabado = txtAcabado.Text.Trim();
                oClasifica.cla_PorcentajeExotico = 0;
                oClasifica.cla_Especie = txtEspecie.Text.Trim();
                oClasifica.cla_NumeroControl = Session["sNumeroControl"] != null ? Session["sNumeroControl"].ToString().Trim() : "";
                oClasifica.cla_Factura = Session["sFactura"] != null ? Session["sFactura"].ToString().Trim() : "";
                oClasifica.ID_TipoAplicacion = Int32.Parse(ddl_TipoAplicacion.SelectedValue);
                // This trimmed description replaces the untrimmed one assigned a few lines above.
                oClasifica.cla_Producto_DescripcionPrevio = txtDescripcionPrevio.Text.Trim();
                oClasifica.cla_ConfirmaPrevio = chkConfirmaPrevio.Checked;

                // The invoice line number is looked up in the pending table by product key. A
                // DBNull or empty Imp_PartidaSIR becomes 0. If the product is not in the table, or
                // the table is null, the property is not assigned here.
                if (Session["dsProductosClasificar"] != null)
                {
                    DataTable dtPartidasClasificar = (DataTable)Session["dsProductosClasificar"];
                    if (oClasifica.prd_ClaveProducto.Length > 0)
                    {
                        // Rows are matched by comparing the trimmed table key with the untrimmed
                        // form key, so a form key with surrounding spaces finds no row.
                        var info = dtPartidasClasificar.AsEnumerable().Where(r => r.Field<string>("Prd_ClaveProducto").Trim() == oClasifica.prd_ClaveProducto);

                        if (info.Count() > 0)
                        {
                            DataTable dtPartidasClasificarMod = info.CopyToDataTable();

                            if ((dtPartidasClasificarMod.Rows[0]["Imp_PartidaSIR"] != DBNull.Value) && (!string.IsNullOrEmpty(dtPartidasClasificarMod.Rows[0]["Imp_PartidaSIR"].ToString())))
                                oClasifica.Imp_PartidaSIR = Int64.Parse(dtPartidasClasificarMod.Rows[0]["Imp_PartidaSIR"].ToString());
                            else
                                oClasifica.Imp_PartidaSIR = 0;
                        }
                    }
                }

                // The exotic type reuses the application-type id through byte.Parse. With exotic
                // checked, an id above 255 or the "-1" entry therefore throws, and the save stops
                // in the catch block.
                oSIR.bExotico = oClasifica.cla_ProductoExotico;
                if (oSIR.bExotico)
                    oSIR.nTipoExotico = byte.Parse(oClasifica.ID_TipoAplicacion.ToString());

                oSIR.bSubModelo = (Lista_SubProducto.Count > 0 ? true : false);

                // The parent part is the Session search key, not the key shown in
                // txtClaveProducto, and it is set only when the kit grid has rows, the same test
                // as bSubModelo.
                oSIR.sPartePadre = Lista_SubProducto.Count > 0 ? Session["ID_Producto"].ToString().Trim() : String.Empty;

                if (oClasifica.cla_ProductoExotico)
                    oSIR.ListaClaveExotico1 = ListaExotico;


                // sClienteContable is read without a null check, so it must be present in Session
                // for any save to succeed.
                oSIR.sCliente = Session["sClienteContable"].ToString().Trim();
                oSIR.sParte = oClasifica.prd_ClaveProducto.Trim();
                oSIR.sDescripcionAA = oClasifica.cla_Producto_DescripcionPedimento.Trim();
                // A previo origin of -1 is not sent, which leaves nIdPaisOriDest01 unassigned. The
                // vendor country is sent even when it is -1.
                if (int.Parse(oClasifica.ID_PaisOrigenPrevio.Trim()) != -1)
                    oSIR.nIdPaisOriDest01 = int.Parse(oClasifica.ID_PaisOrigenPrevio.Trim());
                oSIR.nIdPaisCompVend01 = int.Parse(oClasifica.ID_PaisVendedor.Trim());
                oSIR.sFraccion = oClasifica.cla_FraccionArancelaria.Trim();
                oSIR.sObservaciones = oClasifica.cla_Observaciones.Trim();
                // The SIR user id comes from the separate Session key sID_PersonaAeropuerto, not
                // from id_Persona, which is used for WMS.
                oSIR.nIdUsuarioEd = int.Parse(Session["sID_PersonaAeropuerto"].ToString());
                oSIR.sReferencia = Session["sNumeroControl"] != null ? Session["sNumeroControl"].ToString().Trim() : "";
                oSIR.sFactura = Session["sFactura"] != null ? Session["sFactura"].ToString().Trim() : "";
                // The line number is an Int64 on oClasifica but an int here. A value beyond the
                // int range makes int.Parse throw, and the catch block reports it.
                oSIR.nPartida = int.Parse(oClasifica.Imp_PartidaSIR.ToString());

                // Without kit parts, SIR and WMS each get at most one call, for the product
                // itself.
                if (Lista_SubProducto.Count == 0)
                {
                    // SIR is updated only when the product is classified, its trimmed tariff
                    // fraction has exactly 8 characters, and the Session role is not "47". In
                    // every other case Respuesta stays "0" and only WMS is written. For example,
                    // the fraction "1234.56" has 7 characters, so SIR is skipped.
                    if (((oClasifica.cla_Clasificado) && (oClasifica.cla_FraccionArancelaria != null) && (oClasifica.cla_FraccionArancelaria.Trim().Length == 8)) && (Session["ID_Roll"].ToString() != "47"))
                    {
                        //Actualizar el SIR
                        Respuesta = oSIR.Actualizar();
                    }

                    // Any SIR answer other than "0" blocks the WMS save and is shown as the error
                    // text.
                    if (Respuesta == "0")
                    {
                        if (oClasifica.GuardaClasificacion() == false)
                        {
                            clsMELVIFEN_Utils.muestraError(this, "No se guardo en WMS por: " + oClasifica.ErrorClasificacionProducto);
                            return;
                        }
                    }
                    else
                    {
                        clsMELVIFEN_Utils.muestraError(this, "No se guardo en SIR por: " + Respuesta);
                        return;
                    }
                }
                else
                {
                    // Each kit part is sent to SIR under its own key while the other SIR fields
                    // stay the same. oClasifica does not change inside the loop, so
                    // GuardaClasificacion runs once per part with identical data. The first
                    // failure returns, and parts handled before it keep their SIR and WMS writes.
                    foreach (string ows in Lista_SubProducto)
                    {
                        oSIR.sParte = ows;
                        if (((oClasifica.cla_Clasificado) && (oClasifica.cla_FraccionArancelaria != null) && (oClasifica.cla_FraccionArancelaria.Trim().Length == 8)) && (Session["ID_Roll"].ToString() != "47"))
                        {
                            //Actualizar el SIR
                            Respuesta = oSIR.Actualizar();
                        }

                        if (Respuesta == "0")
                        {
                            if (oClasifica.GuardaClasificacion() == false)
                            {
                                clsMELVIFEN_Utils.muestraError(this, "No se guardo en WMS por: " + oClasifica.ErrorClasificacionProducto);
                                return;
                            }
                        }
                        else
                        {
                            clsMELVIFEN_Utils.muestraError(this, "No se guardo en SIR por: " + Respuesta);
                            return;
                        }

                    }
                }

                //actualiza clasificacion en profepa
                oClasifica.sId_profepa = ExoticoRegistrado;
                // The database name is assigned just before the link updates. ActualizaProfepa and
                // ActualizaDiscrepancias receive the pipe-joined id strings built above, including
                // an empty string when nothing was checked.
                oClasifica.BaseDeDatos = Session["sBase"].ToString();
                oClasifica.ActualizaProfepa();

                //actualiza clasifciacion en discrepancias
                oClasifica.sId_discrepancia = DiscrepanciaRegistrado;
                oClasifica.ActualizaDiscrepancias();

                // The saved product is removed from the pending table. With pending keys A, B and
                // C, saving B leaves A and C. Saving the last one sets the Session entry to null.
                // An empty form key leaves the table as it is.
                if (Session["dsProductosClasificar"] != null)
                {
                    DataTable dtPartidasClasificar = (DataTable)Session["dsProductosClasificar"];
                    if (oClasifica.prd_ClaveProducto.Length > 0)
                    {
                        var info = dtPartidasClasificar.AsEnumerable().Where(r => r.Field<string>("Prd_ClaveProducto").Trim() != oClasifica.prd_ClaveProducto);
                        if (info.Count() > 0)
                        {
                            DataTable dtPartidasClasificarMod = info.CopyToDataTable();
                            Session["dsProductosClasificar"] = dtPartidasClasificarMod;
                        }
                        else
                        {
                            Session["dsProductosClasificar"] = null;
                        }

                    }
                }
                if (Session["dsProductosClasificar"] != null)
                {
                    grdProductos.DataSource = (DataTable)Session["dsProductosClasificar"];
                    grdProductos.DataBind();
                }
                else
                {
                    // With no pending table, DataBind runs with no data source assigned in this
                    // request, which leaves the grid with no rows.
                    grdProductos.Dispose();
                    grdProductos.DataBind();
                }

                if (grdSubProductoClasificacion.Rows.Count > 0)
                {
                    tableSelection(grdSubProductoClasificacion, 3);
                }


                if (grdNormasProducto.Rows.Count > 0)
                {
                    tableSelection(grdSubProductoClasificacion, 3);
                }


                if (grdProfepa.Rows.Count > 0)
                {
                    // grdProfepaFootable and tableSelection both place the header in a thead;
                    // tableSelection also adds the column marks.
                    grdProfepaFootable();
                    tableSelection(grdProfepa, 4);
                }

                if (grdProductos.Rows.Count > 0)
                {
                }

                // Success is shown only when every stage above finished without an early return.
                clsMELVIFEN_Utils.muestraExito(this, "Información guardada correctamente.");
            }


            catch (Exception ex)
            {
                // The error is written to the log file with a "Parte - " prefix before it is shown
                // to the user.
                this.Bitacora("Parte - " + ex.Message.Trim());
                clsMELVIFEN_Utils.muestraError(this, "No se guardo por: " + ex.Message);
                return;
            }
        }

        /// <summary>
        /// Inserta en la bitacora el mensaje
        /// </summary>
        /// <param name="Mensaje">Objeto o mensaje a guardar</param>
        public void Bitacora(string Mensaje)
        {
            // cNombreArchivo starts empty and nothing fills it before the check below, so the file
            // name is always generated from the current time.
            string SpoolTmp = "", cNombreArchivo = "";

            // The folder is c:\tmp\bitacora, then a folder for the Session database, then a year
            // folder, then a folder of month and day digits. A null sBase throws here, before the
            // try block, so the caller sees that exception.
            string fichero = @"c:\tmp\bitacora\" + Session["sBase"].ToString() + @"\" + string.Format("{0:yyyy}", DateTime.Now) + @"\" + string.Format("{0:MM}", DateTime.Now) + string.Format("{0:dd}", DateTime.Now) + @"\";
            if (!Directory.Exists(fichero))
                Directory.CreateDirectory(fichero);

            // The name carries the time down to the minute, so all messages within one minute
            // share a file and each new minute starts another one.
            if (cNombreArchivo.Trim().Length == 0)
                cNombreArchivo = @"\WMSBit_" + string.Format("{0:yyyyMMddHHmm}", DateTime.Now) + ".melvifen";

            // Path.GetFileName strips the leading backslash of the generated name so it joins
            // cleanly to the folder path, which already ends in a separator.
            SpoolTmp = fichero + Path.GetFileName(cNombreArchivo).Replace("xml", "melvifen");

            // Failures while opening or writing the file are swallowed, so logging never raises a
            // second exception inside a caller's catch block.
            try
            {
                FileInfo fInfo = new FileInfo(SpoolTmp);
                StreamWriter oWrite = new StreamWriter(SpoolTmp, true);
                //escribimos el movimiento en la bitacora
                Mensaje = DateTime.Now.Hour.ToString().PadLeft(2, '0') + DateTime.Now.Minute.ToString().PadLeft(2, '0') + DateTime.Now.Second.ToString().PadLeft(2, '0') + "!" + Mensaje;
                oWrite.WriteLine(Mensaje);
                oWrite.Close();
            }
            catch
            {
            }
        }

        #endregion

        #region --[Métodos_Utilerias]--

        #region [Declara variables]
        /// <summary>
        /// ASP.NET binds these fields to the markup by matching each field name to a control ID, so
        /// renaming one requires the same change in the .aspx markup.
        /// </summary>
        protected HtmlInputHidden txtID_Roll;
        protected TextBox txtClaveProductoNuevo;
        protected TextBox txtDescripcionProductoNuevo;
        protected DropDownList ddlPaisOrigenProductoNuevo;
        protected TextBox txtEstiloProductoNuevo;
        protected TextBox txtEANProductoNuevo;
        protected DropDownList ddlTallaProductoNuevo;
        protected Button btnGuardaProductoNuevo;
        protected HiddenField hfTabla;
        protected Label lblCotnrol;
        protected Label lblFactura;
        protected HtmlGenericControl lblNavegacion;
        protected GridView grdProductos;
        protected HtmlInputText txtClasificacionSugerida;
        protected HtmlInputText txtPreclasificacion;
        protected HtmlInputCheckBox chkProductoClasificado;
        protected HiddenField hfClasifcacionConfirmada;
        protected HtmlInputText txtClasificacionConfirmada;
        protected HtmlInputText txtPersona;
        protected GridView grdNormasProducto;
        protected DropDownList ddl_PaisVendedor;
        protected GridView grdProfepa;
        protected GridView grdDiscrepancias;
        protected HtmlInputText txtUPC;
        protected ImageButton imgBuscaUPC;
        protected ImageButton imgNuevo;
        protected HtmlInputText txtClaveProducto;
        protected HtmlInputText txtSKU;
        protected HtmlInputText txtEAN;
        protected TextBox txtDescripcion;
        protected TextBox txtDescripcionPedimento;
        protected TextBox txtDescripcionVerificacion;
        protected TextBox txtDescripcionPrevio;
        protected HtmlInputText txtBuscaSubProducto;
        protected ImageButton imgBuscaSubProducto;
        protected DropDownList ddlSubProductos;
        protected HtmlInputText txtCantidadSubProducto;
        protected ImageButton imgAgregaSubProducto;
        protected GridView grdSubProductoClasificacion;
        protected DropDownList ddl_PaisOrigenFactura;
        protected DropDownList ddl_PaisOrigenTrafico;
        protected DropDownList ddl_PaisOrigenPrevio;
        protected TextBox txtComposicion;
        protected HtmlTextArea txtOsa_Observaciones;
        protected HtmlTextArea txtTallaNotas;
        protected DropDownList ddl_Talla;
        protected DropDownList ddl_UnidadMedida;
        protected HtmlInputCheckBox chkRequiereUVA;
        protected HtmlInputCheckBox chkProductoPrimeravez;
        protected HtmlInputCheckBox chkProductoExotico;
        protected DropDownList ddl_Genero;
        protected DropDownList ddl_Corte;
        protected DropDownList ddl_Forro;
        protected DropDownList ddl_Suela;
        protected DropDownList ddl_Uso;
        protected DropDownList ddl_PartesCubre;
        protected DropDownList ddl_SistemaFabricacion;
        protected TextBox txtTipoPrenda;
        protected DropDownList ddl_TipoTejido;
        protected TextBox txtAcabado;
        protected DropDownList ddl_TipoAplicacion;
        protected TextBox txtEspecie;
        protected HtmlInputCheckBox chkConfirmaPrevio;
        protected HiddenField Hiddenfield1;
        protected HtmlInputText txtFechaConfirmaPrevio;
        protected HtmlInputText txtUsuarioConfirmaPrevio;
        protected Button btnGuardaclasificacion;
        protected HtmlInputText txtFiltro;
        protected HtmlInputHidden txtID_Producto_Seleccionado;
        protected DataGrid grdDetalleMasivo;
        protected Label lblTituloCatalogo;
        protected TextBox txtDescripcionCatalogo;
        protected Button btnActualizarCatalogo;
        #endregion

        /// <summary>
        /// Page method called from script with Session enabled; because it is static, it reads
        /// Session through HttpContext.Current. It searches products by key text for the given
        /// distribution procedure id and returns at most 20. nRegistros reaches 20 on the twentieth
        /// row, which is greater than 19, so the loop stops there. An empty result table gives an
        /// empty list, and a missing sBase or ID_Persona throws.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static List<Producto> Producto_Disponible_WS(string strBusqueda, int tempID_ProcedimientoDistribucion)
        {
            int nRegistros = 0;
            List<Producto> ObjEjecucion = new List<Producto>();

            clsMELVIFEN_Cat_Producto objProducto = new clsMELVIFEN_Cat_Producto();

            objProducto.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();

            objProducto.Prd_ClaveProducto = strBusqueda.Trim();
            objProducto.ID_PersonaUsuario = Int32.Parse(System.Web.HttpContext.Current.Session["ID_Persona"].ToString());
            objProducto.ID_ProcedimientoDistribucion = tempID_ProcedimientoDistribucion;
            objProducto.Tipo = "0";
            DataSet dtsDatos = objProducto.BuscaProducto();

            foreach (DataRow drFila in dtsDatos.Tables[0].Rows)
            {
                nRegistros++;

                Producto oEjecion = new Producto();

                oEjecion.asignaValores(drFila);

                ObjEjecucion.Add(oEjecion);

                if (nRegistros > 19)
                {
                    break;
                }
            }

            return ObjEjecucion;
        }

        /// <summary>
        /// Makes the typed UPC the current Session product key and reloads the form. An empty box
        /// still overwrites the key with an empty string but skips the lookup. Because "" is not
        /// "0", a later first load would then call MuestraClasificacion with an empty key.
        /// </summary>
        protected void imgBuscaUPC_Click(object sender, ImageClickEventArgs e)
        {
            if (Session["ID_Producto"] == null)
            {
                Session.Add("ID_Producto", txtUPC.Value);
            }
            else
                Session["ID_Producto"] = txtUPC.Value;
            if (Session["ID_Producto"].ToString() != "")
            {
                MuestraClasificacion();
            }
        }

        /// <summary>
        /// Clears only the search box, the main classification fields, three checkboxes and three
        /// dropdowns. Other fields, the grids and the Session product key stay unchanged, so a
        /// later first load still shows the previous product.
        /// </summary>
        protected void imgNuevo_Click(object sender, ImageClickEventArgs e)
        {
            txtUPC.Value = "";
            txtClaveProducto.Value = "";
            hfClasifcacionConfirmada.Value = "";
            txtClasificacionSugerida.Value = "";
            txtComposicion.Text = "";
            txtPreclasificacion.Value = "";            
            txtID_Roll.Value = "";
            txtOsa_Observaciones.Value = "";

            chkProductoClasificado.Checked = false;
            chkProductoExotico.Checked = false;
            chkProductoPrimeravez.Checked = false;

            ddl_PaisOrigenPrevio.ClearSelection();
            ddl_PaisOrigenPrevio.Items.FindByValue("-1").Selected = true;
            ddl_Talla.ClearSelection();
            ddl_Talla.Items.FindByValue("-1").Selected = true;
            ddl_UnidadMedida.ClearSelection();
            ddl_UnidadMedida.Items.FindByValue("-1").Selected = true;
        }

        protected void imgBuscaSubProducto_Click(object sender, ImageClickEventArgs e)
        {
            BuscaSubProducto();
        }

        /// <summary>
        /// SelectedIndex is -1 only when the list has no items, so this runs whenever
        /// BuscaSubProducto returned at least one product. An empty quantity is saved as 0.
        /// Non-numeric text makes decimal.Parse throw, and nothing here catches it.
        /// </summary>
        protected void imgAgregaSubProducto_Click(object sender, ImageClickEventArgs e)
        {
            if (ddlSubProductos.SelectedIndex >= 0)
            {
                clsMELVIFEN_Prc_ProductoClasificacion oProductosKit = new clsMELVIFEN_Prc_ProductoClasificacion();
                oProductosKit.BaseDeDatos = Session["sBase"].ToString().Trim();
                oProductosKit.prd_ClaveProducto = txtClaveProducto.Value.Trim();
                oProductosKit.ID_SubProducto = Int32.Parse(ddlSubProductos.SelectedItem.Value);
                oProductosKit.Prk_Cantidad = string.IsNullOrEmpty(txtCantidadSubProducto.Value.Trim()) ? 0 : decimal.Parse(txtCantidadSubProducto.Value.Trim());
                oProductosKit.GuardaProductoKit();

                oProductosKit.prd_ClaveProducto = txtClaveProducto.Value.Trim();
                // The kit grid is reloaded for the same product so the new part shows at once.
                // Rebinding rebuilt its header, which is why the mark calls follow.
                grdSubProductoClasificacion.DataSource = oProductosKit.BuscarProductosKit();
                grdSubProductoClasificacion.DataBind();

                if (grdSubProductoClasificacion.Rows.Count > 0)
                {
                    tableSelection(grdSubProductoClasificacion, 3);
                }


                if (grdNormasProducto.Rows.Count > 0)
                {
                    tableSelection(grdSubProductoClasificacion, 3);
                }


                if (grdProfepa.Rows.Count > 0)
                {
                    tableSelection(grdProfepa, 4);
                }

                if (grdProductos.Rows.Count > 0)
                {
                }
            }
        }

        /// <summary>
        /// For "Quitar", the row's CommandArgument must be the numeric sub-product id. It is passed
        /// with the current product key to ActualizaProductoKit, and the kit grid is rebound. Any
        /// other command name is ignored.
        /// </summary>
        protected void grdSubProductoClasificacion_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Quitar")
            {
                clsMELVIFEN_Prc_ProductoClasificacion oProductosKit = new clsMELVIFEN_Prc_ProductoClasificacion();
                oProductosKit.BaseDeDatos = Session["sBase"].ToString();
                oProductosKit.prd_ClaveProducto = txtClaveProducto.Value.Trim();
                oProductosKit.ID_SubProducto = System.Convert.ToInt32(e.CommandArgument);
                oProductosKit.ActualizaProductoKit();

                oProductosKit.BaseDeDatos = Session["sBase"].ToString();
                grdSubProductoClasificacion.DataSource = oProductosKit.BuscarProductosKit();
                grdSubProductoClasificacion.DataBind();

                if (grdSubProductoClasificacion.Rows.Count > 0)
                {
                    tableSelection(grdSubProductoClasificacion, 3);
                }


                if (grdNormasProducto.Rows.Count > 0)
                {
                    tableSelection(grdNormasProducto, 2);
                }


                if (grdProfepa.Rows.Count > 0)
                {
                    tableSelection(grdProfepa, 4);
                }

                if (grdProductos.Rows.Count > 0)
                {
                }
            }
        }

        /// <summary>
        /// Places the norms grid header in a thead and sets the toggle and hide attributes on
        /// columns 0, 2 and 3, so the header needs at least four cells.
        /// </summary>
        private void grdNormasProductoClasificacionFootable()
        {
            if (grdNormasProducto.Rows.Count > 0)
            {
                grdNormasProducto.HeaderRow.TableSection = TableRowSection.TableHeader;

                TableCellCollection cells = grdNormasProducto.HeaderRow.Cells;
                cells[0].Attributes.Add("data-class", "expan");
                cells[0].Attributes.Add("data-toggle", "true");
                cells[2].Attributes.Add("data-hide", "phone,tablet");
                cells[3].Attributes.Add("data-hide", "phone,tablet");
            }
        }

        /// <summary>
        /// Only places the product grid header in a thead section when the grid has rows.
        /// </summary>
        private void grdProductosFootable()
        {
            if (grdProductos.Rows.Count > 0)
            {
                grdProductos.HeaderRow.TableSection = TableRowSection.TableHeader;

                TableCellCollection cells = grdProductos.HeaderRow.Cells;
            }
        }

        /// <summary>
        /// Works like the norms version but hides columns 3 and 4 of the kit grid, so that header
        /// needs at least five cells.
        /// </summary>
        private void grdSubProductoClasificacionClasificacionFootable()
        {
            if (grdSubProductoClasificacion.Rows.Count > 0)
            {
                grdSubProductoClasificacion.HeaderRow.TableSection = TableRowSection.TableHeader;

                TableCellCollection cells = grdSubProductoClasificacion.HeaderRow.Cells;
                cells[0].Attributes.Add("data-class", "expan");
                cells[0].Attributes.Add("data-toggle", "true");
                cells[3].Attributes.Add("data-hide", "phone,tablet");
                cells[4].Attributes.Add("data-hide", "phone,tablet");
            }
        }

        /// <summary>
        /// Places the Profepa grid header in a thead; its column marks come from tableSelection
        /// with layout 4.
        /// </summary>
        private void grdProfepaFootable()
        {
            if (grdProfepa.Rows.Count > 0)
            {
                grdProfepa.HeaderRow.TableSection = TableRowSection.TableHeader;
            }
        }

        /// <summary>
        /// Saves a catalog description for the table id held in hfTabla, then reloads only the
        /// dropdown for that catalog, from 1 for sizes through 10 for application types, as the
        /// switch maps. Any other id saves but reloads nothing. An empty or non-numeric hfTabla
        /// makes Int32.Parse throw, and nothing here catches it.
        /// </summary>
        protected void btnActualizarCatalogo_Click(object sender, EventArgs e)
        {
            clsMELVIFEN_Prc_ProductoClasificacion r = new clsMELVIFEN_Prc_ProductoClasificacion();
            r.ID_Tabla = Int32.Parse(hfTabla.Value);
            r.Descripcion = txtDescripcionCatalogo.Text.Trim();
            r.BaseDeDatos = Session["sBase"].ToString();
            r.ActualizaCatalogo();

            switch (r.ID_Tabla)
            {
                case 1:
                    clsMELVIFEN_Combo_Extensiones.Tallas_CargaCombo(ddl_Talla);
                    break;
                case 2:
                    clsMELVIFEN_Combo_Extensiones.Genero_CargaCombo(ddl_Genero);
                    break;
                case 3:
                    clsMELVIFEN_Combo_Extensiones.Corte_CargaCombo(ddl_Corte);
                    break;
                case 4:
                    clsMELVIFEN_Combo_Extensiones.Forro_CargaCombo(ddl_Forro);
                    break;
                case 5:
                    clsMELVIFEN_Combo_Extensiones.Suela_CargaCombo(ddl_Suela);
                    break;
                case 6:
                    clsMELVIFEN_Combo_Extensiones.Uso_CargaCombo(ddl_Uso);
                    break;
                case 7:
                    clsMELVIFEN_Combo_Extensiones.ParteCubre_CargaCombo(ddl_PartesCubre);
                    break;
                case 8:
                    clsMELVIFEN_Combo_Extensiones.SistemaFabricacion_CargaCombo(ddl_SistemaFabricacion);
                    break;
                case 9:
                    clsMELVIFEN_Combo_Extensiones.Tejido_CargaCombo(ddl_TipoTejido);
                    break;
                case 10:
                    clsMELVIFEN_Combo_Extensiones.TipoAplicacion_CargaCombo(ddl_TipoAplicacion);
                    break;
            }

        }
        #endregion

        /// <summary>
        /// Selecting a product stores its key and row index in Session and redirects to this same
        /// page. The next request is therefore a first load, and Page_Load shows that product
        /// through MuestraClasificacion. CommandSource must be a Button, because the row is found
        /// through its naming container.
        /// </summary>
        protected void grdProductos_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Select")
            {
                if (Session["ID_Producto"] != null)
                {
                    Session["ID_Producto"] = e.CommandArgument.ToString().Trim();
                }
                else
                {
                    Session.Add("ID_Producto", e.CommandArgument.ToString().Trim());
                }
                GridViewRow row = (GridViewRow)((Button)e.CommandSource).NamingContainer;
                Session["RowIndex"] = row.RowIndex;
                Response.Redirect("MELVIFEN_Prc_Clasificacion.aspx");
            }
        }

        /// <summary>
        /// Define que columnas del grid se ocultan en telefono y tablet segun el tipo indicado.
        /// </summary>
        /// <param name="grv"></param>
        /// <param name="tipo"></param>
        public void tableSelection(GridView grv, int tipo)
        {
            // Places the header in a thead and adds data-toggle, data-class and data-hide
            // attributes by layout. Layout 1 hides column 3 on phones. Layout 2, for norms, hides
            // columns 2 and 3 on phones. Layout 3, for kits, hides columns 1 and 2. Layout 4, for
            // Profepa, hides column 3 on phones and columns 4 and 5 on phones and tablets. Other
            // values only set the thead. A header with too few cells throws inside the try, and
            // the message is shown as an error instead of ending the request.
            try
            {
                if (grv.Rows.Count > 0)
                {
                    grv.HeaderRow.TableSection = TableRowSection.TableHeader;

                    TableCellCollection cells = grv.HeaderRow.Cells;
                    switch (tipo)
                    {
                        case 1:
                            cells[0].Attributes.Add("data-toggle", "true");
                            cells[0].Attributes.Add("data-class", "expand");
                            cells[3].Attributes.Add("data-hide", "phone");
                            break;
                        case 2:
                            cells[0].Attributes.Add("data-toggle", "true");
                            cells[0].Attributes.Add("data-class", "phone,tablet");
                            cells[2].Attributes.Add("data-hide", "phone");
                            cells[3].Attributes.Add("data-hide", "phone");
                            break;
                        case 3:
                            cells[0].Attributes.Add("data-toggle", "true");
                            cells[0].Attributes.Add("data-class", "phone");
                            cells[1].Attributes.Add("data-hide", "phone");
                            cells[2].Attributes.Add("data-hide", "phone");
                            break;
                        case 4:
                            cells[0].Attributes.Add("data-toggle", "true");
                            cells[0].Attributes.Add("data-class", "phone,tablet");
                            cells[3].Attributes.Add("data-hide", "phone");
                            cells[4].Attributes.Add("data-hide", "phone,tablet");
                            cells[5].Attributes.Add("data-hide", "phone,tablet");
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);
            }
        }

        #region --[Buscar_Alianza]--

        /// <summary>
        /// Searches products by the text in txtBuscaSubProducto and binds the result to
        /// ddlSubProductos, showing Prd_Descripcion and posting ID_Producto. With the default
        /// AppendDataBoundItems, binding replaces the previous items.
        /// </summary>
        private void BuscaSubProducto()
        {
            clsMELVIFEN_Prc_ProductoClasificacion oproductoConcentrado = new clsMELVIFEN_Prc_ProductoClasificacion();
            oproductoConcentrado.BaseDeDatos = Session["sBase"].ToString().Trim();
            oproductoConcentrado.prd_busqueda = txtBuscaSubProducto.Value.Trim();
            ddlSubProductos.DataSource = oproductoConcentrado.BuscarProductos();
            ddlSubProductos.DataTextField = "Prd_Descripcion";
            ddlSubProductos.DataValueField = "ID_Producto";
            ddlSubProductos.DataBind();

            oproductoConcentrado = null;
        }

        #endregion

        #region --[Agrega_Producto]--

        /// <summary>
        /// Validates the new sub-product modal and saves the product in WMS. It then creates the
        /// product in SIR, using the country id looked up by name. On success the new key is
        /// searched so it appears in ddlSubProductos. The checks stop at the first failure.
        /// </summary>
        protected void btnGuardaProductoNuevo_Click(object sender, EventArgs e)
        {
            string js;
            // A parent product must already be loaded; its key is read from txtClaveProducto.
            if (txtClaveProducto.Value.Trim().Length == 0)
            {
                // The postback closes the modal, so every outcome registers script that opens
                // #modAgregaProducto again alongside the message.
                js = "$('#modAgregaProducto').modal();\r\n";
                clsMELVIFEN_Utils.registraScript(this, js);
                clsMELVIFEN_Utils.muestraError(this, "No se puede generar un nuevo sub producto si no se ha seleccionado un producto");
                return;
            }

            if (txtClaveProductoNuevo.Text.Trim().Length == 0)
            {
                js = "$('#modAgregaProducto').modal();\r\n";
                clsMELVIFEN_Utils.registraScript(this, js);
                clsMELVIFEN_Utils.muestraError(this, "La clave del producto es un dato requerido");
                return;
            }

            if (txtDescripcionProductoNuevo.Text.Trim().Length == 0)
            {
                js = "$('#modAgregaProducto').modal();\r\n";
                clsMELVIFEN_Utils.registraScript(this, js);
                clsMELVIFEN_Utils.muestraError(this, "La descripcion del producto es un dato requerido");
                return;
            }

            if (ddlPaisOrigenProductoNuevo.SelectedItem.Value == "-1")
            {
                js = "$('#modAgregaProducto').modal();\r\n";
                clsMELVIFEN_Utils.registraScript(this, js);
                clsMELVIFEN_Utils.muestraError(this, "El pais de origen del producto es un dato requerido");
                return;
            }
            if (txtEstiloProductoNuevo.Text.Trim().Length == 0)
            {
                js = "$('#modAgregaProducto').modal();\r\n";
                clsMELVIFEN_Utils.registraScript(this, js);
                clsMELVIFEN_Utils.muestraError(this, "El estilo del producto es un dato requerido");
                return;
            }

            if (txtEANProductoNuevo.Text.Trim().Length == 0)
            {
                js = "$('#modAgregaProducto').modal();\r\n";
                clsMELVIFEN_Utils.registraScript(this, js);
                clsMELVIFEN_Utils.muestraError(this, "El EAN del producto es un dato requerido");
                return;
            }

            if (ddlTallaProductoNuevo.SelectedItem.Value == "-1")
            {
                js = "$('#modAgregaProducto').modal();\r\n";
                clsMELVIFEN_Utils.registraScript(this, js);
                clsMELVIFEN_Utils.muestraError(this, "La Talla del producto es un dato requerido");
                return;
            }

            clsMELVIFEN_Cat_Producto oProducto = new clsMELVIFEN_Cat_Producto();
            oProducto.BasedeDatos = Session["sBase"].ToString();
            oProducto.Prd_ClaveProducto = txtClaveProductoNuevo.Text;
            oProducto.Prd_Descripcion = txtDescripcionProductoNuevo.Text;
            oProducto.ID_Pais = ddlPaisOrigenProductoNuevo.SelectedItem.Value;
            oProducto.prd_EAN = txtEANProductoNuevo.Text;
            // The size is saved by the list's display text, while the country uses the item value.
            oProducto.prd_Talla = ddlTallaProductoNuevo.SelectedItem.Text;
            oProducto.Prd_Modelo = txtEstiloProductoNuevo.Text;
            oProducto.Tipo = "1";
            oProducto.ID_PersonaUsuario = Int32.Parse(Session["id_Persona"].ToString());
            
            DataSet ds = oProducto.GuardaProducto();

            // GuardaProducto reports through its first row: Error 0 means saved, and anything else
            // shows ErrorDesc. A dataset without that table or row throws, and nothing here
            // catches it.
            if (int.Parse(ds.Tables[0].Rows[0]["Error"].ToString()) == 0)
            {
                WSClasificacionWMSaSIR oSIR = new WSClasificacionWMSaSIR();
                // SIR gets a different country id from WMS. The country is looked up by its
                // displayed name with search type 2, and the ID_PaisAepto column of the first row
                // is sent.
                clsMELVIFEN_Cat_Pais opaisAepto = new clsMELVIFEN_Cat_Pais();
                opaisAepto.Pai_Descripcion = ddlPaisOrigenProductoNuevo.SelectedItem.Text;
                opaisAepto.ID_Pais = "";
                opaisAepto.TipoBusqueda = 2;
                opaisAepto.BasedeDatos = Session["sBase"].ToString();
                // Without Id_Persona in Session, a fixed id of 27 is used for this lookup.
                opaisAepto.ID_PersonaUsuario = Session["Id_Persona"] != null ? Int32.Parse(Session["Id_Persona"].ToString()) : 27;
                DataSet dspaisAepto = opaisAepto.CargaPais();
                oSIR.sParte = txtClaveProductoNuevo.Text;                
                oSIR.nIdPaisOriDest01 = int.Parse(dspaisAepto.Tables[0].Rows[0]["ID_PaisAepto"].ToString());
                oSIR.sDescripcionAA = txtDescripcionProductoNuevo.Text;
                // The tariff fraction sent for the new part is whatever the main form's
                // preclasificación box holds, which may be empty.
                oSIR.sFraccion = txtPreclasificacion.Value;
                oSIR.sCliente = Session["sClienteContable"].ToString().Trim();
                string soi = oSIR.Crear();
                // As with Actualizar in the save handler, any answer other than "0" is treated as
                // a failure and shown with the returned text.
                if (soi.Trim() != "0")
                {
                    js = "$('#modAgregaProducto').modal();\r\n";
                    clsMELVIFEN_Utils.registraScript(this, js);
                    clsMELVIFEN_Utils.muestraError(this, "No se realizo el intercambio correctamente por:" + soi);
                }
                else
                {
                    txtBuscaSubProducto.Value = txtClaveProductoNuevo.Text;
                    BuscaSubProducto();
                    js = "$('#modAgregaProducto').modal();\r\n";
                    clsMELVIFEN_Utils.registraScript(this, js);
                    clsMELVIFEN_Utils.muestraExito(this, "Datos guardados");
                }

                oSIR = null; 

            }
            else
            {
                js = "$('#modAgregaProducto').modal();\r\n";
                clsMELVIFEN_Utils.registraScript(this, js);
                clsMELVIFEN_Utils.muestraError(this, "No se guardo el producto por: " + Environment.NewLine + ds.Tables[0].Rows[0]["ErrorDesc"].ToString());
                return;
            }

            oProducto = null;
        }
        #endregion


    }
}
