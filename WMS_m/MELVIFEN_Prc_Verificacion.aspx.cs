/*
 * Code-behind for a product verification form: it loads a product's verification record into the
 * page, lets the user edit it, and saves it back through clsMELVIFEN_Prc_ProductoVerificacion. On
 * the first request it fills every dropdown and care-instruction repeater, then loads the record
 * if the session already holds a product key. The UPC search button replaces that session key and
 * reloads the form, so later actions use it. The norm and precaution grids add or remove rows
 * through the same class and then rebind. The catalog modal is opened by selecting the "-2" entry
 * in two lists; Session["sTabla"] records which list opened it, so the update button knows which
 * list to reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Diagnostics;

using System.ServiceModel;
using MELVIFEN.wmsClases;

namespace WMS_m
{
    public partial class MELVIFEN_Prc_Verificacion : System.Web.UI.Page
    {
        /// <summary>
        /// Runs on every request; the setup block runs only on the first one.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // On postbacks the dropdown items and selections come back from view state, so loading
            // them again here would discard what the user chose.
            if (!IsPostBack)
            {
                // Must run before EditaVerificacion, which selects items by value in these lists.
                // It also relies on each list containing a "-1" item: FindByValue returns null
                // when no item matches, and setting Selected on null throws.
                CargaCombos();

                // A missing key and a key that trims to nothing both skip the load, so the form
                // opens blank.
                if (Session["ID_Producto"] != null)
                {
                    if (Session["ID_Producto"].ToString().Trim().Length > 0)
                    {
                        EditaVerificacion();
                    }
                }

                if (Session["sFactura"] != null)
                {
                    lblFactura.Text = Session["sFactura"].ToString();
                }

                if (Session["sNumeroControl"] != null)
                {
                    lblCotnrol.Text = Session["sNumeroControl"].ToString();
                }

                // Runs after EditaVerificacion, so on the first request this "0" replaces any
                // value loaded into the field.
                txtCaracteristicasElectronominales.Text = "0";

                // Gives grdDetalleMasivo one row of blank cells, so it renders that row instead of
                // its empty state.
                InicializaGridBusqueda();

                // The four country lists stay disabled, so their selections come only from the
                // loaded record and not from the user.
                ddl_PaisVendedor.Enabled = false;
                ddl_PaisOrigenFactura.Enabled = false;
                ddl_PaisOrigenPrevio.Enabled = false;
                ddl_PaisOrigenNotas.Enabled = false;
            }

            // Runs on every request, postbacks included. The helper reads HeaderRow, which is null
            // when the grid has no rows, so the row count guards it.
            if (grdNormasProducto.Rows.Count > 0)
            {
                grdNormasProductoVerificacionFootable();
            }
        }



        /// <summary>
        /// Builds an in-memory table with the six product columns and a single row of empty
        /// strings, then binds it to the grid.
        /// </summary>
        private void InicializaGridBusqueda()
        {
            System.Data.DataTable dtCopy = new System.Data.DataTable("Vacio");
            DataRow drCopy;

            dtCopy.Columns.Add("ID_Producto");
            dtCopy.Columns.Add("prd_ClaveProducto");
            dtCopy.Columns.Add("prd_Descripcion");
            dtCopy.Columns.Add("prd_UPC");
            dtCopy.Columns.Add("prd_EAN");
            dtCopy.Columns.Add("prd_SKU");

            drCopy = dtCopy.NewRow();

            drCopy["ID_Producto"] = "";
            drCopy["prd_ClaveProducto"] = "";
            drCopy["prd_UPC"] = "";
            drCopy["prd_SKU"] = "";
            drCopy["prd_EAN"] = "";
            drCopy["prd_Descripcion"] = "";

            dtCopy.Rows.Add(drCopy);

            // The grid is bound to the table's DefaultView, not to the table itself.
            grdDetalleMasivo.DataSource = dtCopy.DefaultView;
            grdDetalleMasivo.DataBind();
        }

        /// <summary>
        /// Loads the product named by Session["ID_Producto"] (and Session["sFactura"], if set) and
        /// copies the first row of the first returned table into the form. Text fields get trimmed
        /// values, or empty when the column is DBNull. Each dropdown is cleared, then set to the
        /// matching value or to the "-1" item.
        /// </summary>
        private void EditaVerificacion()
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            clsMELVIFEN_Prc_ProductoVerificacion ln = new clsMELVIFEN_Prc_ProductoVerificacion();
            ln.ClaveProducto = Session["ID_Producto"].ToString().Trim();
            // The invoice is optional; when it is absent an empty string is sent.
            ln.Factura = (Session["sFactura"] != null) ? Session["sFactura"].ToString() : "";
            ds = ln.ConsultaVerificacionProducto();

            // Both grids are rebound before the row check below, so they refresh even when no
            // record is found.
            grdNormasProducto.DataSource = ln.BuscarNormasProducto();
            grdNormasProducto.DataBind();

            grdPrecauciones.DataSource = ln.BuscarPrecauciones();
            grdPrecauciones.DataBind();

            if (grdNormasProducto.Rows.Count > 0)
            {
                grdNormasProductoVerificacionFootable();
            }

            // With no row, only the error message is shown, and every form field keeps what it
            // held before.
            if (ds.Tables[0].Rows.Count > 0)
            {
                if (ds.Tables[0].Rows[0]["prd_Claveproducto"] != DBNull.Value)
                {
                    txtClaveProducto.Value = ds.Tables[0].Rows[0]["prd_Claveproducto"].ToString().Trim();
                }
                else
                    txtClaveProducto.Value = "";

                if (ds.Tables[0].Rows[0]["prd_SKU"] != DBNull.Value)
                {
                    txtSKU.Value = ds.Tables[0].Rows[0]["prd_SKU"].ToString().Trim();
                }
                else
                    txtSKU.Value = "";

                if (ds.Tables[0].Rows[0]["prd_EAN"] != DBNull.Value)
                {
                    txtEAN.Value = ds.Tables[0].Rows[0]["prd_EAN"].ToString().Trim();
                }
                else
                    txtEAN.Value = "";

                if (ds.Tables[0].Rows[0]["cla_Producto_DescripcionCliente"] != DBNull.Value)
                {
                    txtDescripcionCliente.Text = ds.Tables[0].Rows[0]["cla_Producto_DescripcionCliente"].ToString().Trim();
                }
                else
                    txtDescripcionCliente.Text = "";

                if (ds.Tables[0].Rows[0]["cla_Producto_DescripcionWMS"] != DBNull.Value)
                {
                    txtDescripcionWMS.Text = ds.Tables[0].Rows[0]["cla_Producto_DescripcionWMS"].ToString().Trim();
                }
                else
                    txtDescripcionWMS.Text = "";

                if (ds.Tables[0].Rows[0]["cla_Producto_DescripcionPedimento"] != DBNull.Value)
                {
                    txtDescripcionPedimento.Text = ds.Tables[0].Rows[0]["cla_Producto_DescripcionPedimento"].ToString().Trim();
                }
                else
                    txtDescripcionPedimento.Text = "";

                if (ds.Tables[0].Rows[0]["Pve_DescripcionVerificacion"] != DBNull.Value)
                {
                    txtDescripcionVerificacion.Text = ds.Tables[0].Rows[0]["Pve_DescripcionVerificacion"].ToString().Trim();
                }
                else
                    txtDescripcionVerificacion.Text = "";

                // ClearSelection comes first because a DropDownList with two items marked Selected
                // throws when it renders.
                ddl_PaisOrigenFactura.ClearSelection();

                // The stored value is trimmed before matching. A value such as "XX" that is not in
                // the list falls back to "-1", just as DBNull does.
                if (ds.Tables[0].Rows[0]["Imp_ORIGIN"] != DBNull.Value)
                {
                    if (ddl_PaisOrigenFactura.Items.FindByValue(ds.Tables[0].Rows[0]["Imp_ORIGIN"].ToString().Trim()) != null)
                    {
                        ddl_PaisOrigenFactura.Items.FindByValue(ds.Tables[0].Rows[0]["Imp_ORIGIN"].ToString().Trim()).Selected = true;
                    }
                    else
                        ddl_PaisOrigenFactura.Items.FindByValue("-1").Selected = true;
                }
                else
                    ddl_PaisOrigenFactura.Items.FindByValue("-1").Selected = true;

                ddl_PaisOrigenNotas.ClearSelection();

                // Unlike the invoice country, this value is matched without trimming, so padding
                // in the stored value makes it fall back to "-1".
                if (ds.Tables[0].Rows[0]["ID_PaisOrigenTrafico"] != DBNull.Value)
                {
                    if (ddl_PaisOrigenNotas.Items.FindByValue(ds.Tables[0].Rows[0]["ID_PaisOrigenTrafico"].ToString()) != null)
                    {
                        ddl_PaisOrigenNotas.Items.FindByValue(ds.Tables[0].Rows[0]["ID_PaisOrigenTrafico"].ToString()).Selected = true;
                    }
                    else
                        ddl_PaisOrigenNotas.Items.FindByValue("-1").Selected = true;
                }
                else
                    ddl_PaisOrigenNotas.Items.FindByValue("-1").Selected = true;

                ddl_PaisOrigenPrevio.ClearSelection();

                if (ds.Tables[0].Rows[0]["ID_PaisOrigenPrevio"] != DBNull.Value)
                {
                    if (ddl_PaisOrigenPrevio.Items.FindByValue(ds.Tables[0].Rows[0]["ID_PaisOrigenPrevio"].ToString()) != null)
                    {
                        ddl_PaisOrigenPrevio.Items.FindByValue(ds.Tables[0].Rows[0]["ID_PaisOrigenPrevio"].ToString()).Selected = true;
                    }
                    else
                        ddl_PaisOrigenPrevio.Items.FindByValue("-1").Selected = true;
                }
                else
                    ddl_PaisOrigenPrevio.Items.FindByValue("-1").Selected = true;

                // The precaution list is set from the record only when Session["sBase"] equals
                // this literal. Session["sBase"] must be present, or ToString throws here.
                if (Session["sBase"].ToString() == "FH_LORLERA")
                {
                    ddlPrecacionesTipoProducto.ClearSelection();
                    if (ds.Tables[0].Rows[0]["ID_Precauciones"] != DBNull.Value)
                    {
                        if (ddlPrecacionesTipoProducto.Items.FindByValue(ds.Tables[0].Rows[0]["ID_Precauciones"].ToString()) != null)
                        {
                            ddlPrecacionesTipoProducto.Items.FindByValue(ds.Tables[0].Rows[0]["ID_Precauciones"].ToString()).Selected = true;
                        }
                        else
                            ddlPrecacionesTipoProducto.Items.FindByValue("-1").Selected = true;
                    }
                    else
                        ddlPrecacionesTipoProducto.Items.FindByValue("-1").Selected = true;
                }


                // Only the string "1" checks the box; any other value unchecks it. On DBNull the
                // box keeps its current state.
                if (ds.Tables[0].Rows[0]["cla_ProductoPrimeraVez"] != DBNull.Value)
                {
                    chkProductoPrimeravez.Checked = (ds.Tables[0].Rows[0]["cla_ProductoPrimeraVez"].ToString() == "1") ? true : false;
                }

                if (ds.Tables[0].Rows[0]["cla_ProductoExotico"] != DBNull.Value)
                {
                    chkProductoExotico.Checked = (ds.Tables[0].Rows[0]["cla_ProductoExotico"].ToString() == "1") ? true : false;
                }

                if (ds.Tables[0].Rows[0]["cla_Composicion"] != DBNull.Value)
                {
                    txtComposicion.Text = ds.Tables[0].Rows[0]["cla_Composicion"].ToString().Trim();
                }
                else
                    txtComposicion.Text = "";

                if (ds.Tables[0].Rows[0]["Importador"] != DBNull.Value)
                {
                    txtImportador.Text = ds.Tables[0].Rows[0]["Importador"].ToString().Trim();
                }
                else
                    txtImportador.Text = "";

                // These two fields have no else branch, so a DBNull leaves the previous text in
                // place.
                if (ds.Tables[0].Rows[0]["Pve_ComposicionCorte"] != DBNull.Value)
                {
                    txtComposicionCorte.Text = ds.Tables[0].Rows[0]["Pve_ComposicionCorte"].ToString().Trim();
                }

                if (ds.Tables[0].Rows[0]["Pve_Contenido"] != DBNull.Value)
                {
                    txtContenido.Text = ds.Tables[0].Rows[0]["Pve_Contenido"].ToString().Trim();
                }

                ddl_Talla.ClearSelection();

                if (ds.Tables[0].Rows[0]["ID_Talla"] != DBNull.Value)
                {
                    if (ddl_Talla.Items.FindByValue(ds.Tables[0].Rows[0]["ID_Talla"].ToString().Trim()) != null)
                    {
                        ddl_Talla.Items.FindByValue(ds.Tables[0].Rows[0]["ID_Talla"].ToString().Trim()).Selected = true;
                    }
                    else
                        ddl_Talla.Items.FindByValue("-1").Selected = true;
                }
                else
                {
                    ddl_Talla.Items.FindByValue("-1").Selected = true;
                }

                if (ds.Tables[0].Rows[0]["Pve_TallaExtraordinaria"] != DBNull.Value)
                {
                    txt_TallaExtraordinaria.Text = ds.Tables[0].Rows[0]["Pve_TallaExtraordinaria"].ToString().Trim();
                }
                else
                    txt_TallaExtraordinaria.Text = "";

                if (ds.Tables[0].Rows[0]["Pve_Marca"] != DBNull.Value)
                {
                    txtMarca.Text = ds.Tables[0].Rows[0]["Pve_Marca"].ToString().Trim();
                }
                else
                    txtMarca.Text = "";

                ddlTipoEtiqueta.ClearSelection();

                if (ds.Tables[0].Rows[0]["ID_TipoEtiqueta"] != DBNull.Value)
                {
                    if (ddlTipoEtiqueta.Items.FindByValue(ds.Tables[0].Rows[0]["ID_TipoEtiqueta"].ToString().Trim()) != null)
                    {
                        ddlTipoEtiqueta.Items.FindByValue(ds.Tables[0].Rows[0]["ID_TipoEtiqueta"].ToString().Trim()).Selected = true;
                    }
                    else
                        ddlTipoEtiqueta.Items.FindByValue("-1").Selected = true;
                }
                else
                    ddlTipoEtiqueta.Items.FindByValue("-1").Selected = true;

                ddlTipoEtiquetaInsumos.ClearSelection();

                // When the value is not found there is no fallback, so after ClearSelection no
                // item is marked and the list renders its first item.
                if (ds.Tables[0].Rows[0]["ID_TipoEtiquetaInsumos"] != DBNull.Value)
                {
                    if (ddlTipoEtiquetaInsumos.Items.FindByValue(ds.Tables[0].Rows[0]["ID_TipoEtiquetaInsumos"].ToString().Trim()) != null)
                    {
                        ddlTipoEtiquetaInsumos.Items.FindByValue(ds.Tables[0].Rows[0]["ID_TipoEtiquetaInsumos"].ToString().Trim()).Selected = true;
                    }
                }
                else
                    ddlTipoEtiquetaInsumos.Items.FindByValue("-1").Selected = true;


                // The hidden fields hold the ids of the chosen care symbols, and
                // btnGuardaVerificacion_Click parses them with Int32.Parse. Lavado, Planchado,
                // Secado and Blanqueado keep their previous value on DBNull.
                if (ds.Tables[0].Rows[0]["Pve_InstruccionesCuidadoLavado"] != DBNull.Value)
                {
                    hfLavado.Value = ds.Tables[0].Rows[0]["Pve_InstruccionesCuidadoLavado"].ToString();
                }

                if (ds.Tables[0].Rows[0]["pve_instruccionescuidadoplanchado"] != DBNull.Value)
                {
                    hfPlanchado.Value = ds.Tables[0].Rows[0]["pve_instruccionescuidadoplanchado"].ToString();
                }

                if (ds.Tables[0].Rows[0]["Pve_InstruccionesCuidadoSecado"] != DBNull.Value)
                {
                    hfSecado.Value = ds.Tables[0].Rows[0]["Pve_InstruccionesCuidadoSecado"].ToString();
                }

                if (ds.Tables[0].Rows[0]["Pve_InstruccionesCuidadoBlanqueado"] != DBNull.Value)
                {
                    hfBlanqueado.Value = ds.Tables[0].Rows[0]["Pve_InstruccionesCuidadoBlanqueado"].ToString();
                }

                // These two hidden fields get "-1" on DBNull, so the parse on save still gets an
                // integer.
                if (ds.Tables[0].Rows[0]["Pve_InstruccionesCuidadoProcesoProfesional"] != DBNull.Value)
                {
                    hfProfesional.Value = ds.Tables[0].Rows[0]["Pve_InstruccionesCuidadoProcesoProfesional"].ToString();
                }
                else
                    hfProfesional.Value = "-1";

                if (ds.Tables[0].Rows[0]["Pvb_InstruccionesCuidadoSecadoNatural"] != DBNull.Value)
                {
                    hfSecadoNatural.Value = ds.Tables[0].Rows[0]["Pvb_InstruccionesCuidadoSecadoNatural"].ToString();
                }
                else
                    hfSecadoNatural.Value = "-1";

                if (ds.Tables[0].Rows[0]["Pve_InstruccionesCuidadoLibre"] != DBNull.Value)
                {
                    txtInstruccionesCuidado.Text = ds.Tables[0].Rows[0]["Pve_InstruccionesCuidadoLibre"].ToString().Trim();
                }
                else
                    txtInstruccionesCuidado.Text = "";

                if (ds.Tables[0].Rows[0]["Pve_Forro"] != DBNull.Value)
                {
                    txtForro.Text = ds.Tables[0].Rows[0]["Pve_Forro"].ToString().Trim();
                }
                else
                    txtForro.Text = "";

                if (ds.Tables[0].Rows[0]["Pve_RellenoAplicacionSuela"] != DBNull.Value)
                {
                    txtRellenoAplicacionSuela.Text = ds.Tables[0].Rows[0]["Pve_RellenoAplicacionSuela"].ToString().Trim();
                }
                else
                    txtRellenoAplicacionSuela.Text = "";

                ddl_CaracteristicasElectroniminales.ClearSelection();

                if (ds.Tables[0].Rows[0]["ID_CaracteristicasElectronominales"] != DBNull.Value)
                {
                    if (ddl_CaracteristicasElectroniminales.Items.FindByValue(ds.Tables[0].Rows[0]["ID_CaracteristicasElectronominales"].ToString().Trim()) != null)
                    {
                        ddl_CaracteristicasElectroniminales.Items.FindByValue(ds.Tables[0].Rows[0]["ID_CaracteristicasElectronominales"].ToString().Trim()).Selected = true;
                    }
                    else
                        ddl_CaracteristicasElectroniminales.Items.FindByValue("-1").Selected = true;
                }
                else
                {
                    ddl_CaracteristicasElectroniminales.Items.FindByValue("-1").Selected = true;
                }

                if (ds.Tables[0].Rows[0]["Pve_CaracteristicasElectronominales"] != DBNull.Value)
                {
                    txtCaracteristicasElectronominales.Text = ds.Tables[0].Rows[0]["Pve_CaracteristicasElectronominales"].ToString().Trim();
                }
                else
                    txtCaracteristicasElectronominales.Text = "";

                if (ds.Tables[0].Rows[0]["Pve_Ingredientes"] != DBNull.Value)
                {
                    txtIngredientes.Text = ds.Tables[0].Rows[0]["Pve_Ingredientes"].ToString().Trim();
                }
                else
                    txtIngredientes.Text = "";

                ddlEdadRecomendada.ClearSelection();
                if (ds.Tables[0].Rows[0]["Pve_EdadRecomendada"] != DBNull.Value)
                {
                    if (ddlEdadRecomendada.Items.FindByValue(ds.Tables[0].Rows[0]["Pve_EdadRecomendada"].ToString().Trim()) != null)
                    {
                        ddlEdadRecomendada.Items.FindByValue(ds.Tables[0].Rows[0]["Pve_EdadRecomendada"].ToString().Trim()).Selected = true;
                    }
                    else
                        ddlEdadRecomendada.Items.FindByValue("-1").Selected = true;
                }
                else
                {
                    ddlEdadRecomendada.Items.FindByValue("-1").Selected = true;
                }

                // The seller country is matched by the item's display text, not its value, unlike
                // the other country lists.
                ddl_PaisVendedor.ClearSelection();

                if (ds.Tables[0].Rows[0]["proad_PaisVendedor"] != DBNull.Value)
                {
                    if (ddl_PaisVendedor.Items.FindByText(ds.Tables[0].Rows[0]["proad_PaisVendedor"].ToString()) != null)
                    {
                        ddl_PaisVendedor.Items.FindByText(ds.Tables[0].Rows[0]["proad_PaisVendedor"].ToString()).Selected = true;
                    }
                    else
                        ddl_PaisVendedor.Items.FindByValue("-1").Selected = true;
                }
                else
                    ddl_PaisVendedor.Items.FindByValue("-1").Selected = true;

                if (ds.Tables[0].Rows[0]["EstatusEtiqueta"] != DBNull.Value)
                {
                    lblEstatusEtiqueta.Text = ds.Tables[0].Rows[0]["EstatusEtiqueta"].ToString();
                }
                else
                    lblEstatusEtiqueta.Text = "";

                if (ds.Tables[0].Rows[0]["Usuario"] != DBNull.Value)
                {
                    lblUsuario.Text = ds.Tables[0].Rows[0]["Usuario"].ToString();
                }
                else
                    lblUsuario.Text = "";

                if (ds.Tables[0].Rows[0]["Pve_FechaRegistro"] != DBNull.Value)
                {
                    lblFechaVerifica.Text = ds.Tables[0].Rows[0]["Pve_FechaRegistro"].ToString();
                }
                else
                    lblFechaVerifica.Text = "";

                // This second assignment of the free-text care instructions is the one that
                // remains, and its value is not trimmed.
                if (ds.Tables[0].Rows[0]["Pve_InstruccionesCuidadoLibre"] != DBNull.Value)
                {
                    txtInstruccionesCuidado.Text = ds.Tables[0].Rows[0]["Pve_InstruccionesCuidadoLibre"].ToString();
                }
                else
                    txtInstruccionesCuidado.Text = "";
            }
            else
            {
                // The message mentions a UPC because the key normally comes from the UPC search
                // box.
                clsMELVIFEN_Utils.muestraError(this, "No encontro el UPC proporcionado");
            }
            ln = null;
        }

        /// <summary>
        /// Fills every selector and repeater on the page; the selection logic in EditaVerificacion
        /// and the other handlers depends on these items.
        /// </summary>
        private void CargaCombos()
        {
            // Each country list gets the same helper with a different second argument;
            // ddl_PaisVendedor uses the overload without it.
            clsMELVIFEN_Combo_Extensiones.Paises_CargaCombo(ddl_PaisOrigenPrevio, 2);
            clsMELVIFEN_Combo_Extensiones.Paises_CargaCombo(ddl_PaisOrigenNotas, 1);
            clsMELVIFEN_Combo_Extensiones.Paises_CargaCombo(ddl_PaisOrigenFactura, 3);
            clsMELVIFEN_Combo_Extensiones.Paises_CargaCombo(ddl_PaisVendedor);
            clsMELVIFEN_Combo_Extensiones.Tallas_CargaCombo(ddl_Talla);
            clsMELVIFEN_Combo_Extensiones.Norma_CargaCombo(ddl_NormaUVa);
            clsMELVIFEN_Combo_Extensiones.TipoNormaVerificacion_CargaCombo(ddl_TipoNormaVerificacion);
            clsMELVIFEN_Combo_Extensiones.EdadRecomendad_CargaCombo(ddlEdadRecomendada);
            clsMELVIFEN_Combo_Extensiones.Precaucion_CargaCombo(ddlPrecacionesTipoProducto);
            clsMELVIFEN_Combo_Extensiones.CaracteristicasElectronominales_CargaCombo(ddl_CaracteristicasElectroniminales);

            //CICLO DE VALOR PARA CARGAR EL COMBO DE INTRUCCIONES
            clsMELVIFEN_InstruccionesCuidado ln = new clsMELVIFEN_InstruccionesCuidado();
            // Each repeater gets its own query for one care type, so six calls are made. The same
            // ln and ds variables are reused for each.
            System.Data.DataSet ds = new System.Data.DataSet();
            ds = ln.InstruccionesCuidado_CargaCombo(clsMELVIFEN_InstruccionesCuidado.eTiposCuidado.LAVADO);
            rptLavado.DataSource = ds;
            rptLavado.DataBind();

            ds = ln.InstruccionesCuidado_CargaCombo(clsMELVIFEN_InstruccionesCuidado.eTiposCuidado.BLANQUEADO);
            rptBlanqueado.DataSource = ds;
            rptBlanqueado.DataBind();

            ds = ln.InstruccionesCuidado_CargaCombo(clsMELVIFEN_InstruccionesCuidado.eTiposCuidado.SECADO);
            rptSecado.DataSource = ds;
            rptSecado.DataBind();

            ds = ln.InstruccionesCuidado_CargaCombo(clsMELVIFEN_InstruccionesCuidado.eTiposCuidado.PLANCHADO);
            rptPlanchado.DataSource = ds;
            rptPlanchado.DataBind();

            ds = ln.InstruccionesCuidado_CargaCombo(clsMELVIFEN_InstruccionesCuidado.eTiposCuidado.PROCESOPROFESIONAL);
            rptProfesional.DataSource = ds;
            rptProfesional.DataBind();

            ds = ln.InstruccionesCuidado_CargaCombo(clsMELVIFEN_InstruccionesCuidado.eTiposCuidado.SECADONATURAL);
            rptSecadoNatural.DataSource = ds;
            rptSecadoNatural.DataBind();

            ln = null;
        }


        /// <summary>
        /// Recursively walks the whole control tree from parent and sets Enabled to State on each
        /// DropDownList and TextBox whose ID is not "ddlNorma".
        /// </summary>
        private void DeshabilitaTodos(Control parent, bool State)
        {
            foreach (Control ctl in parent.Controls)
            {
                if (ctl is DropDownList)
                {
                    if (ctl.ID != "ddlNorma")
                    {
                        ((DropDownList)ctl).Enabled = State;
                    }
                }

                if (ctl is TextBox)
                {
                    if (ctl.ID != "ddlNorma")
                    {
                        ((TextBox)ctl).Enabled = State;
                    }
                }

                // Recursion follows every child, so the depth equals the depth of the page's
                // control tree.
                DeshabilitaTodos(ctl, State);
            }
        }

        /// <summary>
        /// Walks the tree the same way as DeshabilitaTodos, but only considers controls whose ID
        /// equals an entry in Controles exactly. A null Controles skips the matching but still
        /// recurses.
        /// </summary>
        private void HabilitaControles(Control parent, bool State, string[] Controles)
        {
            string control;

            foreach (Control ctl in parent.Controls)
            {
                if (ctl is DropDownList)
                {
                    if (Controles != null)
                    {
                        foreach (string iterador in Controles)
                        {
                            control = iterador;

                            if (ctl.ID != "ddlNorma" && ((DropDownList)ctl).Enabled == State && ((DropDownList)ctl).ID == control)
                            {
                                ((DropDownList)ctl).Enabled = State;
                            }
                        }
                    }
                }

                if (ctl is TextBox && ((TextBox)ctl).Enabled == State)
                {
                    if (Controles != null)
                    {
                        foreach (string iterador in Controles)
                        {
                            control = iterador;
                            if (ctl.ID != "ddlNorma" && ((TextBox)ctl).Enabled != State && ((TextBox)ctl).ID == control)
                            {
                                ((TextBox)ctl).Enabled = State;
                            }
                        }
                    }
                }

                HabilitaControles(ctl, State, Controles);
            }
        }


        /// <summary>
        /// Enables only the fields a norm needs: CamposPorNorma returns field-name fragments,
        /// everything is disabled, and then the matches are enabled.
        /// </summary>
        private void HabilitaCampos(int id_Norma)
        {
            clsMELVIFEN_Prc_ProductoVerificacion ln = new clsMELVIFEN_Prc_ProductoVerificacion();
            ln.Id_Norma = id_Norma;
            string[] Campos = ln.CamposPorNorma();
            ln = null;

            // Disabling first is what makes the result exclusive; without it, fields enabled for a
            // previous norm would stay enabled.
            DeshabilitaTodos(this, false);
            HabilitaCampos(this, Campos);
        }

        /// <summary>
        /// Matching uses Contains on the control ID. For example, an entry "Marca" enables txtMarca
        /// and any other DropDownList or TextBox whose ID includes "Marca".
        /// </summary>
        private void HabilitaCampos(Control parent, string[] Campos)
        {
            string campo;
            foreach (Control ctl in parent.Controls)
            {
                // Debug.WriteLine is compiled in only for debug builds; it prints each visited ID.
                Debug.WriteLine(ctl.ID);

                if (ctl is DropDownList)
                {
                    if (Campos != null)
                    {
                        foreach (string iterador in Campos)
                        {
                            campo = iterador;
                            // Empty entries are skipped because every string contains the empty
                            // string, so one empty entry would otherwise enable every field.
                            if (campo.Trim().Length == 0)
                            {
                            }
                            else
                            {
                                if (ctl.ID != "ddlNorma" && ((DropDownList)ctl).ID.Contains(campo))
                                {
                                    ((DropDownList)ctl).Enabled = true;
                                }
                            }
                        }
                    }
                }

                if (ctl is TextBox)
                {
                    if (Campos != null)
                    {
                        foreach (string iterador in Campos)
                        {
                            campo = iterador;
                            if (campo.Trim().Length == 0)
                            {
                            }
                            else
                            {
                                if (ctl.ID != "ddlNorma" && ((TextBox)ctl).ID.Contains(campo))
                                {
                                    ((TextBox)ctl).Enabled = true;
                                }
                            }
                        }
                    }
                }

                HabilitaCampos(ctl, Campos);
            }
        }

        protected void ddlNorma_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Copies the whole form into ln and saves it with Guarda. Every int.Parse throws
        /// FormatException on non-numeric input, and a list left on its placeholder sends -1.
        /// </summary>
        protected void btnGuardaVerificacion_Click(object sender, EventArgs e)
        {
            clsMELVIFEN_Prc_ProductoVerificacion ln = new clsMELVIFEN_Prc_ProductoVerificacion();

            ln.ClaveProducto = txtClaveProducto.Value;
            // Session["id_Persona"] must be set; if it is missing, ToString throws before anything
            // is saved.
            ln.ID_PersonaUsuario = int.Parse(Session["id_Persona"].ToString());
            ln.ID_Talla = int.Parse(ddl_Talla.SelectedValue);
            ln.Pve_Importador = txtImportador.Text.Trim();
            ln.Pve_Marca = txtMarca.Text;
            ln.Pve_TallaExtraordinaria = txt_TallaExtraordinaria.Text.Trim();
            // These parses depend on the hidden fields holding integers, as set by
            // EditaVerificacion or by the page's client side.
            ln.Pve_InstruccionesCuidadoLavado = Int32.Parse(hfLavado.Value);
            ln.Pve_InstruccionesCuidadoBlanqueado = Int32.Parse(hfBlanqueado.Value);
            ln.Pve_InstruccionesCuidadoSecado = Int32.Parse(hfSecado.Value);
            ln.Pve_InstruccionesCuidadoPlanchado = Int32.Parse(hfPlanchado.Value);
            ln.Pve_InstruccionesCuidadoProcesoProfesional = Int32.Parse(hfProfesional.Value);
            ln.Pve_InstruccionesCuidadoSecadoNatural = Int32.Parse(hfSecadoNatural.Value);
            ln.Pve_InstruccionesCuidadoLibre = txtInstruccionesCuidado.Text;
            ln.Pve_Composicion = txtComposicion.Text.Trim();
            ln.Pve_ComposicionCorte = txtComposicionCorte.Text.Trim();
            ln.Pve_Descripcion = txtDescripcionCliente.Text.Trim();
            ln.Pve_DescripcionVerificacion = txtDescripcionVerificacion.Text.Trim();
            ln.Pve_Contenido = txtContenido.Text.Trim();
            ln.Pve_Ingredientes = txtIngredientes.Text.Trim();
            ln.Pve_EdadRecomendada = int.Parse(ddlEdadRecomendada.SelectedValue.ToString());
            ln.Pve_CaracteristicasElectronominales = txtCaracteristicasElectronominales.Text.Trim();
            ln.ID_TipoEtiqueta = int.Parse(ddlTipoEtiqueta.SelectedValue);
            ln.ID_TipoEtiquetaIsnumos = int.Parse(ddlTipoEtiquetaInsumos.SelectedValue);
            ln.Pve_Forro = txtForro.Text;
            ln.Pve_RellenoAplicacionSuela = txtRellenoAplicacionSuela.Text;
            ln.ID_CaracteristicasElectronominales = int.Parse(ddl_CaracteristicasElectroniminales.SelectedValue);
            ln.ID_Precaucion = int.Parse(ddlPrecacionesTipoProducto.SelectedValue);

            // The header markup is reapplied before the save, so it is present whichever message
            // is shown.
            if (grdNormasProducto.Rows.Count > 0)
            {
                grdNormasProductoVerificacionFootable();
            }

            // Guarda reports failure through its return value, and the text to show through
            // ErrorProductoVeriricacion.
            if (ln.Guarda())
            {
                clsMELVIFEN_Utils.muestraExito(this, "Información guardada correctamente.");
            }
            else
            {
                clsMELVIFEN_Utils.muestraError(this, ln.ErrorProductoVeriricacion);
            }
        }

        /// <summary>
        /// Stores the UPC box value as the current product key and reloads the form from it. An
        /// empty box stores an empty key and skips the load, so the form keeps its previous
        /// contents.
        /// </summary>
        protected void imgBuscaUPC_Click(object sender, ImageClickEventArgs e)
        {
            if (Session["ID_Producto"] == null)
            {
                // Session.Add and the indexer both set the key, so either branch leaves the same
                // value.
                Session.Add("ID_Producto", txtUPC.Value);
            }
            else
                Session["ID_Producto"] = txtUPC.Value;

            if (Session["ID_Producto"].ToString() != "")
            {
                EditaVerificacion();
            }

            if (grdNormasProducto.Rows.Count > 0)
            {
                grdNormasProductoVerificacionFootable();
            }
        }

        /// <summary>
        /// Resets the selectors to their "-1" item and clears most text fields.
        /// Session["ID_Producto"] is left as is, so the norm and precaution buttons still act on
        /// the last loaded product.
        /// </summary>
        protected void imgNuevo_Click(object sender, ImageClickEventArgs e)
        {
            ddl_PaisOrigenPrevio.ClearSelection();
            ddl_PaisOrigenPrevio.Items.FindByValue("-1").Selected = true;

            ddl_PaisOrigenNotas.ClearSelection();
            ddl_PaisOrigenNotas.Items.FindByValue("-1").Selected = true;

            ddl_PaisOrigenFactura.ClearSelection();
            ddl_PaisOrigenFactura.Items.FindByValue("-1").Selected = true;

            ddl_Talla.ClearSelection();
            ddl_Talla.Items.FindByValue("-1").Selected = true;

            ddlTipoEtiqueta.ClearSelection();
            ddlTipoEtiqueta.Items.FindByValue("-1").Selected = true;

            ddlEdadRecomendada.ClearSelection();
            ddlEdadRecomendada.Items.FindByValue("-1").Selected = true;

            ddlPrecacionesTipoProducto.ClearSelection();
            ddlPrecacionesTipoProducto.Items.FindByValue("-1").Selected = true;

            txtCaracteristicasElectronominales.Text = "";
            txtClaveProducto.Value = "";
            txtComposicion.Text = "";
            txtContenido.Text = "";
            txtID_Roll.Value = "";
            txtImportador.Text = "";
            txtIngredientes.Text = "";
            txtInstruccionesCuidado.Text = "";
            txtComposicionCorte.Text = "";
            txtMarca.Text = "";
            txtUPC.Value = "";
            txtDescripcionCliente.Text = "";

            if (grdNormasProducto.Rows.Count > 0)
            {
                grdNormasProductoVerificacionFootable();
            }
        }

        protected void btnEtiquetar_Click(object sender, EventArgs e)
        {
            // Opens the label page for the product key currently in the form, passed as the UPC
            // query value.
            Response.Redirect("MELVIFEN_Etiquetador.aspx?UPC=" + txtClaveProducto.Value);
        }

        /// <summary>
        /// Adds the selected norm to the current product and rebinds the grid. It returns early,
        /// with a message, on the first failed check: norm type, then norm, then product key.
        /// </summary>
        protected void imgAgregaNormaSUVA_Click(object sender, ImageClickEventArgs e)
        {
            if (grdNormasProducto.Rows.Count > 0)
            {
                grdNormasProductoVerificacionFootable();
            }

            if (ddl_TipoNormaVerificacion.SelectedValue == "-1")
            {
                clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Tipo de Norma");
                return;
            }

            if (ddl_NormaUVa.SelectedValue == "-1")
            {
                clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Norma");
                return;
            }

            // This check covers only a missing key; an empty key set by the UPC search passes it.
            if (Session["ID_Producto"] == null)
            {
                clsMELVIFEN_Utils.muestraError(this, "No se puede agregar la norma, el producto no existe.");
                return;
            }

            clsMELVIFEN_Prc_ProductoVerificacion ln = new clsMELVIFEN_Prc_ProductoVerificacion();
            ln.ClaveProducto = Session["ID_Producto"].ToString().Trim();
            ln.ID_TipoNorma = int.Parse(ddl_TipoNormaVerificacion.SelectedValue);
            ln.ID_Norma = int.Parse(ddl_NormaUVa.SelectedItem.Value);
            ln.ID_PersonaUsuario = int.Parse(Session["ID_Persona"].ToString());
            // The grid is rebuilt from BuscarNormasProducto after the save, so it shows the stored
            // list rather than just the added row.
            ln.GuardaNormasProducto();
            grdNormasProducto.DataSource = ln.BuscarNormasProducto();
            grdNormasProducto.DataBind();
        }

        /// <summary>
        /// Handles the "Quitar" command by passing the row's id to ActualizaNormasProducto, then
        /// rebinding the grid for the current product.
        /// </summary>
        protected void grdNormasProducto_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Quitar")
            {
                clsMELVIFEN_Prc_ProductoVerificacion ln = new clsMELVIFEN_Prc_ProductoVerificacion();
                // CommandArgument must be numeric; Convert.ToInt32 throws otherwise.
                ln.ID_NormaProducto = Convert.ToInt32(e.CommandArgument);
                ln.ActualizaNormasProducto();
                // ClaveProducto is set only after the update because it is needed only for the
                // search that follows.
                ln.ClaveProducto = Session["ID_Producto"].ToString().Trim();
                grdNormasProducto.DataSource = ln.BuscarNormasProducto();
                grdNormasProducto.DataBind();
                if (grdNormasProducto.Rows.Count > 0)
                {
                    grdNormasProductoVerificacionFootable();
                }
            }
        }

        /// <summary>
        /// On data rows, hides the remove button unless the row's data key trims to "2" or "4". For
        /// example, a key of "3" hides it and "4" keeps it.
        /// </summary>
        protected void grdNormasProducto_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The row's template must contain btnQuitarNormaProducto, or the cast result is
                // null and setting Visible throws.
                if (grdNormasProducto.DataKeys[e.Row.RowIndex].Value.ToString().Trim() != "2" && grdNormasProducto.DataKeys[e.Row.RowIndex].Value.ToString().Trim() != "4")
                {
                    LinkButton linkButton = (LinkButton)e.Row.FindControl("btnQuitarNormaProducto");
                    linkButton.Visible = false;
                }
            }
            if (grdNormasProducto.Rows.Count > 0)
            {
                grdNormasProductoVerificacionFootable();
            }
        }

        /// <summary>
        /// Marks the norms grid header for the client-side responsive table script. The header is
        /// rendered in a thead section and given the data attributes the script reads.
        /// </summary>
        private void grdNormasProductoVerificacionFootable()
        {
            // Without TableHeader the header renders as an ordinary body row.
            this.grdNormasProducto.HeaderRow.TableSection = TableRowSection.TableHeader;
            var row = grdNormasProducto.HeaderRow.Cells;
            row[0].Attributes.Add("data-class", "expan");
            row[0].Attributes.Add("data-toggle", "true");
            // Column 2 hides on phones, and columns 3 and 4 on phones and tablets. The header must
            // have at least five cells, or these indexes throw.
            row[2].Attributes.Add("data-hide", "phone");
            row[3].Attributes.Add("data-hide", "phone,tablet");
            row[4].Attributes.Add("data-hide", "phone,tablet");
        }

        /// <summary>
        /// Adds the selected precaution to the current product, with the same early-return checks
        /// as the norm button, and rebinds the precaution grid.
        /// </summary>
        protected void imgAgregaPrecaucion_Click(object sender, ImageClickEventArgs e)
        {
            if (ddlPrecacionesTipoProducto.SelectedValue == "-1")
            {
                clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar una Precaucion");
                return;
            }

            if (Session["ID_Producto"] == null)
            {
                clsMELVIFEN_Utils.muestraError(this, "No se pueden agregar la precaución, el producto no existe.");
                return;
            }

            clsMELVIFEN_Prc_ProductoVerificacion ln = new clsMELVIFEN_Prc_ProductoVerificacion();
            ln.ClaveProducto = Session["ID_Producto"].ToString().Trim();
            ln.ID_Precaucion = int.Parse(ddlPrecacionesTipoProducto.SelectedValue);
            ln.GuardaPrecauciones();
            grdPrecauciones.DataSource = ln.BuscarPrecauciones();
            grdPrecauciones.DataBind();
        }

        /// <summary>
        /// Removes a precaution identified by three ids packed into the row's CommandArgument, then
        /// rebinds the grid for the current product.
        /// </summary>
        protected void grdPrecauciones_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Quitar")
            {
                clsMELVIFEN_Prc_ProductoVerificacion ln = new clsMELVIFEN_Prc_ProductoVerificacion();
                // The argument is expected as "product|precaution|subprecaution". For example,
                // "12|3|0" gives ID_producto 12, ID_Precaucion 3 and ID_SubPrecaucion 0. Fewer
                // than three parts, or a non-numeric part, throws.
                string[] arg = e.CommandArgument.ToString().Split('|');
                ln.ID_producto = int.Parse(arg[0]);
                ln.ID_Precaucion = int.Parse(arg[1]);
                ln.ID_SubPrecaucion = int.Parse(arg[2]);
                ln.ActualizaPrecaciones();
                ln.ClaveProducto = Session["ID_Producto"].ToString().Trim();
                grdPrecauciones.DataSource = ln.BuscarPrecauciones();
                grdPrecauciones.DataBind();
            }
        }

        /// <summary>
        /// For each data item of rptLavado, binds the nested rptSlides repeater to the washing
        /// instructions, running one query per item.
        /// </summary>
        protected void rptLavado_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // Retrieve the nested repeater
                Repeater rpt = (e.Item.FindControl("rptSlides") as Repeater);

                // The item template must contain rptSlides; the "as" cast yields null otherwise,
                // and the DataSource assignment throws.
                clsMELVIFEN_InstruccionesCuidado ln = new clsMELVIFEN_InstruccionesCuidado();

                System.Data.DataSet ds = new System.Data.DataSet();

                ds = ln.InstruccionesCuidado_CargaCombo(clsMELVIFEN_InstruccionesCuidado.eTiposCuidado.LAVADO);
                rpt.DataSource = ds;
                rpt.DataBind();
            }
        }

        /// <summary>
        /// Builds a two-column table of banner names and image paths with four fixed rows.
        /// </summary>
        private DataTable GetData()
        {
            DataTable imgTable = new DataTable();
            imgTable.Columns.AddRange(new DataColumn[] {
                 new DataColumn("Banner_Name"),
                 new DataColumn("Banner_Image")
                }
            );

            imgTable.Rows.Add("1", "Images/Instrucciones/6.png");
            imgTable.Rows.Add("2", "Images/Instrucciones/8.png");
            imgTable.Rows.Add("3", "Images/Instrucciones/11.png");
            imgTable.Rows.Add("4", "Images/Instrucciones/14.png");

            return imgTable;
        }

        /// <summary>
        /// Adds a catalog entry with the modal's description, then reloads the list that opened the
        /// modal, chosen by Session["sTabla"].
        /// </summary>
        protected void btnActualizarCatalogo_Click(object sender, EventArgs e)
        {
            clsMELVIFEN_Prc_ProductoVerificacion ln = new clsMELVIFEN_Prc_ProductoVerificacion();
            // The cast unboxes the stored int and throws if Session["sTabla"] is missing, so a
            // list selection handler must have run first in this session.
            ln.ID_Tabla = (int)Session["sTabla"];
            ln.Descripcion = txtDescripcionCatalogo.Text.Trim();
            ln.ActualizaCatalogo();

            // 1 reloads the norm list and 2 reloads the electronominal list, so the new entry
            // appears. Any other value reloads nothing.
            switch (ln.ID_Tabla)
            {
                case 1:
                    clsMELVIFEN_Combo_Extensiones.Norma_CargaCombo(ddl_NormaUVa);
                    break;

                case 2:
                    clsMELVIFEN_Combo_Extensiones.CaracteristicasElectronominales_CargaCombo(ddl_CaracteristicasElectroniminales);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Selecting the "-2" entry opens the shared catalog modal for norms; any other selection
        /// does nothing here.
        /// </summary>
        protected void ddl_NormaUVa_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddl_NormaUVa.SelectedValue == "-2")
            {
                Session["sTabla"] = 1;
                lblTituloCatalogo.Text = "Agregar nueva Norma";
                txtDescripcionCatalogo.Text = string.Empty;
                // The script key means this startup script is registered once per response. The
                // modal itself is opened in the browser by jQuery.
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "modActualizaCatalogo", "$('#modActualizaCatalogo').modal();", true);
            }
        }

        /// <summary>
        /// Same flow as the norm list, but it records table 2, so btnActualizarCatalogo_Click
        /// reloads this list instead.
        /// </summary>
        protected void ddl_CaracteristicasElectroniminales_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddl_CaracteristicasElectroniminales.SelectedValue == "-2")
            {
                Session["sTabla"] = 2;
                lblTituloCatalogo.Text = "Agregar nueva Característica Electronominal";
                txtDescripcionCatalogo.Text = string.Empty;
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "modActualizaCatalogo", "$('#modActualizaCatalogo').modal();", true);
            }
        }
    }
}
