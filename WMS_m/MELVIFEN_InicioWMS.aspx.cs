/*
 * Code-behind for a warehouse start page with tabs for classification, verification, documents and
 * distribution. Page_Load runs only on the first request: it redirects non-local plain HTTP to
 * HTTPS, picks the session database from the "Per" query value, and restores or defaults the
 * active tab from session by role. It also fills and preselects the operator list and reopens a
 * manifest when an incident is pending. Button handlers and the Cargar* helpers first check that
 * an account and a customs office are in session, then bind grids from the classification or
 * verification classes or from DataSets cached in session. They also leave values in session for
 * the pages they redirect to.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Net.Mail;

using System.Drawing;
using System.Drawing.Imaging;
using FlexCel.Core;
using FlexCel.Report;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Collections.Generic;

using System.Web.Services;


namespace WMS_m
{
    public partial class MELVIFEN_InicioWMS : System.Web.UI.Page
    {
        /// <summary>
        /// Static, so one instance is shared by every request and user in the application domain;
        /// it starts null, and the local ds in CargarControlesVerificar hides it inside that
        /// method.
        /// </summary>
        public static DataSet ds = null;
        // variables para la carga de la imagen

        private List<string> lstArchivo;

        /// <summary>
        /// Server controls used by the handlers below; the classification, catalog and verification
        /// tabs each have their own filter checkboxes and count labels, such as chkPrevio for the
        /// control list and chkPrevioP for the catalog.
        /// </summary>
        protected ImageButton imgMELVIFEN_Prc_OrdenSalidaCabEditEs;
        protected ImageButton imgMELVIFEN_PrcSeguimientoGuias;
        protected ImageButton imgMELVIFEN_btnAceptarBusqueda;
        /// <summary>
        /// Read by imgMELVIFEN_PrcSeguimientoGuias_Click and passed on as Session["ID_Producto"].
        /// </summary>
        protected HtmlInputHidden txtID_Incidencia;
        /// <summary>
        /// TabName and SubTabName carry the active tab to the client; Page_Load fills them from
        /// session, and CargarControlesVerificar reads SubTabName to choose which search box gives
        /// the product key.
        /// </summary>
        protected HiddenField TabName;
        protected HiddenField SubTabName;
        protected HiddenField hfCuenta;
        protected HiddenField hfLatitude;
        protected HiddenField hfLongitude;
        protected HiddenField hfAddress;
        protected ImageButton imgDocumentos;
        protected ImageButton imgDistribucion;
        protected ImageButton imgFotableControlC;
        protected ImageButton imgFotableCatalagoC;
        protected System.Web.UI.WebControls.Label lblNumeroControlesC;
        protected ImageButton imgBuscarOrdenControl;
        protected HtmlInputText txtBuscarOrdenControl;
        protected GridView grdClasificacionControl;
        /// <summary>
        /// Holds the product the edit buttons pass to the classification page through
        /// Session["ID_Producto"].
        /// </summary>
        protected HiddenField hfProductoControl;
        protected System.Web.UI.WebControls.Label lblNumeroProductos;
        protected System.Web.UI.WebControls.Label lblControlClasificacion;
        protected System.Web.UI.WebControls.Label lblFacturaClasificacion;
        protected HtmlInputCheckBox chkPrimeraVez;
        protected System.Web.UI.WebControls.Label lblCantidadPrimeraVez;
        protected HtmlInputCheckBox chkPrevio;
        protected System.Web.UI.WebControls.Label lblCantidadConfirmaPrevio;
        protected HtmlInputCheckBox chkClasificados;
        protected System.Web.UI.WebControls.Label lblCantidadConClasificacion;
        protected HtmlInputCheckBox chkConfirmados;
        protected System.Web.UI.WebControls.Label lblCantidadSinConfirmacion;
        protected HtmlInputCheckBox chkDiscrepancia;
        protected System.Web.UI.WebControls.Label lblCantidadConDiscrepancia;
        /// <summary>
        /// Its selected value becomes the user id in CargarControlesClasificar; an empty list falls
        /// back to 27.
        /// </summary>
        protected DropDownList ddlPersona;
        protected HtmlInputText txtCajaNaranja;
        protected ImageButton imgBuscaOrdenSalida;
        protected HtmlInputText txtBuscaOrdenSalida;
        protected HtmlGenericControl lblResultado;
        protected GridView grdProductoControlClasificacion;
        protected HtmlInputText txtNumeroCaja;
        protected HtmlInputText txtProductoClasificacion;
        protected ImageButton imgBuscaProductoClasificacion;
        protected HtmlGenericControl lblMensajeProductoClasificacion;
        protected System.Web.UI.WebControls.Label Label2;
        protected GridView grdRutaOptimaClasificacion;
        protected System.Web.UI.WebControls.Label lblNumeroProductosCat;
        protected HtmlInputCheckBox chkPrimeraVezP;
        protected System.Web.UI.WebControls.Label lblCantidadPrimeraVezCat;
        protected HtmlInputCheckBox chkPrevioP;
        protected System.Web.UI.WebControls.Label lblCantidadConfirmaPrevioCat;
        protected HtmlInputCheckBox chkClasificadosP;
        protected System.Web.UI.WebControls.Label lblCantidadConClasificacionCat;
        protected HtmlInputCheckBox chkConfirmadosP;
        protected System.Web.UI.WebControls.Label lblCantidadSinConfirmacionCat;
        protected HtmlInputCheckBox chkDiscrepanciaP;
        protected System.Web.UI.WebControls.Label lblCantidadConDiscrepanciaCat;
        protected ImageButton imgBuscaProductos;
        protected HtmlInputText txtBuscaProducto;
        protected GridView grdProducto;
        protected ImageButton imgFotableControlV;
        protected ImageButton imgFotableCatalogoV;
        protected System.Web.UI.WebControls.Label lblNumeroControlesV;
        /// <summary>
        /// txtdtp3 and txtdtp4 are the start and end dates of the verification search; either may
        /// be left empty.
        /// </summary>
        protected HtmlInputText txtdtp3;
        protected HtmlInputText txtdtp4;
        protected HtmlInputText txtBuscarOrdenControlVerificacion;
        protected ImageButton imgBuscarControlVeficacion;
        protected GridView grdVerificacionControl;
        protected System.Web.UI.WebControls.Label lblNumeroProductosV;
        protected System.Web.UI.WebControls.Label lblControlVerificacion;
        protected System.Web.UI.WebControls.Label lblFacturaVerificacion;
        protected HtmlInputCheckBox chkEtiquetados;
        protected System.Web.UI.WebControls.Label lblCantidadNoEtiquetados;
        protected HtmlInputCheckBox chkRequierUVA;
        protected System.Web.UI.WebControls.Label lblCantidadRequiereUVA;
        protected DropDownList ddlPersonaVerifico;
        protected HtmlInputText txtBuscarVerficacion;
        protected ImageButton imgBuscarProductoVerificacion;
        protected HtmlGenericControl lblResultadoVerificacion;
        protected GridView grdProductoControlVerificacion;
        protected HtmlInputText txtProductoVerificacion;
        protected ImageButton imgBuscaProducto;
        protected HtmlGenericControl lblMensajeProductoVerificacion;
        protected System.Web.UI.WebControls.Label lblRutaOptimaClasificacion;
        protected GridView grdRutaOptimaVerificacion;
        protected System.Web.UI.WebControls.Label lblNumeroProductosVCat;
        protected HtmlInputCheckBox chkEtiquetadosV;
        protected System.Web.UI.WebControls.Label lblCantidadNoEtiquetadosCat;
        protected HtmlInputCheckBox chkRequierUVAV;
        protected System.Web.UI.WebControls.Label lblCantidadRequiereUVACat;
        protected ImageButton imgProductoVerifica;
        protected HtmlInputText txtProductoVerifica;
        protected GridView grdProductoVerifica;
        protected HtmlInputText txtControlDoc;
        protected ImageButton imgBuscarControlDoc;
        protected HtmlInputText txtFacturaDoc;
        protected ImageButton imgBuscarFacturaDoc;
        protected HtmlInputText txtBultoDoc;
        protected HtmlInputText txtProductoDoc;
        protected ImageButton imgBuscarProductoDoc;
        protected HtmlInputText txtTicketSalidaDoc;
        protected ImageButton imgBuscarTicketSalidaDoc;
        protected HtmlTextArea txtNotasDoc;
        protected HtmlButton btnBuscarArchivos;
        protected HtmlInputFile fuArchivos;
        protected System.Web.UI.WebControls.Image Avatar;
        protected HtmlButton btnRelacionaArchivos;
        protected GridView grdArchivos;
        protected HtmlButton btnEnviar;
        protected HtmlButton btnConvertirOrdenSalida;
        protected System.Web.UI.WebControls.Label lblNumeroManifiestos;
        protected ImageButton imgBuscarManifiesto;
        /// <summary>
        /// Filled by CargaOperador in Page_Load and then preselected from session; for role 6 it is
        /// locked to the user's own entry.
        /// </summary>
        protected DropDownList ddlOperador;
        protected HtmlInputText txtBuscarManifiesto;
        protected GridView grdManifiestos;
        protected HiddenField HiddenField1;
        protected System.Web.UI.WebControls.Label lblNumeroTickets;
        protected ImageButton imgBuscarTicketSalida;
        protected HtmlInputText txtBuscarTicketSalida;
        protected GridView grdTicketSalida;
        protected System.Web.UI.WebControls.TextBox txtEnviarPara;
        protected System.Web.UI.WebControls.TextBox txtEnviarAsunto;
        protected System.Web.UI.WebControls.TextBox txtEnviarMensaje;
        protected System.Web.UI.WebControls.Button btnEnviarCorreo;

        /// <summary>
        /// All setup runs only when the page is first requested; on postbacks only the result label
        /// is cleared.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            if (!IsPostBack)
            {
                string sURL; // USADO PARA COMPROBAR LA SEGURIDAD.

                #region " Seguridad "
                    if (!Request.IsLocal && !Request.IsSecureConnection)
                    {
                        sURL = Request.Url.ToString().Replace("http:", "https:");
                        // Response.Redirect(string) ends the response, so none of the later setup
                        // runs on the HTTP request; it runs again on the HTTPS one.
                        Response.Redirect(sURL);
                    }
                #endregion

                clsMELVIFEN_Prc_ProductoClasificacion claseInicia = new clsMELVIFEN_Prc_ProductoClasificacion();

                claseInicia.cla_NumeroControl = "";
                claseInicia.cla_Factura = "";

                txtBuscarOrdenControl.Value = "";
                txtBuscarOrdenControlVerificacion.Value = "";

                // Three cases: a non-empty value other than "Inicio" sets the database and calls
                // ValidaSesion; no value resets to FH_LORRENIA; "Inicio" leaves whatever
                // Session["sBase"] already held.
                if ( !string.IsNullOrEmpty(Request.QueryString["Per"]) && Request.QueryString["Per"].ToString() != "Inicio")
                {
                    // The value FH_ADS is stored as FH_LORRENIA; any other value is stored as
                    // given, e.g. Per=ABC gives sBase "ABC".
                    Session["sBase"]= Request.QueryString["Per"] == "FH_ADS" ? "FH_LORRENIA" : Request.QueryString["Per"];
                    ValidaSesion();
                }
                else if (string.IsNullOrEmpty(Request.QueryString["Per"]))
                {
                    Session["sBase"] = "FH_LORRENIA";
                }
              
                // The role is compared as trimmed text, so " 45" matches; ID_Roll must already be
                // in session at this point.
                if (Session["ID_Roll"].ToString().Trim() == "45" || Session["ID_Roll"].ToString().Trim() == "47" || Session["ID_Roll"].ToString().Trim() == "5")//Clasificador  
                {
                    // A tab saved in session is used once and cleared; with none saved, the
                    // default is written both to the hidden field and to session. Example: a
                    // classifier arriving with no saved tab gets "clasificacion" and "ControlC",
                    // and the next first load of the page uses those and clears them.
                    if (Session["TabName"] != null)
                    {
                        TabName.Value = Session["TabName"].ToString();
                        Session["TabName"] = null;
                    }
                    else
                    {
                        TabName.Value = "clasificacion";
                        Session["TabName"] = "clasificacion";
                    }
                    if (Session["SubTabName"] != null)
                    {
                        SubTabName.Value = Session["SubTabName"].ToString();
                        Session["SubTabName"] = null;
                    }
                    else
                    {
                        SubTabName.Value = "ControlC";
                        Session["SubTabName"] = "ControlC";
                    }

                }

                // Same consume-or-default rule as the classifier block, with the verification tab
                // and "ControlV" subtab as defaults; a trimmed role can match only one of these
                // blocks.
                if (Session["ID_Roll"].ToString().Trim() == "46")//Verifivador 
                {
                    if (Session["TabName"] != null)
                    {
                        TabName.Value = Session["TabName"].ToString();
                        Session["TabName"] = null;
                    }
                    else
                    {
                        TabName.Value = "verificacion";
                        Session["TabName"] = "verificacion";
                    }
                    if (Session["SubTabName"] != null)
                    {
                        SubTabName.Value = Session["SubTabName"].ToString();
                        Session["SubTabName"] = null;
                    }
                    else
                    {
                        SubTabName.Value = "ControlV";
                        Session["SubTabName"] = "ControlV";
                    }
                }



                // Must run before the FindByValue lookups below, which search the items it loads.
                CargaOperador(); // CARGA OPERADOR DE LA BASE WMS_M


                // Preselects the operator remembered in session, but only if that value is among
                // the loaded items; a missing value leaves the list's default selection.
                if (Session["ID_PersonaOperador"] != null)
                {
                    if (ddlOperador.Items.FindByValue(Session["ID_PersonaOperador"].ToString()) != null)
                    {
                        ddlOperador.Items.FindByValue(Session["ID_PersonaOperador"].ToString()).Selected = true;
                    }
                }
                // Role 6 gets the distribution tab by the same consume-or-default rule, and no
                // subtab is set.
                if (Session["ID_Roll"].ToString().Trim() == "6"  )//Distribucion 
                {
                    if (Session["TabName"] != null)
                    {
                        TabName.Value = Session["TabName"].ToString();
                        Session["TabName"] = null;
                    }  
                    else
                    {
                        TabName.Value = "distribucion";
                        Session["TabName"] = "distribucion";
                    }
                    
                    // Runs after the session operator preselection, so for this role the user's
                    // own ID_Persona wins; the list is locked only when that id is one of the
                    // loaded operators.
                    if (ddlOperador.Items.FindByValue(Session["ID_Persona"].ToString()) != null)
                    {
                        ddlOperador.Enabled = false ;
                        ddlOperador.Items.FindByValue(Session["ID_Persona"].ToString()).Selected = true;
                    }
                }


                // A pending incident is consumed once: its id goes into the ticket search box only
                // for the calls below and is then cleared from both session and the box.
                if (Session["ID_Incidencia"] != null)
                {
                    txtBuscarTicketSalida.Value = Session["ID_Incidencia"].ToString();
                    Session["ID_Incidencia"] = null;

                    if (Session["ID_Manifiesto"] != null)
                    {
                        // The unboxing cast needs an int stored in session; any other type throws
                        // InvalidCastException, which nothing here catches.
                        MuestraTicketsAsignados((int)Session["ID_Manifiesto"]);
                        CargaDatos();
                        tableSelection(grdManifiestos, 10);
                    }
                     
                    txtBuscarTicketSalida.Value = string.Empty;

                }
            }
            // Page_Load runs before postback event handlers, so this clears the previous message
            // and a handler can still write a new one later in the same request.
            lblResultado.InnerHtml = "";
        }

        /// <summary>
        /// Binds a table with one row of empty strings, so the product grid shows a single blank
        /// row with these columns instead of having no rows.
        /// </summary>
        private void InicializaGridControlProductos(){

            //: INICIALIZA LA TABLA DONDE SE MUESTRAN LAS PARTIDAS AGREGAADAS EN CLASIFICACION
            DataTable dtVacio = new DataTable("Vacio");
            dtVacio.Columns.Add("Control");
            dtVacio.Columns.Add("Pa_NumeroFactura");
            dtVacio.Columns.Add("Pa_FechaFactura");

            dtVacio.Columns.Add("Prd_ClaveProducto");
            dtVacio.Columns.Add("Prd_Descripcion");
            dtVacio.Columns.Add("Prd_UPC");

            dtVacio.Columns.Add("Prd_EAN");
            dtVacio.Columns.Add("Prd_SKU");
            dtVacio.Columns.Add("Pa_EsExotico");

            dtVacio.Columns.Add("Pa_ProductoPrimeraVez");
            dtVacio.Columns.Add("Clasificado");

            DataRow rw = dtVacio.NewRow();
            rw["Control"] = "";
            rw["Pa_NumeroFactura"] = "";
            rw["Pa_FechaFactura"] = "";
            rw["Prd_ClaveProducto"] = "";
            rw["Prd_Descripcion"] = "";
            rw["Prd_UPC"] = "";
            rw["Prd_EAN"] = "";
            rw["Prd_SKU"] = "";
            rw["Pa_EsExotico"] = "";
            rw["Pa_ProductoPrimeraVez"] = "";
            rw["Clasificado"] = "";

            dtVacio.Rows.Add(rw);
            grdProductoControlClasificacion.DataSource = dtVacio.DefaultView;
            grdProductoControlClasificacion.DataBind();
        }
                       

        private void CargaScript()
        {
        }

        /// <summary>
        /// Builds an eight-column string table for verification lines (control, invoice, date,
        /// client, pallet, package, orange box, product) holding one row of empty strings.
        /// </summary>
        private void GeneraPartidasVerificacion()
        {
            DataTable dtPartidas = new DataTable();
            
            DataColumn dtcell = new DataColumn();
            dtcell.ColumnName = "Control";
            dtcell.DataType = System.Type.GetType("System.String");
            dtPartidas.Columns.Add(dtcell);


            dtcell = new DataColumn();
            dtcell.ColumnName = "Factura";
            dtcell.DataType = System.Type.GetType("System.String");
            dtPartidas.Columns.Add(dtcell);
            

            dtcell = new DataColumn();
            dtcell.ColumnName = "FechaRegistro";
            dtcell.DataType = System.Type.GetType("System.String");
            dtPartidas.Columns.Add(dtcell);


            dtcell = new DataColumn();
            dtcell.ColumnName = "Cliente";
            dtcell.DataType = System.Type.GetType("System.String");
            dtPartidas.Columns.Add(dtcell);


            dtcell = new DataColumn();
            dtcell.ColumnName = "ClientePallet";
            dtcell.DataType = System.Type.GetType("System.String");
            dtPartidas.Columns.Add(dtcell);

            dtcell = new DataColumn();
            dtcell.ColumnName = "ClienteBulto";
            dtcell.DataType = System.Type.GetType("System.String");
            dtPartidas.Columns.Add(dtcell);

            dtcell = new DataColumn();
            dtcell.ColumnName = "BultoNaranja";
            dtcell.DataType = System.Type.GetType("System.String");
            dtPartidas.Columns.Add(dtcell);


            dtcell = new DataColumn();
            dtcell.ColumnName = "Producto";
            dtcell.DataType = System.Type.GetType("System.String");
            dtPartidas.Columns.Add(dtcell);


            // Every column gets an empty string, not DBNull.
            DataRow dwnnw = dtPartidas.NewRow();
            dwnnw["Control"] = "";
            dwnnw["Factura"] = "";
            dwnnw["FechaRegistro"] = "";
            dwnnw["Cliente"] = "";
            dwnnw["ClientePallet"] = "";
            dwnnw["ClienteBulto"] = "";
            dwnnw["BultoNaranja"] = "";
            dwnnw["Producto"] = "";
            dtPartidas.Rows.Add(dwnnw);

        }

        #region Events
        /// <summary>
        /// The product id goes to session only when the hidden field is not blank; otherwise any
        /// earlier Session["ID_Producto"] is still there for the classification page.
        /// </summary>
        protected void imgMELVIFEN_Prc_OrdenSalidaCabEditEs_Click(object sender, ImageClickEventArgs e)
        {
            if (hfProductoControl.Value.Trim() != "")
            {
                Session["ID_Producto"] = hfProductoControl.Value.Trim();
            }
            Response.Redirect("MELVIFEN_Prc_Clasificacion.aspx");
        }

        /// <summary>
        /// Behaves the same as the edit handler above: optional product id into session, then
        /// redirect to classification.
        /// </summary>
        protected void imgMELVIFEN_Prc_OrdenSalidaCabEs_Click(object sender, ImageClickEventArgs e)
        {
            if (hfProductoControl.Value.Trim() != "")
            {
                Session["ID_Producto"] = hfProductoControl.Value.Trim();
            }

            Response.Redirect("MELVIFEN_Prc_Clasificacion.aspx");
        }

        /// <summary>
        /// Searches the classification tab either by orange box or by part number, filtering a
        /// product list already cached in session.
        /// </summary>
        protected void imgBuscaOrdenSalida_Click(object sender, ImageClickEventArgs e)
        {
         
            try
            {
                // Both checks are repeated in every search method: an account must be selected and
                // the customs office must be set and not "0"; otherwise an error is shown and
                // nothing is bound.
                if (Session["sClienteContable"] == null)
                {
                    clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta...");
                    return;
                }
                if ( (Session["sBaseAduana"] == null) || (Session["sBaseAduana"].ToString() == "0"))
                {
                    clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana...");
                    return;
                }

                clsMELVIFEN_Prc_ProductoClasificacion objProClasifica = new clsMELVIFEN_Prc_ProductoClasificacion();
                objProClasifica.BaseDeDatos = Session["sBase"].ToString();
                objProClasifica.prd_ClaveProducto = txtBuscaOrdenSalida.Value.Trim();
                objProClasifica.prd_Clasificados = chkClasificados.Checked;
                objProClasifica.prd_Confimados = chkConfirmados.Checked;
                objProClasifica.prd_Previo = chkPrevio.Checked;

                DataTable dtClasificaion = null;

                // Copies the selected control and invoice into the document tab fields before the
                // search, so they stay filled whichever branch runs.
                txtControlDoc.Value = lblControlClasificacion.Text;
                txtFacturaDoc.Value = lblFacturaClasificacion.Text;

                lblResultado.InnerText = String.Empty;

                // A box number with an empty part number searches by box; every other combination,
                // including both empty, goes to the part-number search.
                if (txtCajaNaranja.Value.Trim().Length > 0 && (txtBuscaOrdenSalida.Value.Trim().Length <= 0))
                {
                    BusquedaPorCaja();
                }else
                {
                    // BusquedaProductosPorCaja is expected to leave
                    // Session["dsProductosClasificacion"]; its first table is then filtered here.
                    BusquedaProductosPorCaja();
                    if (Session["dsProductosClasificacion"] != null)
                    {
                        DataTable dtProductos = ((DataSet)Session["dsProductosClasificacion"]).Tables[0];
                        // Exact, case-sensitive match after trimming both sides, e.g. search " ABC
                        // " matches a stored "ABC  " but not "abc"; a null clasi_NumParte makes
                        // Trim throw, and the catch shows the message.
                        IEnumerable<DataRow> query = from producto in dtProductos.AsEnumerable()
                                                     where producto.Field<string>("clasi_NumParte").Trim() == txtBuscaOrdenSalida.Value.Trim()
                                                     select producto;

                        // CopyToDataTable throws on an empty sequence, so it is only called when
                        // at least one row matched.
                        if (query.Count() > 0)
                        {
                            dtClasificaion = query.CopyToDataTable<DataRow>();
                        }

                    }

                    if (dtClasificaion != null)
                    {

                        grdProductoControlClasificacion.DataSource = dtClasificaion;
                        grdProductoControlClasificacion.DataBind();
                        // Session.Add replaces any earlier "dsPaginacion" entry, so only the
                        // filtered result is kept for paging.
                        Session.Add("dsPaginacion", dtClasificaion);
                    }
                    else
                    {
                        grdProductoControlClasificacion.Dispose(); 
                        // When nothing matched, no new rows are given to the grid before it is
                        // rebound.
                        grdProductoControlClasificacion.DataBind();

                    }
                    // Called for all four classification grids with their own index, even when
                    // only one grid was rebound.
                    tableSelection(grdClasificacionControl, 1);
                    tableSelection(grdProductoControlClasificacion, 2);
                    tableSelection(grdRutaOptimaClasificacion, 3);
                    tableSelection(grdProducto, 4);

                    // The startup script is registered under the key "alert", so it runs once on
                    // the client after the page loads.
                    ClientScript.RegisterStartupScript(this.GetType(), "alert", "HideLabel();", true);
                }
               
            }
            catch (Exception ex)
            {
                // Any failure in the search, including the filter or binding, is reported with the
                // "Verificar: " prefix and does not propagate.
                clsMELVIFEN_Utils.muestraError(this, "Verificar: " + ex.Message);
            }

        }

        /// <summary>
        /// The incident id, when not blank, is stored under Session["ID_Producto"] and read by the
        /// verification page after the redirect.
        /// </summary>
        protected void imgMELVIFEN_PrcSeguimientoGuias_Click(object sender, ImageClickEventArgs e)
        {
            if (txtID_Incidencia.Value.Trim() != "")
            {
                Session["ID_Producto"] = txtID_Incidencia.Value.Trim();
            }
            Response.Redirect("MELVIFEN_Prc_Verificacion.aspx");
        }

        #endregion

        /// <summary>
        /// Binds the classification product grid directly from the database class, using the search
        /// box, the Classified and First-time filters, and a query type chosen by role.
        /// </summary>
        private void CargaProductoSinClasificar()
        {
            try
            {
                if ( Session["sClienteContable"] == null)
                {
                    clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta...");
                    return;
                }
                if ( (Session["sBaseAduana"] == null) || (Session["sBaseAduana"].ToString() == "0"))
                {
                    clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana...");
                    return;
                }

                clsMELVIFEN_Prc_ProductoClasificacion objProClasifica = new clsMELVIFEN_Prc_ProductoClasificacion();
                objProClasifica.BaseDeDatos = Session["sBase"].ToString();
                if (txtBuscaOrdenSalida.Value.Trim().Length > 0)
                    objProClasifica.prd_ClaveProducto = txtBuscaOrdenSalida.Value.Trim();
                else
                    objProClasifica.prd_ClaveProducto = "Todos";
                if (chkClasificados.Checked)
                    objProClasifica.prd_Clasificados = true;
                else
                    objProClasifica.prd_Clasificados = false;
                if (chkPrimeraVez.Checked)
                    objProClasifica.prd_PrimeraVez = true; 
                else
                    objProClasifica.prd_PrimeraVez = false;
                // Contains is case-sensitive and matches anywhere in the role name, e.g.
                // "Verificador Senior" selects query 2; every other role gets query 6.
                if (Session["Rol_Nombre"].ToString().Contains("Verificador"))
                {
                  grdProductoControlClasificacion.DataSource = objProClasifica.BuscaClasificacionProducto(2);
                  

                }
                else
                {
                  grdProductoControlClasificacion.DataSource = objProClasifica.BuscaClasificacionProducto(6);

                }
                grdProductoControlClasificacion.DataBind();
                objProClasifica = null;
            }
            catch (Exception ex)
            {
                clsMELVIFEN_Utils.muestraError(this, "Verficar: " + ex.Message);


            }
        }  

        /// <summary>
        /// Loads verification data for one of three query types: 3 fills the control list, 7 fills
        /// the catalog grid, and 8 filters the cached product list by key. Any other value only
        /// runs the checks and sets up the filter object.
        /// </summary>
        private void CargarControlesVerificar(int tipo)
        {
            try
            {
                if (Session["sClienteContable"] == null)
                {
                    clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta...");
                    return;
                }
                if ( (Session["sBaseAduana"] == null) || (Session["sBaseAduana"].ToString() == "0"))
                {
                    clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana...");
                    return;
                }
              
                clsMELVIFEN_Prc_ProductoVerificacion objProVerifica = new clsMELVIFEN_Prc_ProductoVerificacion();

                DataTable dtVerificacion = null;

                // On the catalog subtab the key comes from the catalog search box; on any other
                // subtab it comes from the control search box.
                if (SubTabName.Value == "CatalogoV")
                {
                    objProVerifica.ClaveProducto = txtProductoVerifica.Value.Trim();
                }
                else
                {
                    objProVerifica.ClaveProducto = txtBuscarVerficacion.Value.Trim();
                }

                // DateTime.Parse uses the server culture, and an unparseable date throws and is
                // reported as "Revisar: ". An empty start becomes 1 January 1990 and an empty end
                // becomes the current time, so leaving both empty covers everything from 1990 up
                // to now.
                if (txtdtp3.Value.Trim().Length > 0)
                    objProVerifica.FechaInicio = DateTime.Parse(txtdtp3.Value.Trim());
                else
                    objProVerifica.FechaInicio = new DateTime(1990, 1, 1);

                if (txtdtp4.Value.Trim().Length > 0)
                    objProVerifica.FechaTermino = DateTime.Parse(txtdtp4.Value.Trim());
                else
                    objProVerifica.FechaTermino = DateTime.Now;

                
                // Both flags come from the catalog-tab checkboxes, whatever the tipo.
                objProVerifica.Etiquetados = chkEtiquetadosV.Checked;
                objProVerifica.RequiereUVA = chkRequierUVAV.Checked;
                

                if (tipo == 3)
                {
                    grdVerificacionControl.DataSource = objProVerifica.BuscaVerificacionProducto(tipo);
                    grdVerificacionControl.DataBind();
                }
                else
                    if (tipo == 7)
                    {
                        // This local DataSet is the one used for the rest of this branch;
                        // CuentaElementosVerificacionCatalogo gets it before the grid is bound.
                        DataSet ds = objProVerifica.BuscaVerificacionProducto(tipo);
                        CuentaElementosVerificacionCatalogo(ds);
                        grdProductoVerifica.DataSource = ds.Tables[0];
                        grdProductoVerifica.DataBind();

                        // The first table is kept under "dsPaginacionPV" for paging the catalog
                        // grid.
                        Session.Add("dsPaginacionPV", ds.Tables[0]);

                        // The control and invoice labels are cleared, so no control is shown as
                        // selected after a catalog search.
                        lblControlVerificacion.Text = string.Empty;
                        lblFacturaVerificacion.Text = string.Empty;

                        
                        tableSelection(grdProductoVerifica, 8);
                    }
                    else
                        if (tipo == 8)
                        {
                            // Needs Session["dsProductosVerificacion"]; without it the grid is
                            // rebound with no new data.
                            if (Session["dsProductosVerificacion"] != null)
                            {
                                DataTable dtProductos = ((DataSet)Session["dsProductosVerificacion"]).Tables[0];
                                // Unlike the classification search, only the search text is
                                // trimmed here, so a stored key with trailing spaces does not
                                // match.
                                IEnumerable<DataRow> query = from producto in dtProductos.AsEnumerable()
                                                             where producto.Field<string>("prd_clave") == txtBuscarVerficacion.Value.Trim()
                                                             select producto;

                                int Count = (from producto in dtProductos.AsEnumerable()
                                                             where producto.Field<bool>("BanderaImprime") == true
                                                             select producto).Count<DataRow>();

                                if (query.Count() > 0)
                                {
                                    dtVerificacion = query.CopyToDataTable<DataRow>();
                                    // The label shows the match count in parentheses, e.g. three
                                    // matching rows give "(3)"; with no match the label keeps its
                                    // previous text.
                                    lblNumeroProductosV.Text = '(' + query.Count().ToString() + ')';
                                }


                                if (dtVerificacion != null)
                                {
                                    // The filtered rows are kept under "dsPaginacionV" for paging
                                    // the verification product grid.
                                    Session["dsPaginacionV"] = dtVerificacion;
                                    grdProductoControlVerificacion.DataSource = dtVerificacion;
                                    grdProductoControlVerificacion.DataBind();
                                    
                                }
                                else
                                {
                                    grdProductoControlVerificacion.DataBind();
                                }
                            }
                            else
                            {
                                grdProductoControlVerificacion.DataBind();
                            }
                        }
            }
            catch (Exception ex)
            {
                clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);
            }
        }

        /// <summary>
        /// Loads classification data for one of two query types: 2 fills the product grid for the
        /// given control number and 4 fills the control list; other values only run the checks.
        /// </summary>
        private void CargarControlesClasificar(int tipo, string numeroControl)
        {
            try
            {
                if (Session["sClienteContable"] == null)
                {
                    clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta...");
                    return;
                }
                if ( (Session["sBaseAduana"] == null) || (Session["sBaseAduana"].ToString() == "0"))
                {
                    clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana...");
                    return;
                }

                clsMELVIFEN_Prc_ProductoClasificacion objProClasifica = new clsMELVIFEN_Prc_ProductoClasificacion();
                if (txtBuscaOrdenSalida.Value.Trim().Length > 0)
                    objProClasifica.prd_ClaveProducto = txtBuscaOrdenSalida.Value.Trim();
                else
                    objProClasifica.prd_ClaveProducto = "";
                if (chkClasificados.Checked)
                    objProClasifica.prd_Clasificados = true;
                else
                    objProClasifica.prd_Clasificados = false;
                if (chkPrimeraVez.Checked)
                    objProClasifica.prd_PrimeraVez = true;
                else
                    objProClasifica.prd_PrimeraVez = false;
                // Int32.Parse throws on a non-numeric selected value, and the catch reports it; an
                // empty list uses 27.
                objProClasifica.ID_PersonaUsuario = Int32.Parse(ddlPersona.Items.Count > 0 ? ddlPersona.SelectedValue : "27");

                if (tipo == 2)
                {
                    // The control number is set only for query 2; query 4 leaves it at the class
                    // default.
                    objProClasifica.prd_numcontrol = numeroControl;
                    DataSet dsClasificacion = objProClasifica.BuscaClasificacionProducto(tipo);
                    // Query 2 binds the first table of the result, while query 4 binds the DataSet
                    // itself, for which the grid uses its first table when no data member is set.
                    grdProductoControlClasificacion.DataSource = dsClasificacion.Tables[0];
                    grdProductoControlClasificacion.DataBind();
                }
                else
                    if (tipo == 4)
                    {
                        grdClasificacionControl.DataSource = objProClasifica.BuscaClasificacionProducto(tipo);
                        grdClasificacionControl.DataBind();
                    }
            }
            catch (Exception ex)
            {
                // Failures in either query are shown with the "Revisar: " prefix and do not
                // propagate.
                clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);


            }
        }

        private void HabilitaTag()
        {
        }
    }

}
