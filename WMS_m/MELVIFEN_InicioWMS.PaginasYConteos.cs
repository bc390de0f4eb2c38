/*
 * Manages the responsive column layout of this page's GridViews and re-binds paged or searched
 * grids from data kept in Session or fetched again. tableSelection turns a grid's header row into
 * a real table header and tags header cells with data-toggle and data-hide attributes. Client-side
 * script reads these to collapse columns on small screens. DataBind rebuilds the header row, so
 * every paging, search and command handler binds first and then calls tableSelection again for
 * each related grid. The handlers share Session keys such as sNumeroControl, sFactura,
 * dsControlesV, dsPaginacionP, dsPaginacionPV, dtPaginacionManifiesto and Incidencia_Manifiesto.
 * Failures are shown to the user through clsMELVIFEN_Utils.muestraError instead of being rethrown.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using MELVIFEN.wmsClases;

namespace WMS_m
{
    public partial class MELVIFEN_InicioWMS : System.Web.UI.Page
    {
        // Use Table-selection events

        public void tableSelection(GridView grv, int tipo)
        {
            // Every cell index below is fixed, so a grid with fewer header cells than its layout
            // expects throws ArgumentOutOfRangeException. The catch turns that into an on-page
            // message instead of a failed request.
            try
            {
                // A grid with no data rows is left untouched, so an empty result never reaches the
                // header indexing below.
                if (grv.Rows.Count > 0)
                {
                    //This replaces <td> with <th> and adds the scope attribute
                    grv.HeaderRow.TableSection = TableRowSection.TableHeader;
                    // Indexes are zero-based positions among all header cells, including any
                    // command or template columns. Adding, removing or reordering columns in the
                    // markup shifts every number used for that layout.
                    TableCellCollection cellsp = grv.HeaderRow.Cells;

                    // tipo selects the column layout of one specific grid. A value with no
                    // matching case only gets the header-section change above.
                    switch (tipo)
                    {
                        // data-toggle marks the column that carries the expand control, and
                        // data-hide lists the breakpoints at which a column is hidden. Here one
                        // cell does both jobs.
                        case 1: //Columnas para CLasificacion
                            //Table-selection classes
                            cellsp[2].Attributes.Add("data-toggle", "true");
                            // Columns 0 and 1 get no data-hide, so they stay visible on every
                            // screen size.
                            cellsp[2].Attributes.Add("data-hide", "phone,tablet");
                            break;
                        // Needs at least 14 header cells, because the highest index is 13. Column
                        // 13 is both the toggle column and hidden on phone and tablet.
                        case 2: //Columnas para  Con RutaOtimasClasificada
                            //Table-selection classes
                            cellsp[13].Attributes.Add("data-toggle", "true");
                            //Table-selection classes
                            cellsp[2].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[3].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[4].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[4].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[5].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[6].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[7].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[8].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[9].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[10].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[11].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[12].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[13].Attributes.Add("data-hide", "phone,tablet");
                            // Columns 0 and 1 stay visible everywhere; columns 2 to 8 collapse on
                            // phone, and 9 to 13 on phone and tablet.
                            break;
                        // Needs at least 5 header cells. Column 0 never gets data-hide, so it is
                        // the only column always shown.
                        case 3: // Columnas para RutaOptima Clasificada
                            //Table-selection classes
                            cellsp[4].Attributes.Add("data-toggle", "true");
                            //Table-selection classes
                            cellsp[1].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[2].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[3].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[4].Attributes.Add("data-hide", "phone,tablet");
                            // Columns 1 and 2 collapse on phone only, while 3 and 4 also collapse
                            // on tablet.
                            break;
                        // Needs at least 13 header cells. Columns 9 to 12 also list desktop, so
                        // they are hidden at every named breakpoint and reachable only through the
                        // toggle.
                        case 4: // Columnas para Grid de Productos CLasifcados
                            //Table-selection classes
                            cellsp[12].Attributes.Add("data-toggle", "true");
                            //Table-selection classes
                            cellsp[3].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[4].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[5].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[6].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[7].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[8].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[9].Attributes.Add("data-hide", "phone,tablet,desktop");
                            //Table-selection classes
                            cellsp[10].Attributes.Add("data-hide", "phone,tablet,desktop");
                            //Table-selection classes
                            cellsp[11].Attributes.Add("data-hide", "phone,tablet,desktop");
                            //Table-selection classes
                            cellsp[12].Attributes.Add("data-hide", "phone,tablet,desktop");
                            // Columns 0 to 2 carry no data-hide and stay visible on every screen
                            // size.
                            break;
                        // Same layout as case 1, used by the verification grids instead of the
                        // classification ones.
                        case 5://Columnas para CLasificacion
                            //Table-selection classes
                            cellsp[2].Attributes.Add("data-toggle", "true");
                            //Table-selection classes
                            cellsp[2].Attributes.Add("data-hide", "phone,tablet");
                            // Leaves columns 0 and 1 visible at every size.
                            break;
                        // Needs at least 8 header cells; the toggle sits on column 5, which is
                        // hidden on phone and tablet.
                        case 6://Columnas para  Con RutaOtimasClasifica
                            //Table-selection classes
                            cellsp[5].Attributes.Add("data-toggle", "true");
                            //Table-selection classes
                            cellsp[2].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[3].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[4].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[5].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[6].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[7].Attributes.Add("data-hide", "phone");
                            // Columns 0 and 1 carry no data-hide and stay visible on every screen
                            // size.
                            break;
                        // Same layout as case 3, applied to the verification route grid.
                        case 7: // Columnas para RutaOptima Clasificada
                            //Table-selection classes
                            cellsp[4].Attributes.Add("data-toggle", "true");
                            //Table-selection classes
                            cellsp[1].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[2].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[3].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[4].Attributes.Add("data-hide", "phone,tablet");
                            // Only column 0 remains visible at every size.
                            break;
                        // Needs at least 8 header cells. Columns 0 to 2 stay visible everywhere,
                        // and column 3 collapses on phone only.
                        case 8: // Columnas para Grid de Productos Verificacion
                            //Table-selection classes
                            cellsp[7].Attributes.Add("data-toggle", "true");
                            //Table-selection classes
                            cellsp[3].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[4].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[5].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[6].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[7].Attributes.Add("data-hide", "phone,tablet");
                            // Columns 4 to 7 collapse on both phone and tablet.
                            break;
                        // Needs at least 8 header cells. Columns 0 and 1 stay visible on every
                        // screen size.
                        case 9: // Columnas para Grid de Imagenes Digitalizadas CEDIS
                            //Table-selection classes
                            cellsp[7].Attributes.Add("data-toggle", "true");
                            //Table-selection classes
                            cellsp[2].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[3].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[4].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[5].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[6].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[7].Attributes.Add("data-hide", "phone,tablet");
                            // Columns 2 to 4 collapse on phone only, and 5 to 7 on phone and
                            // tablet.
                            break;
                        // Needs at least 15 header cells, because the highest index is 14. Column
                        // 4 is skipped, so columns 0, 1 and 4 stay visible at every size.
                        case 10:// Columnas para Grid de Manifiestos de Incidencias
                            //Table-selection classes
                            cellsp[13].Attributes.Add("data-toggle", "true");
                            //Table-selection classes
                            cellsp[2].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[3].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[5].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[6].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[7].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[8].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[9].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[10].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[11].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[12].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[13].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[14].Attributes.Add("data-hide", "phone,tablet");
                            // Columns 7 to 14 collapse on phone and tablet, while 2, 3, 5 and 6
                            // collapse on phone only.
                            break;
                        // Needs at least 8 header cells. Columns 0 to 2 stay visible everywhere.
                        case 11:// Columnas para Grid de Tickets de Incidencias
                            //Table-selection classes
                            cellsp[6].Attributes.Add("data-toggle", "true");
                            //Table-selection classes
                            cellsp[3].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[4].Attributes.Add("data-hide", "phone");
                            //Table-selection classes
                            cellsp[5].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[6].Attributes.Add("data-hide", "phone,tablet");
                            //Table-selection classes
                            cellsp[7].Attributes.Add("data-hide", "phone");
                            // Column 7 collapses on phone only, although it sits after the toggle
                            // column 6.
                            break;
                    }


                }

            }
            catch (Exception ex)
            {
                // The message is prefixed with "Revisar: " to set layout errors apart from data
                // errors in other handlers.
                clsMELVIFEN_Utils.muestraError(this, "Revisar: " + ex.Message);
            }
        }
        /// <summary>
        /// Loads the account's details and rewrites several Session values from them. It reads
        /// Session["sBase"] and Session["Culture"] outside any try, so a missing key throws
        /// NullReferenceException to the caller.
        /// </summary>
        private void ValidaSesion()
        {

           
            // The same Session value is given as both the database name and the account name.
            clsMELVIFEN_Prc_InicioSesion objCuenta = new clsMELVIFEN_Prc_InicioSesion();
            objCuenta.BasedeDatos = Session["sBase"].ToString().Trim();
            objCuenta.Is_NombreCuenta = Session["sBase"].ToString().Trim();
            
            DataSet dsPivots;
            

            // ID_Cuenta 0 is passed in along with the culture for CargaInfoCuenta; that method
            // decides how the account is looked up.
            objCuenta.Idioma = Session["Culture"].ToString();
            objCuenta.ID_Cuenta = 0;
            //se cargan datos de cuenta
            try
            {
                // Any exception from the lookup is caught without its details and handled as a
                // login refusal.
                dsPivots = objCuenta.CargaInfoCuenta();
            }
            catch
            {
                // Only es-MX, en-US and en produce a message; any other culture returns silently.
                // The method stops either way, so Session is left unchanged.
                if (Session["Culture"].ToString().Equals("es-MX"))
                {
                    clsMELVIFEN_Utils.muestraError(this, "No puede iniciar sesion en esta cuenta");
                }
                else if (Session["Culture"].ToString().Equals("en-US") || Session["Culture"].ToString().Equals("en"))
                {
                    clsMELVIFEN_Utils.muestraError(this, "You can not log into this account");
                }
                // Returning here keeps the code below from reading the unassigned dsPivots.
                return;
            }

            // Only the first row of the first table is used; any further rows are ignored.
            if (dsPivots.Tables[0].Rows.Count > 0)
            {
                if (dsPivots.Tables[0].Rows[0]["Pem_Imagen"].ToString().Trim() == "")
                {
                }
                else
                {
                }
                // Cuenta seleccionada (Nombre de la Base de Datos)
                Session.Add("AliasCuenta", dsPivots.Tables[0].Rows[0]["Pem_Alias"].ToString().Trim());
                // sBase is overwritten with the business name from the result. A later call to
                // this method therefore looks up by that value, not the one first stored.
                Session["sBase"] = dsPivots.Tables[0].Rows[0]["Pem_RazonSocial"].ToString().Trim();
                // sClienteContable set here is the value that
                // grdVerificacionControl_PageIndexChanging checks before it allows paging.
                Session["sEntidad"] = dsPivots.Tables[0].Rows[0]["ID_PersonaEntidad"].ToString().Trim();
                Session["sClienteContable"] = dsPivots.Tables[0].Rows[0]["Pem_ClienteContable"].ToString().Trim();
            }
            else
            {
                // Unlike the catch above, every culture other than es-MX falls back to English
                // here.
                if (Session["Culture"].ToString().Equals("es-MX"))
                {
                    clsMELVIFEN_Utils.muestraError(this, "Error : La cuenta no existe en el sistema.");
                }
                else
                {
                    clsMELVIFEN_Utils.muestraError(this, "Error: The account does not exist in the system.");
                }
            }

        }


        /// <summary>
        /// Re-applies layout 9 to grdArchivos and stores the active tab from the TabName field in
        /// Session.
        /// </summary>
        protected void imgDocumentos_Click(object sender, ImageClickEventArgs e)
        {
            tableSelection(grdArchivos, 9);
            Session["TabName"] = TabName.Value;
        }


        /// <summary>
        /// Pages the verification route grid by running the query again, not by reading cached
        /// data. Missing sNumeroControl or sFactura keys throw, and the catch reports that.
        /// </summary>
        protected void grdRutaOptimaVerificacion_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {

                clsMELVIFEN_Prc_ProductoVerificacion objDatosControl = new clsMELVIFEN_Prc_ProductoVerificacion();
                GridView gvGridName = (GridView)sender;
                // The new page index must be set before DataBind so the grid renders the requested
                // page.
                gvGridName.PageIndex = e.NewPageIndex;
                gvGridName.DataSource = objDatosControl.RutaOptima(Session["sNumeroControl"].ToString(), Session["sFactura"].ToString());
              
                gvGridName.DataBind();

                // All four verification grids get their layouts again because each of them is
                // rendered after this postback.
                tableSelection(grdVerificacionControl, 5);
                tableSelection(grdProductoControlVerificacion, 6);
                tableSelection(grdRutaOptimaVerificacion, 7);
                tableSelection(grdProductoVerifica, 8);
            }
            catch (Exception exc)
            {
                clsMELVIFEN_Utils.muestraError(this, exc.Message);
            }
        }

        /// <summary>
        /// The classification counterpart of the handler above: it re-queries the route through
        /// clsMELVIFEN_Prc_ProductoClasificacion. It then re-applies layouts 1 to 4 to the
        /// classification grids.
        /// </summary>
        protected void grdRutaOptimaClasificacion_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {

                clsMELVIFEN_Prc_ProductoClasificacion objDatosControl = new clsMELVIFEN_Prc_ProductoClasificacion();

                GridView gvGridName = (GridView)sender;
                gvGridName.PageIndex = e.NewPageIndex;
                gvGridName.DataSource = objDatosControl.RutaOptima(Session["sNumeroControl"].ToString(), Session["sFactura"].ToString());
                
                gvGridName.DataBind();

                tableSelection(grdClasificacionControl, 1);
                tableSelection(grdProductoControlClasificacion, 2);
                tableSelection(grdRutaOptimaClasificacion, 3);
                tableSelection(grdProducto, 4);
            }
            catch (Exception exc)
            {
                clsMELVIFEN_Utils.muestraError(this, exc.Message);
            }
        }



        /// <summary>
        /// Paging is refused with a message unless an account (sClienteContable) and a customs
        /// database (sBaseAduana, not null and not "0") are in Session.
        /// </summary>
        protected void grdVerificacionControl_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            if (Session["sClienteContable"] == null)
            {
                clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Cuenta...");
            }
            else if (Session["sBaseAduana"] == null || Session["sBaseAduana"].ToString() == "0")
            {
                clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Aduana...");
            }
            else
            {
                try
                {
                    // Declared outside the row loop, so it holds the last matched table across
                    // rows.
                    DataTable dtControles = null;
                    // Reads the cached data set; if the key is missing, dsControles is null and
                    // the next use throws into the catch.
                    DataSet dsControles = (DataSet)Session["dsControlesV"];
                  
                    GridView gvGridName = (GridView)sender;
                    gvGridName.PageIndex = e.NewPageIndex;
                    // The parent grid gets only the distinct control numbers. For example, rows
                    // (A,f1), (A,f2) and (B,f3) become two parent rows, A and B.
                    gvGridName.DataSource = dsControles.Tables[0].DefaultView.ToTable(true, new string[] { "NumeroControl" });
                    gvGridName.DataBind();

                    // Each parent row holds a nested grid that lists the rows for its own control
                    // number.
                    foreach (GridViewRow gvr in gvGridName.Rows)
                    {

                        // The row template must contain a GridView with the ID
                        // grdFacturaVerificacion, or the DataBind call below throws.
                        GridView gridFacturaVerificacion = (GridView)gvr.FindControl("grdFacturaVerificacion");
                        if (dsControles.Tables.Count > 0)
                        {

                            // The row's first DataKey is compared with NumeroControl. Continuing
                            // the example, parent A selects (A,f1) and (A,f2).
                            EnumerableRowCollection<DataRow> eFacturas = dsControles.Tables[0].AsEnumerable().Where(concilia => concilia.Field<string>("NumeroControl") == gvGridName.DataKeys[gvr.RowIndex].Value.ToString());

                            // CopyToDataTable throws InvalidOperationException on an empty
                            // sequence, so it only runs when there are matches.
                            if (eFacturas.Count() > 0)
                            {
                                dtControles = eFacturas.CopyToDataTable();
                            }


                            if (dtControles != null)
                            {
                                gridFacturaVerificacion.DataSource = dtControles; 
                            }


                        }

                        // DataBind runs even if no DataSource was assigned in this pass.
                        gridFacturaVerificacion.DataBind();

                    }


                    // Layouts 5 to 8 are re-applied to all verification grids after the rebind.
                    tableSelection(grdVerificacionControl, 5);
                    tableSelection(grdProductoControlVerificacion, 6);
                    tableSelection(grdRutaOptimaVerificacion, 7);
                    tableSelection(grdProductoVerifica, 8);
                }
                catch (Exception exc)
                {
                    clsMELVIFEN_Utils.muestraError(this, exc.Message);
                }
            }

        }


        /// <summary>
        /// Fills the classification summary labels with counts in the form "(n)". For example, 12
        /// rows with 3 marked Clasificado = "SI" show "(12)" and "(3)". Labels are set in order, so
        /// an exception leaves the earlier ones updated and the later ones with their old text.
        /// </summary>
        private void CuentaElementosClasificacion(DataSet ds)
        {
            try
            {


                lblNumeroProductos.Text = "(" + ds.Tables[0].Rows.Count + ")";

                // Field<Boolean> throws InvalidCastException if cla_ProductoPrimeraVez is DBNull;
                // the catch then reports it.
                lblCantidadPrimeraVez.Text = "(" + ds.Tables[0].AsEnumerable().Where(r => r.Field<Boolean>("cla_ProductoPrimeraVez")).Count() + ")";

                // The comparison with "SI" is exact and case-sensitive, and a null value never
                // counts.
                lblCantidadConfirmaPrevio.Text = "(" + ds.Tables[0].AsEnumerable().Where(r => r.Field<String>("cla_ConfirmaPrevio") == "SI").Count() + ")";

                lblCantidadConClasificacion .Text = "(" + ds.Tables[0].AsEnumerable().Where(r => r.Field<String>("Clasificado") == "SI").Count() + ")";
      
                

                // Counts rows whose Confirmado is "SI" and shows that count in
                // lblCantidadSinConfirmacion.
                lblCantidadSinConfirmacion.Text = "(" + ds.Tables[0].AsEnumerable().Where(r =>r.Field<String>("Confirmado") == "SI").Count() + ")";
                // Counts rows whose Discrepancia is exactly "SI".
                lblCantidadConDiscrepancia.Text = "(" + ds.Tables[0].AsEnumerable().Where(r => r.Field<String>("Discrepancia") == "SI").Count() + ")";
 

            }
            catch (Exception exc)
            {
                clsMELVIFEN_Utils.muestraError(this, exc.Message);
            }
        }

        /// <summary>
        /// Computes the same six counts as CuentaElementosClasificacion for the catalog data set
        /// and writes them to the labels ending in "Cat".
        /// </summary>
        private void CuentaElementosClasificacionCatalogo(DataSet ds)
        {
            try
            {


                // The total is the row count of the first table only; any other tables in the data
                // set are ignored.
                lblNumeroProductosCat.Text = "(" + ds.Tables[0].Rows.Count + ")";

                // Field<Boolean> throws InvalidCastException if cla_ProductoPrimeraVez is DBNull,
                // so a single null row stops the remaining Cat labels from updating.
                lblCantidadPrimeraVezCat.Text = "(" + ds.Tables[0].AsEnumerable().Where(r => r.Field<Boolean>("cla_ProductoPrimeraVez")).Count() + ")";

                lblCantidadConfirmaPrevioCat.Text = "(" + ds.Tables[0].AsEnumerable().Where(r => r.Field<String>("cla_ConfirmaPrevio")=="SI").Count() + ")";

                lblCantidadConClasificacionCat.Text = "(" + ds.Tables[0].AsEnumerable().Where(r => r.Field<String>("Clasificado")=="SI").Count() + ")";

                // Rows whose Confirmado is exactly "SI" are counted here.
                lblCantidadSinConfirmacionCat.Text = "(" + ds.Tables[0].AsEnumerable().Where(r => r.Field<String>("Confirmado") == "SI").Count() + ")";

                lblCantidadConDiscrepanciaCat.Text = "(" + ds.Tables[0].AsEnumerable().Where(r => r.Field<String>("Discrepancia") == "SI").Count() + ")";
            }
            catch (Exception exc)
            {
                clsMELVIFEN_Utils.muestraError(this, exc.Message);
            }
        }
//////////////////////////////////Verifiacionnnnn//////////////////////////////////////
        private void CuentaElementosVerificacion(DataSet ds)
        {
            // Verification summary with three counts: total rows, rows with Etiquetado exactly
            // "NO", and rows with RequiereUVA exactly "SI". A table without one of these columns
            // throws, and the catch reports it.
            try
            {


                lblNumeroProductosV.Text = "(" + ds.Tables[0].Rows.Count + ")";

                // Counts unlabelled rows; a null Etiquetado matches neither "SI" nor "NO".
                lblCantidadNoEtiquetados.Text = "(" + ds.Tables[0].AsEnumerable().Where(r => r.Field<String>("Etiquetado") == "NO").Count() + ")";
                lblCantidadRequiereUVA.Text = "(" + ds.Tables[0].AsEnumerable().Where(r => r.Field<String>("RequiereUVA") == "SI").Count() + ")";


            }
            catch (Exception exc)
            {
                clsMELVIFEN_Utils.muestraError(this, exc.Message);
            }
        }

        private void CuentaElementosVerificacionCatalogo(DataSet ds)
        {
            // The catalog version of the verification counts, written to the labels ending in
            // "Cat".
            try
            {


                lblNumeroProductosVCat.Text = "(" + ds.Tables[0].Rows.Count + ")";

                // The comparisons are case-sensitive, so "no" or "Si" are not counted.
                lblCantidadNoEtiquetadosCat.Text = "(" + ds.Tables[0].AsEnumerable().Where(r => r.Field<String>("Etiquetado") == "NO").Count() + ")";
                lblCantidadRequiereUVACat.Text = "(" + ds.Tables[0].AsEnumerable().Where(r => r.Field<String>("RequiereUVA") == "SI").Count() + ")";


            }
            catch (Exception exc)
            {
                clsMELVIFEN_Utils.muestraError(this, exc.Message);
            }
        }
///////////////////////////////////////////////////////////////////////////////////


        protected void grdProducto_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // Pages from a DataTable cached under dsPaginacionP instead of querying again. Storing
            // any other type under that key makes the cast throw, and the catch reports it.
            try
            {
                GridView gvGridName = (GridView)sender;
                gvGridName.PageIndex = e.NewPageIndex;
                gvGridName.DataSource = (DataTable)Session["dsPaginacionP"];
                gvGridName.DataBind();
                // Only the product grid's layout is re-applied, because it is the only grid
                // rebound here.
                tableSelection(grdProducto, 4);
            }
            catch (Exception exc)
            {
                clsMELVIFEN_Utils.muestraError(this, exc.Message);
            }
        }



        protected void grdProductoVerifica_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // Pages the verification product grid from the DataTable cached under dsPaginacionPV,
            // then re-applies layout 8.
            try
            {

                GridView gvGridName = (GridView)sender;
                gvGridName.PageIndex = e.NewPageIndex;
                gvGridName.DataSource = (DataTable)Session["dsPaginacionPV"];
                gvGridName.DataBind();
                tableSelection(grdProductoVerifica, 8);
            }
            catch (Exception exc)
            {
                clsMELVIFEN_Utils.muestraError(this, exc.Message);
            }
        }

        #region Manifiestos
        protected void imgBuscarManifiesto_Click(object sender, ImageClickEventArgs e)
        {
            // The trimmed search text becomes the current incident and CargaDatos is called. After
            // that, the distribution tab is forced active both in the hidden field and in Session.
            try
            {
                Session["Incidencia_Manifiesto"] = txtBuscarManifiesto.Value.Trim();
                CargaDatos();

                //Recargamos la pestana de distribucion
                TabName.Value = "distribucion";
                Session["TabName"] = "distribucion";

                // Both manifest grids get their layouts on success and in the catch, so a failed
                // search still renders collapsible columns.
                tableSelection(grdManifiestos, 10);
                tableSelection(grdTicketSalida, 11);
            }
            catch (Exception ex)
            {
                tableSelection(grdManifiestos, 10);
                tableSelection(grdTicketSalida, 11);
                clsMELVIFEN_Utils.muestraError(this, ex.Message);
            }

        }


        protected void grdManifiestos_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Only the "Select" command is handled; other command names do nothing.
            try
            {
                if (e.CommandName == "Select")
                {
                    // The cast requires the command to come from a Button; an ImageButton or
                    // LinkButton would throw InvalidCastException here.
                    Button btn = (Button)e.CommandSource;
                    GridViewRow row = (GridViewRow)btn.NamingContainer;
                    // ID_Incidencia must be listed in the grid's DataKeyNames for this lookup to
                    // work.
                    Session["Incidencia_Manifiesto"] = grdManifiestos.DataKeys[row.RowIndex]["ID_Incidencia"].ToString().Trim();
                    // CommandArgument must hold an integer. Non-numeric text throws
                    // FormatException, which the catch reports after re-applying layouts.
                    MuestraTicketsAsignados(int.Parse(e.CommandArgument.ToString().Trim()));
                    tableSelection(grdManifiestos, 10);
                    tableSelection(grdTicketSalida, 11);
                }

            }
            catch (Exception ex)
            {
                tableSelection(grdManifiestos, 10);
                tableSelection(grdTicketSalida, 11);
                clsMELVIFEN_Utils.muestraError(this, ex.Message);
            }
        }

        /// <summary>
        /// Pages the manifest grid from the DataTable cached under dtPaginacionManifiesto, then
        /// re-applies layouts 10 and 11.
        /// </summary>
        protected void grdManifiestos_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {
                GridView gvGridName = (GridView)sender;
                gvGridName.PageIndex = e.NewPageIndex;
                gvGridName.DataSource = (DataTable)Session["dtPaginacionManifiesto"];
                gvGridName.DataBind();

                tableSelection(grdManifiestos, 10);
                tableSelection(grdTicketSalida, 11);
            }
            catch (Exception ex)
            {
                tableSelection(grdManifiestos, 10);
                tableSelection(grdTicketSalida, 11);
                clsMELVIFEN_Utils.muestraError(this, ex.Message);
            }
        }


        protected void imgBuscarTicketSalida_Click(object sender, ImageClickEventArgs e)
        {
            // Looks up the ticket in the fixed database FH_DISTRIBUCION. If found, it stores the
            // first row's ID_Incidencia as the current incident and calls CargaDatos.
            try
            {
                clsMELVIFEN_Prc_Manifiesto obj = new clsMELVIFEN_Prc_Manifiesto();
                obj.ID_Incidencia = txtBuscarTicketSalida.Value.Trim();
                //busca el ID de la incidencia, si existe, llama a cargadatos
                obj.BaseDeDatos = "FH_DISTRIBUCION";

                DataSet dsIncidencias = obj.BuscaTicketAsigando();

                // Only the first matching row is used if several are returned.
                if (dsIncidencias.Tables[0].Rows.Count > 0)
                {
                    Session["Incidencia_Manifiesto"] = dsIncidencias.Tables[0].Rows[0]["ID_Incidencia"].ToString();
                    CargaDatos();

                    tableSelection(grdManifiestos, 10);
                    tableSelection(grdTicketSalida, 11);
                }
                else
                {
                    // On a miss, the layouts are applied before the message is shown, so the grids
                    // keep their attributes.
                    tableSelection(grdManifiestos, 10);
                    tableSelection(grdTicketSalida, 11);
                    clsMELVIFEN_Utils.muestraError(this, "El Ticket proporcionado no existe o no esta relacionado a ningun manifiesto");
                }
            }
            catch (Exception ex)
            {
                // This catch only shows the message and does not re-apply the grid layouts.
                clsMELVIFEN_Utils.muestraError(this, ex.Message);
            }
        }
        #endregion

    }
}
