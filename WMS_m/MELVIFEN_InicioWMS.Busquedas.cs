/*
 * Handles the search and row-selection events of the start page in two parallel flows,
 * classification and verification. Each flow lists distinct control numbers, shows the invoices of
 * each control in a nested grid, and loads the products and route of a chosen control or invoice.
 * Picking a product then redirects to the matching detail page. Handlers share state only through
 * Session: they read the database, customs and account keys, and write the selected control,
 * invoice, product key and result datasets. A control or invoice has to be picked first, because
 * that fills the labels a later product click copies back into session.
 */
namespace WMS_m
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web;
    using System.Web.Services;

    /// <summary>
    /// Clase que implementa lo necesario para traer información de BDs y permitir gestions básicas.
    /// </summary>
    public partial class MELVIFEN_InicioWMS : System.Web.UI.Page
    {
        /// <summary>
        /// Reloads the unclassified-product data and the page script, but only after the same
        /// account and customs checks the other guarded handlers use.
        /// </summary>
        protected void imgMELVIFEN_btnAceptarBusqueda_Click(object sender, ImageClickEventArgs e)
        {
            try
            {
                // Most handlers open with these two checks. An account must be in session, and the
                // customs value must exist and not be "0", which the message treats as nothing
                // selected. If a check fails, the error is shown and the handler returns before
                // touching any data.
                if (Session["sClienteContable"] == null) { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta..."); return; }
                if (Session["sBaseAduana"] == null || Session["sBaseAduana"].ToString() == "0") { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana..."); return; }
                CargaProductoSinClasificar();
                CargaScript();
            }
            catch (Exception ex) { clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message); }
        }
        /// <summary>
        /// Selects a control number in the verification grid. It loads that control's products and
        /// optimal route, then stores the selection for later product clicks.
        /// </summary>
        protected void grdVerificacionControl_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (Session["sClienteContable"] == null) { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta..."); return; }
                if (Session["sBaseAduana"] == null || Session["sBaseAduana"].ToString() == "0") { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana..."); return; }
                clsMELVIFEN_Prc_ProductoVerificacion prod = new clsMELVIFEN_Prc_ProductoVerificacion();

                // CommandArgument is split on '|' and only the first part is used. For example,
                // "123|ABC" gives control "123", and an argument without '|' is taken whole.
                string[] arrNumControl = e.CommandArgument.ToString().Split(new char[] { '|' });

                prod.NumeroControl = arrNumControl[0].ToString().Trim();
                prod.Aduana = Session["sBaseAduana"].ToString();

                // A whole control is selected here, not one invoice, so the invoice in session and
                // in the labels and document fields is blanked. Otherwise an earlier invoice would
                // stay attached to the new control.
                Session["sNumeroControl"] = prod.NumeroControl;
                Session["sFactura"] = String.Empty;
                lblControlVerificacion.Text = prod.NumeroControl;
                lblFacturaVerificacion.Text = String.Empty;
                txtControlDoc.Value = prod.NumeroControl;
                txtFacturaDoc.Value = String.Empty;
                txtProductoDoc.Value = String.Empty;

                // The full dataset and its first table are kept under separate session keys,
                // presumably for paging. Both must be refreshed together so they describe the same
                // control.
                DataSet dsProdVerificacion = prod.BuscarProductosVerficacion();
                Session["dsProductosVerificacion"] = dsProdVerificacion;
                Session["dsPaginacionV"] = dsProdVerificacion.Tables[0];

                grdProductoControlVerificacion.DataSource = dsProdVerificacion.Tables[0];
                grdProductoControlVerificacion.DataBind();

                CuentaElementosVerificacion(dsProdVerificacion);

                // An empty invoice argument asks for the route of the whole control. The untrimmed
                // first part is passed here, while the trimmed value goes to the product query.
                DataSet dsRutaOptimaVerificacion = prod.RutaOptima(arrNumControl[0].ToString(), String.Empty);
                // A result whose first column is named "Error" is treated as a failure. The grid
                // is then bound with no source assigned, so it shows no rows instead of the error
                // table.
                if (dsRutaOptimaVerificacion.Tables[0].Columns[0].ColumnName == "Error") { grdRutaOptimaVerificacion.DataBind(); }
                else { grdRutaOptimaVerificacion.DataSource = dsRutaOptimaVerificacion; grdRutaOptimaVerificacion.DataBind(); }

                // Every verification handler re-applies these four grid/number pairs (5 to 8)
                // after rebinding, and the classification handlers use 1 to 4.
                tableSelection(grdVerificacionControl, 5);
                tableSelection(grdProductoControlVerificacion, 6);
                tableSelection(grdRutaOptimaVerificacion, 7);
                tableSelection(grdProductoVerifica, 8);
            }
            catch (Exception ex) { clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message); }
        }
        /// <summary>
        /// Switches the session database name to a fixed value, then reloads unclassified products
        /// and verification items. Unlike the search handlers, it does not check the account or
        /// customs selection first.
        /// </summary>
        protected void imgBrilatix_Click(object sender, ImageClickEventArgs e)
        {
            try
            {
                Session["sBase"] = "FH_BRILATIX";
                CargaProductoSinClasificar();
                GeneraPartidasVerificacion();
                CargaScript();
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Same sequence as the previous handler with a different fixed database name. Any failure
        /// is reported with the "Revisar" message.
        /// </summary>
        protected void imgLorrenia_Click(object sender, ImageClickEventArgs e)
        {
            try
            {
                Session["sBase"] = "FH_LORRENIA";
                CargaProductoSinClasificar();
                GeneraPartidasVerificacion();
                CargaScript();
            }
            catch (Exception ex) { clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message); }
        }
        /// <summary>
        /// Same sequence again for a third fixed database name.
        /// </summary>
        protected void imgSolterio_Click(object sender, ImageClickEventArgs e)
        {
            try
            {
                Session["sBase"] = "FH_SOLTERIO";
                CargaProductoSinClasificar();
                GeneraPartidasVerificacion();
                CargaScript();
            }
            catch (Exception ex) { clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message); }
        }
        /// <summary>
        /// Handles the "Select" command of a classification control row. It loads that control's
        /// products and route, and stores them for the product-level handler.
        /// </summary>
        protected void grdClasificacionControl_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (Session["sClienteContable"] == null) { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta..."); return; }
                if (Session["sBaseAduana"] == null || Session["sBaseAduana"].ToString() == "0") { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana..."); return; }
                if (e.CommandName == "Select")
                {
                    // The clicked button's naming container is its GridViewRow. Its RowIndex looks
                    // up the "NumeroControl" data key, so the grid's data keys must include that
                    // field or the lookup throws.
                    Button btn = (Button)e.CommandSource;
                    GridViewRow gvr = (GridViewRow)btn.NamingContainer;
                    clsMELVIFEN_Prc_ProductoClasificacion prod = new clsMELVIFEN_Prc_ProductoClasificacion();
                    prod.cla_NumeroControl = grdClasificacionControl.DataKeys[gvr.RowIndex]["NumeroControl"].ToString().Trim();
                    prod.Aduana = Session["sBaseAduana"].ToString();

                    Session["sNumeroControl"] = prod.cla_NumeroControl;
                    Session["sFactura"] = String.Empty;
                    lblControlClasificacion.Text = prod.cla_NumeroControl;
                    lblFacturaClasificacion.Text = String.Empty;
                    txtControlDoc.Value = prod.cla_NumeroControl;
                    txtFacturaDoc.Value = String.Empty;
                    txtProductoDoc.Value = String.Empty;

                    // The result goes to session under two keys. "dsProductosClasificacion" is the
                    // one the product row handler reads back, and "dsPaginacion" holds just the
                    // first table.
                    DataSet dsClasificacion = prod.ConsultaProductoClasificacion();

                    Session["grdProductoControlClasificacion"] = dsClasificacion;
                    Session["dsPaginacion"] = dsClasificacion.Tables[0];

                    // Element counts are computed from the freshly loaded dataset before the grids
                    // are bound.
                    CuentaElementosClasificacion(dsClasificacion);

                    // The route is requested for the whole control with an empty invoice. A result
                    // with an "Error" first column leaves the route grid empty.
                    DataSet dsRutaOptima = prod.RutaOptima(prod.cla_NumeroControl, String.Empty);
                    if (dsRutaOptima.Tables[0].Columns[0].ColumnName == "Error") { grdRutaOptimaClasificacion.DataBind(); }
                    else { grdRutaOptimaClasificacion.DataSource = dsRutaOptima; grdRutaOptimaClasificacion.DataBind(); }

                    Session["dsProductosClasificacion"] = dsClasificacion;
                    grdProductoControlClasificacion.DataSource = dsClasificacion;
                    grdProductoControlClasificacion.DataBind();

                    tableSelection(grdClasificacionControl, 1);
                    tableSelection(grdProductoControlClasificacion, 2);
                    tableSelection(grdRutaOptimaClasificacion, 3);
                    tableSelection(grdProducto, 4);
                }
            }
            catch (Exception ex) { clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message); }
        }
        /// <summary>
        /// Handles a product click in the classification list. It copies the current selection and
        /// navigation filters into session, then redirects to the classification page.
        /// </summary>
        protected void grdProductoControlClasificacion_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (Session["sClienteContable"] == null) { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta..."); return; }
                if (Session["sBaseAduana"] == null || Session["sBaseAduana"].ToString() == "0") { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana..."); return; }
                if (e.CommandName == "Select")
                {
                    // Both branches leave the trimmed CommandArgument as the selected product key.
                    // Add is used only when the key is missing.
                    if (Session["ID_Producto"] != null)
                    {
                        Session["ID_Producto"] = e.CommandArgument.ToString().Trim();
                    }
                    else
                    {
                        Session.Add("ID_Producto", e.CommandArgument.ToString().Trim());
                    }

                    // The labels hold the control and invoice chosen earlier. An empty label
                    // leaves the previous session value untouched rather than clearing it.
                    if (lblFacturaClasificacion.Text.Trim().Length > 0) { Session["sFactura"] = lblFacturaClasificacion.Text.Trim(); }
                    if (lblControlClasificacion.Text.Trim().Length > 0) { Session["sNumeroControl"] = lblControlClasificacion.Text.Trim(); }

                    Button btn = (Button)e.CommandSource;
                    GridViewRow gvr = (GridViewRow)btn.NamingContainer;
                    DataSet ds = (System.Data.DataSet)Session["dsProductosClasificacion"];
                    // The clicked row's index is saved so the next page knows which position in
                    // the product list was chosen.
                    Session["RowIndex"] = gvr.RowIndex;

                    // Builds a comma-separated description of the checked filters. For example, if
                    // only the first two boxes are checked, "Primera Vez, Confirmó Previo," is
                    // built. If only "Con Clasificación" is checked, Trim removes the leading
                    // space and leaves "Con Clasificación,".
                    string dato = ((chkPrimeraVez.Checked ? "Primera Vez," : "") +
                               (chkPrevio.Checked ? " Confirmó Previo," : "") +
                               (chkClasificados.Checked ? " Con Clasificación," : "") +
                               (chkConfirmados.Checked ? " Con Confirmación," : "") +
                               (chkDiscrepancia.Checked ? " Con Discrepancia," : "")).Trim();

                    // Drops the trailing comma, so "Primera Vez, Confirmó Previo," becomes
                    // "Primera Vez, Confirmó Previo". With no box checked the string is empty and
                    // Substring is skipped, which avoids a negative length.
                    dato = (dato.Length > 0) ? dato.Substring(0, dato.Length - 1) : "";

                    Session["sNavegacion"] = dato;

                    // The current product table is copied to the key used for the list to
                    // classify, only when one was loaded. Without a loaded table the old value
                    // under that key stays.
                    if (Session["dsPaginacion"] != null)
                        Session["dsProductosClasificar"] = (System.Data.DataTable)Session["dsPaginacion"];


                    // Navigation happens last, so every session value above is already set when
                    // the classification page loads.
                    Response.Redirect("MELVIFEN_Prc_Clasificacion.aspx");
                }
            }
            catch (Exception ex) { clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message); }
        }

        /// <summary>
        /// Page method for client calls. Being static, it has no page instance and reads the
        /// database name through HttpContext.Current, which works because EnableSession is set;
        /// "sBase" must already be in session. It returns at most 20 products of the given control.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static List<Producto> Producto_Disponible_WS(string numControl)
        {
            int iCant = 0;
            List<Producto> lProd = new List<Producto>();
            clsMELVIFEN_Prc_ProductoClasificacion ProductoXClasificar = new clsMELVIFEN_Prc_ProductoClasificacion();
            ProductoXClasificar.BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
            ProductoXClasificar.prd_numcontrol = numControl;

            // The argument 2 is passed to the lookup as it stands. Only the first table of the
            // result is read.
            System.Data.DataSet ds = ProductoXClasificar.BuscaClasificacionProducto(2);

            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                iCant++;
                Producto p = new Producto();
                p.asignaValores(dr);
                lProd.Add(p);
                // The counter is raised before the test, so the loop stops right after the 20th
                // product is added. For example, at the 20th row iCant becomes 20, which is
                // greater than 19, so it breaks.
                if (iCant > 19) { break; }
            }
            return lProd;
        }

        /// <summary>
        /// Searches classification controls by the entered text. It fills the control grid with one
        /// row per distinct control, and binds each row's nested invoice grid to the rows of that
        /// control.
        /// </summary>
        protected void imgBuscarOrdenControl_Click(object sender, ImageClickEventArgs e)
        {
            try
            {
                if (Session["sClienteContable"] == null) { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta..."); return; }
                if (Session["sBaseAduana"] == null || Session["sBaseAduana"].ToString() == "0") { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana..."); return; }
                var gvr = default(GridViewRow);
                var grdFacturas = default(GridView);
                var result = default(EnumerableRowCollection<DataRow>);
                DataTable dt = null;
                clsMELVIFEN_Prc_ProductoClasificacion prod = new clsMELVIFEN_Prc_ProductoClasificacion();
                // Database, customs and customs key are all read from session. If the customs key
                // is missing, ToString throws and the catch shows the error.
                prod.BaseDeDatos = Session["sBase"].ToString();
                prod.Busqueda = txtBuscarOrdenControl.Value.Trim();
                prod.Aduana = Session["sBaseAduana"].ToString();
                prod.Clave = Session["sClaveAduana"].ToString();
                DataSet ds = prod.ConsultaControlesClasificacion();
                Session["dsControlesC"] = ds;
                // Counts distinct control numbers without the placeholder row. For example,
                // controls A, A, B and "Sin Número Control" give a label of "(2)".
                var dis = ds.Tables[0].DefaultView.ToTable(true, new string[] { "NumeroControl" }).AsEnumerable().Where(r => r.Field<string>("NumeroControl") != "Sin Número Control");

                lblNumeroControlesC.Text = "(" + dis.Count() + ")";

                if (ds.Tables.Count > 0)
                {
                    // The parent grid gets the distinct controls, and here the placeholder is
                    // kept. Invoices without a control therefore still appear under their own row.
                    grdClasificacionControl.DataSource = ds.Tables[0].DefaultView.ToTable(true, new string[] { "NumeroControl" });
                    grdClasificacionControl.DataBind();

                    foreach (GridViewRow gvr_loopVariable in grdClasificacionControl.Rows)
                    {
                        gvr = gvr_loopVariable;
                        grdFacturas = (GridView)gvr.FindControl("grdFacturaControl");
                        dt = null;
                        if (ds.Tables.Count > 0)
                        {
                            // The grid HTML-encodes the first cell's text, so it is decoded first.
                            // Otherwise an accented value such as the placeholder would not equal
                            // the raw field.
                            result = ds.Tables[0].AsEnumerable().Where(r => r.Field<string>("NumeroControl") == HttpUtility.HtmlDecode(gvr.Cells[0].Text));
                            if (result.Count() > 0)
                            {
                                // CopyToDataTable throws on an empty sequence, so it runs only
                                // when at least one row matched.
                                dt = result.CopyToDataTable();
                            }
                            if (dt != null)
                            {
                                grdFacturas.DataSource = dt;
                            }
                        }
                        // The nested grid is bound even when no rows matched. With no source
                        // assigned it renders empty.
                        grdFacturas.DataBind();
                    }
                }
                else
                {
                    // With no tables, the grid is bound without a source, so it shows nothing.
                    grdClasificacionControl.DataBind();
                }

                tableSelection(grdClasificacionControl, 1);
                tableSelection(grdProductoControlClasificacion, 2);
                tableSelection(grdRutaOptimaClasificacion, 3);
                tableSelection(grdProducto, 4);
            }
            catch (Exception ex) { clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message); }
        }
        /// <summary>
        /// Handles a click on an invoice in a classification control's nested grid. It loads that
        /// invoice's products and makes the invoice and control the current selection.
        /// </summary>
        protected void grdFacturaControl_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (Session["sClienteContable"] == null) { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta..."); return; }
                if (Session["sBaseAduana"] == null || Session["sBaseAduana"].ToString() == "0") { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana..."); return; }
                if (e.CommandName == "Select")
                {
                    string[] arrArgumentos;
                    // The argument is expected as "invoice|control". A value without '|' leaves
                    // only one part, and indexing the second one throws.
                    arrArgumentos = e.CommandArgument.ToString().Split(new char[] { '|' });
                    clsMELVIFEN_Prc_ProductoClasificacion prod = new clsMELVIFEN_Prc_ProductoClasificacion();
                    prod.BaseDeDatos = Session["sBase"].ToString();
                    prod.Aduana = Session["sBaseAduana"].ToString();

                    prod.cla_Factura = arrArgumentos[0].Trim();
                    // A control part containing "Control" is the placeholder and becomes an empty
                    // control. For example, "F1|Sin Número Control" gives invoice "F1" and control
                    // "".
                    prod.prd_numcontrol = (arrArgumentos[1].Contains("Control")) ? "" : arrArgumentos[1].Trim();
                    prod.cla_NumeroControl = (arrArgumentos[1].Contains("Control")) ? "" : arrArgumentos[1].Trim();

                    Session["sFactura"] = prod.cla_Factura;
                    Session["sNumeroControl"] = prod.prd_numcontrol;
                    lblControlClasificacion.Text = prod.prd_numcontrol;
                    lblFacturaClasificacion.Text = prod.cla_Factura;
                    txtControlDoc.Value = prod.prd_numcontrol;
                    txtFacturaDoc.Value = prod.cla_Factura;
                    txtProductoDoc.Value = string.Empty;

                    // Products are looked up by invoice and control. No route is requested here,
                    // so the route grid keeps what it showed before.
                    DataSet dsClasificacion = prod.ConsultaProductoClasificacion();

                    CuentaElementosClasificacion(dsClasificacion);

                    grdProductoControlClasificacion.DataSource = dsClasificacion.Tables[0];
                    grdProductoControlClasificacion.DataBind();

                    // The same session keys as a control selection are refreshed, so a later
                    // product click reads this invoice's products.
                    Session["dsProductosClasificacion"] = (System.Data.DataSet)dsClasificacion;
                    Session["dsPaginacion"] = dsClasificacion.Tables[0];
                    
                    // The label shows the row count of the first table, for example "(12)" for
                    // twelve products.
                    lblNumeroProductos.Text = "(" + dsClasificacion.Tables[0].Rows.Count + ")";

                    tableSelection(grdClasificacionControl, 1);
                    tableSelection(grdProductoControlClasificacion, 2);
                    tableSelection(grdRutaOptimaClasificacion, 3);
                    tableSelection(grdProducto, 4);
              }
            }
            catch (Exception ex) { clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message); }
        }
        /// <summary>
        /// Handles a click on an invoice in a verification control's nested grid. It loads that
        /// invoice's products and route.
        /// </summary>
        protected void grdFacturaVerificacion_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (Session["sClienteContable"] == null) { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta..."); return; }
                if (Session["sBaseAduana"] == null || Session["sBaseAduana"].ToString() == "0") { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana..."); return; }

                if (e.CommandName == "Select")
                {

                    string[] arrArgumentos;
                    arrArgumentos = e.CommandArgument.ToString().Split(new char[] { '|' });
                    clsMELVIFEN_Prc_ProductoVerificacion prod = new clsMELVIFEN_Prc_ProductoVerificacion();
                    prod.Aduana = Session["sBaseAduana"].ToString();

                    prod.Factura = arrArgumentos[0].Trim();
                    // Unlike the classification flow, the control part is used as given, even when
                    // it is the placeholder.
                    prod.NumeroControl = arrArgumentos[1].Trim();

                    Session["sFactura"] = prod.Factura;
                    Session["sNumeroControl"] = prod.NumeroControl;
                    lblControlVerificacion.Text = prod.NumeroControl;
                    lblFacturaVerificacion.Text = prod.Factura;
                    txtControlDoc.Value = prod.NumeroControl;
                    txtFacturaDoc.Value = prod.Factura;
                    txtProductoDoc.Value = string.Empty;

                    DataSet dsProdVerificacion = prod.BuscarProductosVerficacion();
                    Session["dsProductosVerificacion"] = dsProdVerificacion;
                    Session["dsPaginacionV"] = dsProdVerificacion.Tables[0];

                    grdProductoControlVerificacion.DataSource = dsProdVerificacion.Tables[0];
                    grdProductoControlVerificacion.DataBind();

                    CuentaElementosVerificacion(dsProdVerificacion);

                    // The route takes the control first and the invoice second, both untrimmed
                    // from the split argument.
                    DataSet dsRutaOptimaVerificacion = prod.RutaOptima(arrArgumentos[1], arrArgumentos[0]);
                    if (dsRutaOptimaVerificacion.Tables[0].Columns[0].ColumnName == "Error") { grdRutaOptimaVerificacion.DataBind(); }
                    else { grdRutaOptimaVerificacion.DataSource = dsRutaOptimaVerificacion; grdRutaOptimaVerificacion.DataBind(); }

                    tableSelection(grdVerificacionControl, 5);
                    tableSelection(grdProductoControlVerificacion, 6);
                    tableSelection(grdRutaOptimaVerificacion, 7);
                    tableSelection(grdProductoVerifica, 8);
                }
            }
            catch (Exception ex) { clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message); }
        }
        /// <summary>
        /// Handles a product click in the verification list. It stores the product key and the
        /// labelled selection, then redirects to the verification page.
        /// </summary>
        protected void grdProductoControlVerificacion_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (Session["sClienteContable"] == null) { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta..."); return; }
                if (Session["sBaseAduana"] == null || Session["sBaseAduana"].ToString() == "0") { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana..."); return; }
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

                    // As in classification, an empty label leaves the earlier session value in
                    // place.
                    if (lblFacturaVerificacion.Text.Trim().Length > 0) { Session["sFactura"] = lblFacturaVerificacion.Text.Trim(); }
                    if (lblControlVerificacion.Text.Trim().Length > 0) { Session["sNumeroControl"] = lblControlVerificacion.Text.Trim(); }

                    Response.Redirect("MELVIFEN_Prc_Verificacion.aspx");
                }
            }
            catch (Exception ex) { clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message); }
        }
        /// <summary>
        /// Reloads the controls to classify with fixed arguments 2 and an empty string after the
        /// usual checks.
        /// </summary>
        protected void imgBuscarProductoClasificacion_Click(object sender, ImageClickEventArgs e)
        {
            try
            {
                if (Session["sClienteContable"] == null) { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta..."); return; }
                if (Session["sBaseAduana"] == null || Session["sBaseAduana"].ToString() == "0") { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana..."); return; }

                clsMELVIFEN_Prc_ProductoClasificacion prod = new clsMELVIFEN_Prc_ProductoClasificacion();
                prod.BaseDeDatos = Session["sBase"].ToString();
                
                CargarControlesClasificar(2, string.Empty);
            }
            catch (Exception ex) { clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message); }
        }
        /// <summary>
        /// Copies the labelled control and invoice into the document fields, then reloads the
        /// verification data with argument 8.
        /// </summary>
        protected void imgBuscarProductoVerificacion_Click(object sender, ImageClickEventArgs e)
        {
            try
            {
                if (Session["sClienteContable"] == null) { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta..."); return; }
                if (Session["sBaseAduana"] == null || Session["sBaseAduana"].ToString() == "0") { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana..."); return; }

                // The fields are set before the load so it can use the current control and
                // invoice.
                txtControlDoc.Value = lblControlVerificacion.Text;
                txtFacturaDoc.Value = lblFacturaVerificacion.Text;

                #region Metodos
                CargarControlesVerificar(8);
                tableSelection(grdVerificacionControl, 5);
                tableSelection(grdProductoControlVerificacion, 6);
                tableSelection(grdRutaOptimaVerificacion, 7);
                tableSelection(grdProductoVerifica, 8);
                #endregion 
            }
            catch (Exception ex) { clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message); }
        }
        /// <summary>
        /// Looks up labelled products for the entered text and shows the first result row's
        /// "ErrorDesc" as the message. The result must contain at least one row.
        /// </summary>
        protected void imgBuscaProducto_Click(object sender, ImageClickEventArgs e)
        {
            try
            {
                if (Session["sClienteContable"] == null) { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta..."); return; }
                if (Session["sBaseAduana"] == null || Session["sBaseAduana"].ToString() == "0") { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana..."); return; }

                clsMELVIFEN_Prc_ProductoClasificacion prod = new clsMELVIFEN_Prc_ProductoClasificacion();
                prod.BaseDeDatos = Session["sBase"].ToString();
                prod.prd_busqueda = txtProductoVerificacion.Value;

                lblMensajeProductoVerificacion.InnerText = prod.BuscarProductosEtiquetados().Tables[0].Rows[0]["ErrorDesc"].ToString();
                #region Poner el cursor en campo producto
                // Clearing the field and focusing it readies the page for the next product entry.
                txtProductoVerificacion.Value = "";
                txtProductoVerificacion.Focus();
                #endregion 

                tableSelection(grdVerificacionControl, 5);
                tableSelection(grdProductoControlVerificacion, 6);
                tableSelection(grdRutaOptimaVerificacion, 7);
                tableSelection(grdProductoVerifica, 8);
            }
            catch (Exception ex) { clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message); }
        }
        /// <summary>
        /// Finds the invoice and product key for the entered product in the given box. If the
        /// product is not yet classified it redirects to classification; otherwise it shows the
        /// lookup message.
        /// </summary>
        protected void imgBuscaProductoClasificacion_Click(object sender, ImageClickEventArgs e)
        {
            try
            {
                if (Session["sClienteContable"] == null) { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta..."); return; }
                if (Session["sBaseAduana"] == null || Session["sBaseAduana"].ToString() == "0") { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana..."); return; }
                // The box number is required, because the product is searched inside that box.
                if (string.IsNullOrEmpty(txtNumeroCaja.Value.Trim())) { clsMELVIFEN_Utils.muestraError(this, "Debe introducir el Número de Caja..."); return; }

                clsMELVIFEN_Prc_ProductoClasificacion prod = new clsMELVIFEN_Prc_ProductoClasificacion();
                prod.prd_busqueda = txtProductoClasificacion.Value;
                prod.BaseDeDatos = Session["sBase"].ToString();
                prod.prd_numerocaja = txtNumeroCaja.Value.Trim();

                DataSet ds = prod.BuscaFacturaCajaProducto();


                if (ds.Tables[0].Rows.Count > 0)
                {
                   
                    // This lookup identifies an invoice, not a control, so the control number is
                    // cleared. Database nulls become null session values instead of empty strings.
                    Session["sNumeroControl"] = String.Empty;
                    Session["sFactura"] = (ds.Tables[0].Rows[0]["Imp_COMMERCIAL_INVOICE_NO"] != DBNull.Value ? ds.Tables[0].Rows[0]["Imp_COMMERCIAL_INVOICE_NO"].ToString() : null);
                    Session["ID_Producto"] = (ds.Tables[0].Rows[0]["Prd_ClaveProducto"] != DBNull.Value ? ds.Tables[0].Rows[0]["Prd_ClaveProducto"].ToString() : null);
                }
                else
                {
                    // No row means the product is not in that box, and the handler stops before
                    // the second query.
                    clsMELVIFEN_Utils.muestraError(this, "El Producto no existe en la Caja que introdujo...");
                    return;
                }
                // The same object, with its search text and box still set, runs the classification
                // check. Its first row's "ErrorDesc" decides the outcome.
                ds = prod.BuscarProductosClasificados();
                string mensaje = (ds.Tables[0].Rows[0]["ErrorDesc"].ToString());
                // A message containing "no esta clasificado" sends the user to the classification
                // page with the invoice and product key set above.
                if (mensaje.Contains("no esta clasificado")) { Response.Redirect("MELVIFEN_Prc_Clasificacion.aspx"); }
                lblMensajeProductoClasificacion.InnerText = mensaje;

                #region Poner el cursor en campo producto
                txtProductoClasificacion.Value = "";
                txtProductoClasificacion.Focus();
                #endregion 
            }

            catch (Exception ex) { clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message); }
        }
        /// <summary>
        /// Verification counterpart of the classification control search. It applies the same
        /// distinct-control grid, placeholder count and per-control invoice binding, but sets no
        /// database name.
        /// </summary>
        protected void imgBuscarControlVeficacion_Click(object sender, ImageClickEventArgs e)
        {
            try
            {
                if (Session["sClienteContable"] == null) { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta..."); return; }
                if (Session["sBaseAduana"] == null || Session["sBaseAduana"].ToString() == "0") { clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana..."); return; }
                var gvr = default(GridViewRow);
                GridView grdFacturas;
                var result = default(EnumerableRowCollection<DataRow>);
                DataTable dt = null;
                clsMELVIFEN_Prc_ProductoVerificacion prod = new clsMELVIFEN_Prc_ProductoVerificacion();
                prod.Busqueda = txtBuscarOrdenControlVerificacion.Value.Trim();
                prod.Aduana = Session["sBaseAduana"].ToString();
                prod.Clave = Session["sClaveAduana"].ToString();
                
                DataSet ds = prod.BuscarControlesVerficacion();
                Session["dsControlesV"] = ds;
                // The same count rule applies: distinct controls without "Sin Número Control". For
                // example, B, B and the placeholder give "(1)".
                var dis = ds.Tables[0].DefaultView.ToTable(true, new string[] { "NumeroControl" }).AsEnumerable().Where(r => r.Field<string>("NumeroControl") != "Sin Número Control");

                lblNumeroControlesV.Text = "(" + dis.Count() + ")";

                if (ds.Tables.Count > 0)
                {
                    grdVerificacionControl.DataSource = ds.Tables[0].DefaultView.ToTable(true, new string[] { "NumeroControl" });
                    grdVerificacionControl.DataBind();

                    foreach (GridViewRow gvr_loopVariable in grdVerificacionControl.Rows)
                    {
                        gvr = gvr_loopVariable;
                        grdFacturas = (GridView)gvr.FindControl("grdFacturaVerificacion");
                        dt = null;
                        if (ds.Tables.Count > 0)
                        {
                            // The decoded cell text is compared with each row's control number,
                            // and the matching rows become this control's invoice list.
                            result = ds.Tables[0].AsEnumerable().Where(r => r.Field<string>("NumeroControl") == HttpUtility.HtmlDecode(gvr.Cells[0].Text));
                            if (result.Count() > 0)
                            {
                                dt = result.CopyToDataTable();
                            }
                            if (dt != null)
                            {
                                grdFacturas.DataSource = dt;
                            }
                        }
                        grdFacturas.DataBind();
                    }
                }
                else
                {
                    grdVerificacionControl.DataBind();
                }

                tableSelection(grdVerificacionControl, 5);
                tableSelection(grdProductoControlVerificacion, 6);
                tableSelection(grdRutaOptimaVerificacion, 7);
                tableSelection(grdProductoVerifica, 8);
            }
            catch (Exception ex) { clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message); }
        }
    }
}
