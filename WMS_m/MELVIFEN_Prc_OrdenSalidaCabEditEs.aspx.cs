/*
 * The page's code-behind lets a user create or edit an outbound order header and its line items,
 * reading the database name, user, role and current order ID (Session["ID_Incidencia"]) from
 * session. On first load it fills the dropdowns and default dates, and when the session holds an
 * order ID it reloads that order into the controls and both detail grids. Saving the header runs
 * validaDatos and then guardaOSA. Line items are saved one at a time through
 * guardaDetalleUnitario, or in bulk by guardaDetalleMasivo, which opens a transaction on the field
 * oOSA_Masiva that guardaOSA and each item save then join. Sending an order checks availability
 * before calling enviaCorreoCustomer or enviarATablasOperacion, and modals, scrolling and panel
 * visibility are driven by jQuery strings passed to clsMELVIFEN_Utils.registraScript.
 */
using System;
using System.Data;
using System.Web.UI;
using Wms_Classes;
using MELVIFEN.wmsClases;
using MELVIFENDatosLayer;

namespace WMS_m
{
    public partial class MELVIFEN_Prc_OrdenSalidaCabEditEs : System.Web.UI.Page
    {
        /// <summary>
        /// Shared by the bulk-save path and created again with each page instance, so it lives for
        /// one request only. guardaOSA, cargaOrdenSalida and guardaDetalleUnitario test its
        /// transaccionIniciada flag. When the flag is true they copy its oConexion and oTran, so
        /// their database work joins the bulk transaction, and they skip per-item screen refreshes.
        /// </summary>
        clsMELVIFEN_Prc_OrdenSalida_Mobil oOSA_Masiva = new clsMELVIFEN_Prc_OrdenSalida_Mobil();
        /// <summary>
        /// Runs on every request, postbacks included. The script built at the end is registered
        /// each time, so the detail panel, its title and the stored reference are re-applied in the
        /// browser after every round trip.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Copies the role into a hidden field. generaTicketOperacion later compares this
            // field's value, not the session, when it chooses how to send the order.
            txtID_Roll.Value = Session["sRol"].ToString();
            // Collects optional jQuery fragments. They are appended after
            // validaDatosReferenciaBoton() in the single script registered at the end of this
            // method.
            String vScript = "";
            if (!IsPostBack)
            {
                // Cleared only on a first load. This stops a reference kept from an earlier order
                // from reaching the current one, and it ensures the key exists before it is read
                // further down. cargaOrdenSalida may fill it again right away.
                this.Session["txtOsa_Referencia"] = "";
                try
                {
                    // The combos are filled before the dates are defaulted. A failure in either
                    // step is shown as a message instead of ending the request. The order reload
                    // that follows sits outside this try, so its exceptions are not caught here.
                    cargaCombos();
                    ajustesInicialesDeForma();
                }
                catch (Exception ex)
                {
                    clsMELVIFEN_Utils.muestraError(this, ex.Message);
                }
                // An order is loaded only when the session ID is present and non-blank. Otherwise
                // the form stays empty for a new order.
                if (Session["ID_Incidencia"] != null &&
                    Session["ID_Incidencia"].ToString().Trim() != "")
                {
                    cargaOrdenSalida();
                }

            }

            // A kit ID of "0" counts as no kit, the same as a blank value. The detail panel is
            // shown only for a real kit ID.
            if (this.txtID_ProductoKit.Value.Trim().Length > 0 && this.txtID_ProductoKit.Value.Trim() != "0")
            {
                vScript += "$('#div_GrdOrdenSalidaDetalle').css('display', 'inline');";
            }
            if (this.txtID_ProductoKit_Descripcion.Value.Trim().Length > 0)
            {
                // JavaScriptStringEncode escapes quotes and backslashes, so a description such as
                // one containing an apostrophe cannot end the single-quoted jQuery literal early.
                vScript += "$('#p_GrdOrdenSalidaDetalle_Panel_Title').text('Detalle " + System.Web.HttpUtility.JavaScriptStringEncode(this.txtID_ProductoKit_Descripcion.Value.Trim()) + "');";
            }


            // When a reference is stored, the script first runs validaDatosReferenciaBoton() and
            // then writes the encoded value back into the reference textbox through its generated
            // ClientID.
            if (this.Session["txtOsa_Referencia"].ToString().Trim() != "")
            {
                clsMELVIFEN_Utils.registraScript(this, "validaDatosReferenciaBoton();" +
                                                  "$('#" + this.txtOsa_Referencia.ClientID + "').val('" + System.Web.HttpUtility.JavaScriptStringEncode(this.Session["txtOsa_Referencia"].ToString().Trim()) + "');" + vScript);
            }
            else
            {
                clsMELVIFEN_Utils.registraScript(this, "validaDatosReferenciaBoton();" + vScript);
            }
        }

        /// <summary>
        /// Registers the same two fragments that Page_Load builds, but as separate script
        /// registrations rather than one combined string.
        /// </summary>
        private void mostrarDivDetalleMaleta()
        {
            /*PARA MOSTRAR ALGUN OTRO DIV COMO EL DE PRODUCTOS--------------------------------------------------------------*/
            if (this.txtID_ProductoKit.Value.Trim().Length > 0 && this.txtID_ProductoKit.Value.Trim() != "0")
            {
                clsMELVIFEN_Utils.registraScript(this, "$('#div_GrdOrdenSalidaDetalle').css('display', 'inline');");
            }
            if (this.txtID_ProductoKit_Descripcion.Value.Trim().Length > 0)
            {
                clsMELVIFEN_Utils.registraScript(this, "$('#p_GrdOrdenSalidaDetalle_Panel_Title').text('Detalle " + this.txtID_ProductoKit_Descripcion.Value.Trim() + "');");
            }
        }
        /// <summary>
        /// Reads the order header named by the session ID and pushes each value into its control.
        /// The cascades are order-sensitive: a client combo is loaded and set, then its address
        /// combo is loaded for the selected client and set, and only then is the contact loaded. If
        /// the steps were reordered, addresses and contacts would come from the previously selected
        /// client.
        /// </summary>
        private void cargaOrdenSalida()
        {
            int iResult = 0;
            clsMELVIFEN_Prc_OrdenSalida_Mobil vOSA = new clsMELVIFEN_Prc_OrdenSalida_Mobil();
            vOSA.BasedeDatos = Session["sBase"].ToString();
            vOSA.ID_Incidencia = Session["ID_Incidencia"].ToString();
            vOSA.busquedaBus = vOSA.ID_Incidencia;
            vOSA.EstatusBus = "NULL";
            // TryParse stores 0 in iResult when it fails, so a non-numeric user ID becomes 0
            // instead of throwing. The same variable is reused for the role on the next line.
            vOSA.ID_PersonaUsuario = int.TryParse(Session["ID_Persona"].ToString(), out iResult) ? iResult : iResult;
            vOSA.ID_Roll = int.TryParse(Session["sRol"].ToString(), out iResult) ? iResult : iResult;
            // During a bulk save, the header query runs on the bulk connection and transaction
            // rather than on a connection of its own.
            if (oOSA_Masiva != null && oOSA_Masiva.transaccionIniciada == true)
            {
                vOSA.transaccionIniciada = true;
                vOSA.oConexion = oOSA_Masiva.oConexion;
                vOSA.oTran = oOSA_Masiva.oTran;
            }
            // The query is followed by asignaValores before any property is read. The same pair
            // appears again after TiempoEstimadoServicio below.
            vOSA.ConsultaOrdenesSalidaCab();

            vOSA.asignaValores();
            this.txtID_Incidencia.Value = vOSA.ID_Incidencia.Trim();
            // A null reference is shown as an empty string rather than throwing on Trim.
            this.txtOsa_Referencia.Value = vOSA.Osa_Referencia == null ? "" : vOSA.Osa_Referencia.Trim();
            /*si se encuentra la ref. del cliente se guarda en la sesion la referencia*/
            if (this.txtOsa_Referencia.Value.Trim().Length > 0)
            {
                // Kept in session so that Page_Load re-injects the reference into the textbox on
                // later postbacks.
                this.Session["txtOsa_Referencia"] = this.txtOsa_Referencia.Value.Trim();
            }
            // Each setValue selects the stored ID in an already-loaded combo. The fixed lists come
            // from cargaCombos, which ran earlier in the same first load.
            cls_MELVIFEN_Combos.setValue(ddl_ID_Estatus, vOSA.ID_Estatus);


            cls_MELVIFEN_Combos.setValue(ddl_ID_Cedis, vOSA.ID_Cedis);
            cls_MELVIFEN_Combos.setValue(ddl_ID_Prioridad, vOSA.ID_Prioridad);
            cls_MELVIFEN_Combos.setValue(ddl_ID_ProcedimientoAlmacen, vOSA.ID_ProcedimientoAlmacen);
            cls_MELVIFEN_Combos.setValue(ddl_ID_ProcedimientoDistribucion, vOSA.ID_ProcedimientoDistribucion);
            cls_MELVIFEN_Combos.setValue(ddl_ID_Transportista, vOSA.ID_Transportista);
            txtOsa_Observaciones.Value = vOSA.Osa_Observaciones == null ? "" : vOSA.Osa_Observaciones.Trim();
            // The origin combo is reloaded by passing the stored client ID as text. This is the
            // same call imgBuscaDestino_Click makes with the user's search text, so the list is
            // narrowed to match that ID before it is selected.
            cls_MELVIFEN_Combos.EntidadNegocio_CargaClienteDestino(ddl_ID_EntidadNegocioClienteOrigen, vOSA.ID_EntidadNegocioClienteOrigen.ToString());
            cls_MELVIFEN_Combos.setValue(ddl_ID_EntidadNegocioClienteOrigen, vOSA.ID_EntidadNegocioClienteOrigen);
            // The address list is loaded for the client just selected, so that setValue on the
            // next line can find the stored address.
            cls_MELVIFEN_Combos.EntidadNegocioDireccion_CargaCombo(ddl_ID_EntidadNegocioDireccionOrigen, this.ddl_ID_EntidadNegocioClienteOrigen.SelectedValue);
            cls_MELVIFEN_Combos.setValue(ddl_ID_EntidadNegocioDireccionOrigen, vOSA.ID_EntidadNegocioDireccionOrigen);
            // Uses the origin client and address selected on the lines above.
            CargaContacto_Origen();
            cls_MELVIFEN_Combos.EntidadNegocio_CargaClienteDestino(ddl_ID_EntidadNegocioClienteDestino, vOSA.ID_EntidadNegocioClienteDestino.ToString());
            cls_MELVIFEN_Combos.setValue(ddl_ID_EntidadNegocioClienteDestino, vOSA.ID_EntidadNegocioClienteDestino);
            cls_MELVIFEN_Combos.EntidadNegocioDireccion_CargaCombo(ddl_ID_EntidadNegocioDireccionDestino, this.ddl_ID_EntidadNegocioClienteDestino.SelectedValue);
            cls_MELVIFEN_Combos.setValue(ddl_ID_EntidadNegocioDireccionDestino, vOSA.ID_EntidadNegocioDireccionDestino);
            cls_MELVIFEN_Combos.EntidadNegocioDireccion_CargaContacto(txtOsa_ContactoEntrega, this.ddl_ID_EntidadNegocioClienteDestino.SelectedValue, this.ddl_ID_EntidadNegocioDireccionDestino.SelectedValue);
            // The literal 3 is passed through as the type argument to the loader, exactly as
            // imgBuscaEntidadNegocioRelacionada_Click does.
            cls_MELVIFEN_Combos.EntidadNegocio_Carga_EntidadNegocioTipo(ddl_ID_EntidadNegocioRelacionada, 3, vOSA.ID_EntidadNegocioRelacionada.ToString());
            cls_MELVIFEN_Combos.setValue(ddl_ID_EntidadNegocioRelacionada, vOSA.ID_EntidadNegocioRelacionada);
            // This format must match the one used by DateTime.ParseExact in guardaOSA. Otherwise a
            // save made right after a reload would fail to parse these fields.
            this.txtOsa_FechaEmbarque.Value = vOSA.Osa_FechaEmbarque.ToString("dd/MM/yyyy HH:mm");
            this.txtOsa_FechaCompromisoInicio.Value = vOSA.Osa_FechaCompromisoInicio.ToString("dd/MM/yyyy HH:mm");
            this.txtOsa_FechaCompromisoTermino.Value = vOSA.Osa_FechaCompromisoTermino.ToString("dd/MM/yyyy HH:mm");
            this.txtOsa_Area.Value = vOSA.Osa_Area;
            this.txtOsa_AreaContacto.Value = vOSA.Osa_AreaContacto;
            // Both grids read the order ID from session, not from the textbox filled above.
            cargaGridOrdenSalidaDetalle();
            cargaGridOrdenSalidaDetalle_Consulta_Agrupado();
            // The stored delivery contact wins only when it is non-blank. Otherwise the contact
            // loaded from the address stays.
            if (vOSA.Osa_ContactoEntrega != null && vOSA.Osa_ContactoEntrega.Trim().Length > 0)
            {
                this.txtOsa_ContactoEntrega.Value = vOSA.Osa_ContactoEntrega.Trim();
            }

            // The estimated service time is computed only for priority 1, using the client and
            // address already loaded into vOSA. Every other priority clears the label.
            if (vOSA.ID_Prioridad == 1)
            {
                vOSA.TiempoEstimadoServicio();
                vOSA.asignaValores();
                this.lblTiempoEstimadoServicio.InnerText = vOSA.Osa_TiempoEstimadoServicio.Trim();
            }
            else
            {
                this.lblTiempoEstimadoServicio.InnerText = "";
            }

        }

        /// <summary>
        /// The origin client and address combos are enabled only when EditarEntidadOrigen returns
        /// true. Otherwise they keep whatever enabled state the markup gives them.
        /// </summary>
        private void ajustesInicialesDeForma()
        {
            clsMELVIFEN_Prc_OrdenSalida_Mobil vOSA = new clsMELVIFEN_Prc_OrdenSalida_Mobil();
            vOSA.BasedeDatos = Session["sBase"].ToString();
            if (vOSA.EditarEntidadOrigen())
            {
                ddl_ID_EntidadNegocioClienteOrigen.Enabled = true;
                ddl_ID_EntidadNegocioDireccionOrigen.Enabled = true;
            }
            // The three dates default to the current time in the same format that guardaOSA
            // parses. calculaTiempoEstimadoServicio may later replace the two commitment dates.
            this.txtOsa_FechaEmbarque.Value = DateTime.Now.ToString("dd/MM/yyyy HH:mm");
            this.txtOsa_FechaCompromisoInicio.Value = DateTime.Now.ToString("dd/MM/yyyy HH:mm");
            this.txtOsa_FechaCompromisoTermino.Value = DateTime.Now.ToString("dd/MM/yyyy HH:mm");
        }
        /// <summary>
        /// Fills the fixed lists. The origin client combo must be loaded before its address combo
        /// and contact, because those read its SelectedValue. The destination client combo is not
        /// filled here: it is loaded by a search or by cargaOrdenSalida.
        /// </summary>
        private void cargaCombos()
        {
            cls_MELVIFEN_Combos.Cedis_CargaCombo(ddl_ID_Cedis);
            cls_MELVIFEN_Combos.Prioridad_CargaCombo(ddl_ID_Prioridad);
            cls_MELVIFEN_Combos.Procedimiento_CargaCombo_TipoSalida(ddl_ID_ProcedimientoAlmacen);
            cls_MELVIFEN_Combos.Procedimiento_CargaCombo_TipoDistribucion(ddl_ID_ProcedimientoDistribucion);
            cls_MELVIFEN_Combos.Estatus_CargaCombo_12(ddl_ID_Estatus);
            cls_MELVIFEN_Combos.EntidadNegocio_CargaClienteOrigen(ddl_ID_EntidadNegocioClienteOrigen);
            CargaCombo_EntidadNegocioDireccion_Origen();
            CargaContacto_Origen();
            cls_MELVIFEN_Combos.Transportista_CargaCombo(ddl_ID_Transportista);
        }
        /// <summary>
        /// Looks up the origin contact text from the currently selected origin client and address.
        /// </summary>
        private void CargaContacto_Origen()
        {
            cls_MELVIFEN_Combos.EntidadNegocioDireccion_CargaContacto(txtContacto, ddl_ID_EntidadNegocioClienteOrigen.SelectedValue, ddl_ID_EntidadNegocioDireccionOrigen.SelectedValue);
        }
        /// <summary>
        /// Reloads the addresses for the selected origin client and then refreshes the contact.
        /// This keeps the contact in line with whichever address ends up selected after the reload.
        /// </summary>
        private void CargaCombo_EntidadNegocioDireccion_Origen()
        {
            cls_MELVIFEN_Combos.EntidadNegocioDireccion_CargaCombo(ddl_ID_EntidadNegocioDireccionOrigen, ddl_ID_EntidadNegocioClienteOrigen.SelectedValue);
            CargaContacto_Origen();
        }

        /// <summary>
        /// The boolean result is ignored. guardaOSA shows its own success or error messages.
        /// </summary>
        protected void imgGuardar_Click(object sender, ImageClickEventArgs e)
        {
            guardaOSA();
        }
        /// <summary>
        /// Runs the checks in a fixed order. The first failure shows one message and returns false,
        /// so the user sees only one problem per save. "-1" marks the placeholder choice in the
        /// combos. The destination client is checked against both "" and "-1".
        /// </summary>
        private Boolean validaDatos()
        {

            /*Si han elegido alguno de los tipos de salida producto en venta... */
            if (ddl_ID_ProcedimientoAlmacen.SelectedValue != "-1")
            {
                // When a warehouse procedure is chosen, a reference is required unless the
                // distribution procedure is one of the three listed codes. For example, procedure
                // "5" with distribution "134" and a blank reference passes this check.
                if (this.txtOsa_Referencia.Value.Trim() == "" &&
                    (ddl_ID_ProcedimientoDistribucion.SelectedValue != "134" &&
                     ddl_ID_ProcedimientoDistribucion.SelectedValue != "203" &&
                     ddl_ID_ProcedimientoDistribucion.SelectedValue != "204"))
                {
                    clsMELVIFEN_Utils.muestraError(this, "Es necesario la Referencia");
                    return false;
                }
            }

            // Choosing a distribution procedure makes the destination client and all three dates
            // mandatory.
            if (ddl_ID_ProcedimientoDistribucion.SelectedValue.ToString() != "-1")
            {
                if (ddl_ID_EntidadNegocioClienteDestino.SelectedValue.ToString() == "")
                {
                    clsMELVIFEN_Utils.muestraError(this, "Es necesario el Cliente Destino");
                    return false;
                }
                if (this.txtOsa_FechaEmbarque.Value.Trim() == "")
                {
                    clsMELVIFEN_Utils.muestraError(this, "Es necesario la fecha de embarque");
                    return false;
                }
                if (this.txtOsa_FechaCompromisoInicio.Value.Trim() == "")
                {
                    clsMELVIFEN_Utils.muestraError(this, "Es necesario la fecha de Inicio");
                    return false;
                }
                if (this.txtOsa_FechaCompromisoTermino.Value.Trim() == "")
                {
                    clsMELVIFEN_Utils.muestraError(this, "Es necesario la fecha de Termino");
                    return false;
                }
            }
            // The same client may appear as both origin and destination only if the two addresses
            // differ. Same client with same address is rejected.
            if (ddl_ID_EntidadNegocioClienteDestino.SelectedValue.ToString() == ddl_ID_EntidadNegocioClienteOrigen.SelectedValue.ToString())
            {
                if (ddl_ID_EntidadNegocioDireccionOrigen.SelectedValue.ToString() == ddl_ID_EntidadNegocioDireccionDestino.SelectedValue.ToString())
                {
                    clsMELVIFEN_Utils.muestraError(this, "No pueden Ser los mismos lugares de entrega");
                    return false;
                }

            }
            if (ddl_ID_EntidadNegocioClienteDestino.SelectedValue.ToString() == "-1")
            {
                clsMELVIFEN_Utils.muestraError(this, "Es necesario el Cliente Destino");
                return false;
            }
            else if (ddl_ID_EntidadNegocioDireccionDestino.SelectedValue.ToString() == "-1" ||
                     ddl_ID_EntidadNegocioDireccionDestino.SelectedItem.ToString() == "")
            {
                clsMELVIFEN_Utils.muestraError(this, "Es necesario el lugar de entrega destino");
                return false;
            }
            else if (ddl_ID_ProcedimientoAlmacen.SelectedValue.ToString() == "-1" &
                     ddl_ID_ProcedimientoDistribucion.SelectedValue.ToString() == "-1")
            {
                clsMELVIFEN_Utils.muestraError(this, "Es necesario el Tipo de Salida o de distribución");
                return false;
            }
            else if (ddl_ID_EntidadNegocioClienteOrigen.SelectedValue.ToString() == "-1")
            {
                clsMELVIFEN_Utils.muestraError(this, "Es necesario el cliente Origen");
                return false;
            }
            else if (ddl_ID_Estatus.SelectedValue.ToString() == "-1")
            {
                clsMELVIFEN_Utils.muestraError(this, "Es necesario el Estatus");
                return false;
            }
            return true;
        }
        protected void imgBuscaProducto_Click(object sender, ImageClickEventArgs e)
        {
            // Clears the quantity before a new search, then loads the product grid with kit family
            // 0.
            this.txtOsd_Cantidad.Value = "";
            cargaGridProducto();
        }
        protected void imgBuscaProducto_ConDetalleKit_Click(object sender, ImageClickEventArgs e)
        {
            int vID_ProductoFamiliaConsultaDetalle = 0;
            // A blank or non-numeric family leaves 0, which makes cargaGridProducto behave like
            // the plain search.
            int.TryParse(this.txtID_ProductoFamiliaConsultaDetalle.Value.Trim(), out vID_ProductoFamiliaConsultaDetalle);
            cargaGridProducto(vID_ProductoFamiliaConsultaDetalle);
        }
        private void cargaGridProducto()
        {
            cargaGridProducto(0);
        }
        /// <summary>
        /// Queries available products filtered by the search text, the destination client and
        /// address, the distribution procedure and an optional kit family. The returned DataSet
        /// must hold at least two tables: table 0 feeds the bulk-selection grid and table 1 feeds
        /// the kit grid.
        /// </summary>
        private void cargaGridProducto(int _ID_ProductoFamiliaConsultaDetalle)
        {
            int iID_ProcedimientoDistribucion = 0, iID_EntidadNegocio = 0, iID_EntidadNegocioDireccion = 0;
            string vScript = "";
            clsMELVIFEN_Cat_Producto vPrd = new clsMELVIFEN_Cat_Producto();
            vPrd.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
            vPrd.Prd_ClaveProducto = txtBuscaProducto.Value.Trim();
            vPrd.ID_ProductoFamiliaConsultaDetalle = _ID_ProductoFamiliaConsultaDetalle;
            vPrd.ID_PersonaUsuario = int.Parse(Session["ID_Persona"].ToString());

            // TryParse leaves 0 for an empty or non-numeric selection. A "-1" placeholder parses
            // to -1 and is passed on as is.
            int.TryParse(this.ddl_ID_EntidadNegocioClienteDestino.SelectedValue, out iID_EntidadNegocio);
            vPrd.ID_EntidadNegocio = iID_EntidadNegocio;
            int.TryParse(this.ddl_ID_EntidadNegocioDireccionDestino.SelectedValue, out iID_EntidadNegocioDireccion);
            vPrd.ID_EntidadNegocioDireccion = iID_EntidadNegocioDireccion;

            int.TryParse(ddl_ID_ProcedimientoDistribucion.SelectedValue, out iID_ProcedimientoDistribucion);
            vPrd.ID_ProcedimientoDistribucion = iID_ProcedimientoDistribucion;
            vPrd.Tipo = "0";
            DataSet di = vPrd.Producto_Disponible();

            /*la primera vez que se carga la tabla de productos se muestra*/
            grdDetalleMasivo.DataSource = di.Tables[0];
            grdDetalleMasivo.DataBind();

            /*la segunda solo se muestra cuando se busca con el botón azul de abajo (el de detalle de kit)*/
            grdDetalleKit.DataSource = di.Tables[1];
            grdDetalleKit.DataBind();
            // The kit branch applies only when a family was requested and the kit table has rows.
            // It opens the modal, shows the kit grid and scrolls inside the modal to the kit
            // section. Otherwise the page scrolls to the detail editor before the modal opens.
            // Both branches set the first header cell to 24px and end with afterModalShown().
            if (_ID_ProductoFamiliaConsultaDetalle > 0 && di.Tables[1].Rows.Count > 0)
            {
                vScript = "$('#modDetalleMasivo').modal();" +
                          "$('#" + this.grdDetalleMasivo.ClientID + "').find('tr:first-child').find('th:first-child').attr('width', '24px');" +
                          "$('#" + this.grdDetalleKit.ClientID + "').css('display', 'table');" +
                          "$('#modDetalleMasivo').animate({ scrollTop: $('#divGrdDetalleKit').offset().top }, 'slow');" +
                          afterModalShown();
            }
            else
            {
                vScript = "$('html,body').animate({scrollTop: $('#divOrdenSalidaDetalleEdit').offset().top - 105},'slow');$('#modDetalleMasivo').modal();" +
                          "$('#" + this.grdDetalleMasivo.ClientID + "').find('tr:first-child').find('th:first-child').attr('width', '24px');" +
                          afterModalShown();
            }
            clsMELVIFEN_Utils.registraScript(this, vScript);
        }
        /// <summary>
        /// Returns true only when validation passes, GuardaOrdenSalida succeeds and its Error is
        /// "0". The ID returned by the save is stored in session as soon as GuardaOrdenSalida
        /// returns true, even if Error is not "0". guardaDetalleUnitario relies on that session
        /// value during a bulk save.
        /// </summary>
        private Boolean guardaOSA()
        {
            Boolean vRegresa = false;
            Boolean vProduccion = false;
            /*Si todo sale bien y la orden de salida ha sido guardada y la transaccion SQL se cierra sin pedos... entonces se guarda*/
            if (validaDatos())
            {
                int iIDCC = 0;
                clsMELVIFEN_Prc_OrdenSalida_Mobil vOSA = new clsMELVIFEN_Prc_OrdenSalida_Mobil();
                // Joins the bulk transaction when guardaDetalleMasivo opened one, so the header
                // and its items commit or roll back together.
                if (oOSA_Masiva != null && oOSA_Masiva.transaccionIniciada == true)
                {
                    vOSA.transaccionIniciada = oOSA_Masiva.transaccionIniciada;
                    vOSA.oTran = oOSA_Masiva.oTran;
                    vOSA.oConexion = oOSA_Masiva.oConexion;
                }
                vOSA.ID_Incidencia = txtID_Incidencia.Value.Trim();

                // These int.Parse calls need numeric session values and numeric combo selections.
                // validaDatos has already turned away the "-1" placeholders for the combos it
                // checks.
                vOSA.ID_PersonaEntidad = int.Parse(Session["sEntidad"].ToString());
                vOSA.ID_PersonaUsuario = int.Parse(Session["ID_persona"].ToString());
                vOSA.ID_Roll = int.Parse(Session["sRol"].ToString().Trim());
                vOSA.ID_PersonaContactoCallCenter = 0;
                vOSA.ID_EntidadNegocioClienteOrigen = int.Parse(ddl_ID_EntidadNegocioClienteOrigen.SelectedValue.ToString());
                vOSA.ID_EntidadNegocioClienteDestino = int.Parse(ddl_ID_EntidadNegocioClienteDestino.SelectedValue.ToString());
                vOSA.ID_EntidadNegocioDireccionOrigen = int.Parse(ddl_ID_EntidadNegocioDireccionOrigen.SelectedValue.ToString());
                vOSA.ID_EntidadNegocioDireccionDestino = int.Parse(ddl_ID_EntidadNegocioDireccionDestino.SelectedValue.ToString());
                // TryParse yields 0 when no related business entity is selected.
                vOSA.ID_EntidadNegocioRelacionada = int.TryParse(this.ddl_ID_EntidadNegocioRelacionada.SelectedValue, out iIDCC) ? iIDCC : iIDCC;
                vOSA.ID_EntidadNegocioDireccionConfirmado = 0;
                // The vehicle, warehouse and the remaining -1 and 0 values below are fixed for
                // every order saved from this page.
                vOSA.ID_Vehiculo = 1;
                vOSA.ID_ZonaEntrega = 0;
                vOSA.ID_ProcedimientoAlmacen = int.Parse(ddl_ID_ProcedimientoAlmacen.SelectedValue.ToString());
                vOSA.ID_ProcedimientoDistribucion = int.Parse(ddl_ID_ProcedimientoDistribucion.SelectedValue.ToString());
                vOSA.ID_UnidadMedida = 0;
                vOSA.ID_Estatus = int.Parse(ddl_ID_Estatus.SelectedValue.ToString());
                vOSA.ID_Almacen = 1;
                vOSA.ID_AlmacenLDD = -1;
                // The shipment type receives the same value as the warehouse procedure.
                vOSA.ID_TipoEnvio = (int.Parse(ddl_ID_ProcedimientoAlmacen.SelectedValue.ToString()));
                vOSA.ID_TipoEnvioHot = -1;
                vOSA.ID_EntidadNegocioClientePartner = 0;
                // Osa_Orden and Osa_Referencia both take the reference textbox value.
                vOSA.Osa_Orden = txtOsa_Referencia.Value.Trim();
                vOSA.Osa_Cantidad = 0;
                vOSA.Osa_RestriccionTracCam = false;
                vOSA.Osa_Observaciones = txtOsa_Observaciones.Value.Trim();
                vOSA.Osa_MayoristaMinorista = false;
                // vProduccion is never changed, so this flag is always false.
                vOSA.Osa_ImportaExporta = vProduccion;
                vOSA.Osa_MontoImportaExporta = 0;
                vOSA.Osa_Referencia = txtOsa_Referencia.Value.Trim().Trim();
                vOSA.Osa_FacturarBultos = 0;
                vOSA.Osa_FacturarFH = 0;
                vOSA.Osa_LDD_Kilometraje = 0;
                vOSA.Osa_LDD_Autorizacion = "";
                vOSA.OS_Estandar = true;
                vOSA.BasedeDatos = Session["sBase"].ToString();
                vOSA.ID_Prioridad = int.Parse(ddl_ID_Prioridad.SelectedValue.ToString());
                vOSA.ID_FormaPago = -1;
                // The text must be exactly "dd/MM/yyyy HH:mm". Any other layout, such as one with
                // seconds, makes ParseExact throw.
                vOSA.Osa_FechaEmbarque = DateTime.ParseExact(this.txtOsa_FechaEmbarque.Value, "dd/MM/yyyy HH:mm", null);
                vOSA.Osa_FechaCompromisoInicio = DateTime.ParseExact(this.txtOsa_FechaCompromisoInicio.Value, "dd/MM/yyyy HH:mm", null);
                vOSA.Osa_FechaCompromisoTermino = DateTime.ParseExact(this.txtOsa_FechaCompromisoTermino.Value, "dd/MM/yyyy HH:mm", null);
                vOSA.Osa_Guia = "";
                vOSA.Osa_TarimaDoc = "";
                vOSA.Osa_TipoMaterialPeligroso = "";
                vOSA.ID_Transportista = int.Parse(ddl_ID_Transportista.SelectedValue);
                vOSA.Osa_Area = txtOsa_Area.Value.Trim();
                vOSA.Osa_AreaContacto = txtOsa_AreaContacto.Value.Trim();
                // A blank order ID marks a new order, which is saved with ID_OrdenSalida 0.
                if (txtID_Incidencia.Value == "")
                {
                    vOSA.ID_OrdenSalida = 0;
                }

                vOSA.ID_Cedis = int.Parse(ddl_ID_Cedis.SelectedValue.ToString());
                vOSA.Osa_ContactoEntrega = txtOsa_ContactoEntrega.Value.Trim();
                if (vOSA.GuardaOrdenSalida())
                {
                    Session["ID_Incidencia"] = vOSA.ID_Incidencia.ToString().Trim();
                    if (vOSA.Error != "0")
                    {
                        clsMELVIFEN_Utils.muestraError(this, vOSA.ErrorDesc.ToString().Trim());
                        return vRegresa;
                    }
                    else
                    {
                        // The textbox still holds the pre-save ID. A blank value means the order
                        // was just created, so the message shows the new ID from session.
                        // Otherwise it reports an edit.
                        if (this.txtID_Incidencia.Value.Trim().Length == 0)
                        {
                            vRegresa = true;
                            clsMELVIFEN_Utils.muestraExito(this, "Orden generada con éxito. Ticket " + Session["ID_Incidencia"].ToString().Trim() + ".");
                        }
                        else
                        {
                            vRegresa = true;
                            clsMELVIFEN_Utils.muestraExito(this, "Datos guardados con éxito.");
                        }
                        // A product left selected in the single-item combo is saved as a line as
                        // well, but only outside a bulk save.
                        if (this.ddl_ID_Producto.SelectedValue != "" && this.ddl_ID_Producto.SelectedValue != "-1")
                        {
                            /*si el button view de guardarOSA es mandado llamar desde la función guardaDetalle_Masivo se manda llamar esta función*/
                            if (oOSA_Masiva == null || oOSA_Masiva.transaccionIniciada == false)
                            {
                                guardaDetalle();
                            }
                        }
                        // Outside a bulk save, the form reloads immediately. During one,
                        // guardaDetalleMasivo reloads once after Commit.
                        if (oOSA_Masiva == null || oOSA_Masiva.transaccionIniciada == false)
                        {
                            cargaOrdenSalida();
                        }
                        return vRegresa;
                    }
                }
                else
                {
                    // A false result with an Error code shows the returned description. Without
                    // one, a generic message is shown.
                    if (vOSA.Error != "0")
                    {
                        clsMELVIFEN_Utils.muestraError(this, vOSA.ErrorDesc.ToString().Trim());
                        return vRegresa;
                    }
                    else
                    {
                        clsMELVIFEN_Utils.muestraError(this, "Datos no Guardados");
                        return vRegresa;
                    }
                }
            }
            else
            {
                return vRegresa;
            }
        }

        protected void imgNuevo_Click(object sender, ImageClickEventArgs e)
        {
            // Clears the current order before redirecting. The fresh GET then runs the first-load
            // path with no ID and shows an empty form.
            this.Session["ID_Incidencia"] = "";
            Response.Redirect("MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx");
        }
        /// <summary>
        /// A new destination client reloads its addresses and delivery contact, then recomputes the
        /// service time for the first address.
        /// </summary>
        protected void ddl_ID_EntidadNegocioClienteDestino_SelectedIndexChanged(object sender, EventArgs e)
        {
            CargaCombo_EntidadNegocioDireccion_Destino();
            calculaTiempoEstimadoServicio();
        }
        /// <summary>
        /// The contact uses whatever address is selected after the reload.
        /// </summary>
        private void CargaCombo_EntidadNegocioDireccion_Destino()
        {
            cls_MELVIFEN_Combos.EntidadNegocioDireccion_CargaCombo(ddl_ID_EntidadNegocioDireccionDestino, ddl_ID_EntidadNegocioClienteDestino.SelectedValue);
            cls_MELVIFEN_Combos.EntidadNegocioDireccion_CargaContacto(txtOsa_ContactoEntrega, ddl_ID_EntidadNegocioClienteDestino.SelectedValue, ddl_ID_EntidadNegocioDireccionDestino.SelectedValue);
        }
        /// <summary>
        /// Changing the destination address changes the contact and the service-time estimate.
        /// </summary>
        protected void ddl_ID_EntidadNegocioDireccionDestino_SelectedIndexChanged(object sender, EventArgs e)
        {
            cls_MELVIFEN_Combos.EntidadNegocioDireccion_CargaContacto(txtOsa_ContactoEntrega, ddl_ID_EntidadNegocioClienteDestino.SelectedValue, ddl_ID_EntidadNegocioDireccionDestino.SelectedValue);
            calculaTiempoEstimadoServicio();
        }
        protected void ddl_ID_EntidadNegocioClienteOrigen_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The origin addresses are reloaded before the contact is refreshed.
            CargaCombo_EntidadNegocioDireccion_Origen();
        }
        protected void ddl_ID_EntidadNegocioDireccionOrigen_SelectedIndexChanged(object sender, EventArgs e)
        {
            CargaContacto_Origen();
        }
        /// <summary>
        /// Loads the lines of the order in session. A positive kit ID in the hidden field restricts
        /// the query to that kit's detail; otherwise all lines are loaded. A non-numeric kit ID
        /// counts as 0.
        /// </summary>
        private void cargaGridOrdenSalidaDetalle()
        {
            clsMELVIFEN_Prc_OrdenSalida_Mobil vOSA = new clsMELVIFEN_Prc_OrdenSalida_Mobil();
            DataSet vDS = null;
            int n = 0;
            vOSA.BasedeDatos = Session["sBase"].ToString();
            vOSA.ID_Incidencia = Session["ID_Incidencia"].ToString();
            vOSA.ID_PersonaUsuario = int.Parse(Session["ID_Persona"].ToString());
            vOSA.ID_Roll = int.Parse(Session["sRol"].ToString().Trim());
            vOSA.Osa_ProductoDet = "";
            int.TryParse(this.txtID_ProductoKit.Value.Trim(), out n);
            if (n > 0)
            {
                vOSA.ID_ProductoKit = n;
                vDS = vOSA.Detalle_Consulta_DetalleKit();
            }
            else
            {
                vDS = vOSA.ObtienePartidasDetalle();
            }
            /*Metemos un nuevo rengon para que siempre haya al menos una columna*/
            if (vDS != null && vDS.Tables.Count > 0 && vDS.Tables[vDS.Tables.Count - 1].Rows.Count == 0)
            {
                // NewRow gives a row with column defaults, so the grid has one blank row to render
                // instead of nothing.
                DataRow vDR = vDS.Tables[vDS.Tables.Count - 1].NewRow();
                vDS.Tables[vDS.Tables.Count - 1].Rows.Add(vDR);
            }
            grdOrdenSalidaDetalle.DataSource = vDS;
            grdOrdenSalidaDetalle.DataBind();
        }
        /// <summary>
        /// Loads the grouped view of the same order lines. It uses the same blank-row padding when
        /// the last table is empty.
        /// </summary>
        private void cargaGridOrdenSalidaDetalle_Consulta_Agrupado()
        {
            clsMELVIFEN_Prc_OrdenSalida_Mobil vOSA = new clsMELVIFEN_Prc_OrdenSalida_Mobil();
            vOSA.BasedeDatos = Session["sBase"].ToString();
            vOSA.ID_Incidencia = Session["ID_Incidencia"].ToString();

            DataSet vDS = vOSA.Detalle_Consulta_Agrupado();
            if (vDS != null && vDS.Tables.Count > 0 && vDS.Tables[vDS.Tables.Count - 1].Rows.Count == 0)
            {
                DataRow vDR = vDS.Tables[vDS.Tables.Count - 1].NewRow();
                vDS.Tables[vDS.Tables.Count - 1].Rows.Add(vDR);
            }
            grdDetalle_Agrupado.DataSource = vDS;
            grdDetalle_Agrupado.DataBind();
        }
        /// <summary>
        /// Saves one line from the single-item controls. The product must parse to a positive
        /// integer. Messages are in Spanish when Session["culture"] is "es-MX" and in English
        /// otherwise.
        /// </summary>
        private Boolean guardaDetalle()
        {
            Boolean vRegresa = false;
            ClsUtilities vCU = new ClsUtilities();
            int vIntID_Producto = 0;
            int.TryParse(this.ddl_ID_Producto.SelectedValue.ToString().Trim(), out vIntID_Producto);
            if (this.ddl_ID_Producto.SelectedValue.ToString().Trim() == "" || vIntID_Producto <= 0)
            {
                if (Session["culture"].ToString() == "es-MX")
                {
                    clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar un producto");
                }
                else
                {
                    clsMELVIFEN_Utils.muestraError(this, "You need to select a product");
                }
                return vRegresa;
            }

            decimal vOsd_Cantidad;
            // Both branches use vOsd_Cantidad, which TryParse sets to 0 on failure. The textbox is
            // rewritten with the normalized value: for example "abc" becomes "0", and that 0 is
            // then saved as the quantity.
            this.txtOsd_Cantidad.Value = decimal.TryParse(this.txtOsd_Cantidad.Value.Trim(), out vOsd_Cantidad) ? vOsd_Cantidad.ToString() : vOsd_Cantidad.ToString();
            // The negative-quantity check is repeated inside guardaDetalleUnitario. That second
            // check also covers the paths that do not pass through here.
            if (vCU.IsNumeric(txtOsd_Cantidad.Value))
            {
                if (vOsd_Cantidad < 0)
                {
                    if (Session["culture"].ToString() == "es-MX")
                    {
                        clsMELVIFEN_Utils.muestraError(this, "La cantidad solicitada no puede ser negativa");
                    }
                    else
                    {
                        clsMELVIFEN_Utils.muestraError(this, "The amount requested can not be negative");
                    }
                    return vRegresa;
                }
            }
            vRegresa = guardaDetalleUnitario(vIntID_Producto, vOsd_Cantidad);
            return vRegresa;
        }
        /// <summary>
        /// Runs ValidaDisponible and sends the order only when it passes. On failure it reads the
        /// last result table to choose a reaction: a single row with a blank product shows
        /// MensajeDeResultado, an empty set flagged with ErrorMaleta "0" opens a confirmation
        /// modal, ErrorMaleta "2" shows ErrorDesc, and anything else lists the shortages in a grid
        /// modal.
        /// </summary>
        protected void imgEnviarOrdenSalida_Click(object sender, ImageClickEventArgs e)
        {
            int iResult = 0;
            clsMELVIFEN_Prc_OrdenSalida_Mobil vOrden = new clsMELVIFEN_Prc_OrdenSalida_Mobil();
            vOrden.BaseDeDatos = Session["sBase"].ToString();
            vOrden.ID_PersonaUsuario = int.TryParse(Session["ID_Persona"].ToString(), out iResult) ? iResult : iResult;
            vOrden.ID_Incidencia = txtID_Incidencia.Value.Trim();
            /*primero se manda llamar a ValidaDisponible, si algo sale mal mostramos mensaje*/
            if (!vOrden.ValidaDisponible())
            {
                if (vOrden.LastTable().Rows.Count == 1 && vOrden.LastRow()["ID_Producto"].ToString().Trim() == "")
                {
                    clsMELVIFEN_Utils.muestraError(this, vOrden.MensajeDeResultado);
                }
                else if (vOrden.LastTable().Rows.Count > 0 &&
                        vOrden.LastRow()["MaletaVacia"].ToString().Trim().Length > 0 &&
                        Boolean.Parse(vOrden.LastRow()["MaletaVacia"].ToString().Trim()) &&
                        vOrden.LastRow()["ErrorMaleta"].ToString().Trim() == "0")
                {
                    clsMELVIFEN_Utils.registraScript(this, "$('#modDisponibleValidaCeroPor').modal();" + afterModalShown());
                }
                else if (vOrden.LastTable().Rows.Count > 0 &&
                        vOrden.LastRow()["MaletaVacia"].ToString().Trim().Length > 0 &&
                        Boolean.Parse(vOrden.LastRow()["MaletaVacia"].ToString().Trim()) &&
                        vOrden.LastRow()["ErrorMaleta"].ToString().Trim() == "2")
                {
                    clsMELVIFEN_Utils.muestraError(this, vOrden.LastRow()["ErrorDesc"].ToString().Trim());
                }
                else
                {
                    // Resultado is bound as returned, so the modal lists every row that
                    // ValidaDisponible produced.
                    grdDisponibleValida.DataSource = vOrden.Resultado;
                    grdDisponibleValida.DataBind();
                    clsMELVIFEN_Utils.registraScript(this, "$('#modDisponibleValida').modal();" + afterModalShown());
                }

            }
            else
            {
                generaTicketOperacion();
            }
        }
        /// <summary>
        /// Chooses between the two send paths. Only the role in the hidden field equal to "55"
        /// combined with distribution procedure "203" or "204" goes to enviaCorreoCustomer; every
        /// other case calls enviarATablasOperacion.
        /// </summary>
        private void generaTicketOperacion()
        {
            /*se envia el correo de customer si se trata de una orden de salida del portal customer*/
            if (txtID_Roll.Value.Trim() == "55" &&
                (ddl_ID_ProcedimientoDistribucion.SelectedValue.Trim() == "204" ||
                 ddl_ID_ProcedimientoDistribucion.SelectedValue.Trim() == "203"))
            {
                enviaCorreoCustomer();
            }
            else
            {
                enviarATablasOperacion();
            }
        }
        /// <summary>
        /// Builds a fresh order object with database, user and order ID, and shows its
        /// MensajeDeResultado as success or error depending on the call's result.
        /// </summary>
        private void enviaCorreoCustomer()
        {
            int iResult = 0;
            clsMELVIFEN_Prc_OrdenSalida_Mobil vOrden = new clsMELVIFEN_Prc_OrdenSalida_Mobil();
            vOrden.BaseDeDatos = Session["sBase"].ToString();
            vOrden.ID_PersonaUsuario = int.TryParse(Session["ID_Persona"].ToString(), out iResult) ? iResult : iResult;
            vOrden.ID_Incidencia = txtID_Incidencia.Value.Trim();
            if (vOrden.enviaCorreoCustomer())
            {
                clsMELVIFEN_Utils.muestraExito(this, vOrden.MensajeDeResultado);
            }
            else
            {
                clsMELVIFEN_Utils.muestraError(this, vOrden.MensajeDeResultado);
            }
        }

        /// <summary>
        /// Same pattern as enviaCorreoCustomer, but calls enviarOrdenSalidaATablasProduccion.
        /// </summary>
        private void enviarATablasOperacion()
        {
            int iResult = 0;
            clsMELVIFEN_Prc_OrdenSalida_Mobil vOrden = new clsMELVIFEN_Prc_OrdenSalida_Mobil();
            vOrden.BaseDeDatos = Session["sBase"].ToString();
            vOrden.ID_PersonaUsuario = int.TryParse(Session["ID_Persona"].ToString(), out iResult) ? iResult : iResult;
            vOrden.ID_Incidencia = txtID_Incidencia.Value.Trim();
            if (vOrden.enviarOrdenSalidaATablasProduccion())
            {
                clsMELVIFEN_Utils.muestraExito(this, vOrden.MensajeDeResultado);
            }
            else
            {
                clsMELVIFEN_Utils.muestraError(this, vOrden.MensajeDeResultado);
            }
        }
        protected void imgGuardaEntidadNegocioDireccion_Click(object sender, ImageClickEventArgs e)
        {
            guardaEntidadNegocioDireccion();
        }
        /// <summary>
        /// Adds an address to the selected destination client. If no client is selected, TryParse
        /// leaves the client ID at 0. On success it clears the three inputs, reloads the
        /// destination address combo and selects the new address ID, which is read after
        /// asignaValores.
        /// </summary>
        private void guardaEntidadNegocioDireccion()
        {
            int iResult = 0;
            clsMELVIFEN_Cat_EntidadNegocioDireccion vEND = new clsMELVIFEN_Cat_EntidadNegocioDireccion();
            vEND.BaseDeDatos = Session["sBase"].ToString();
            vEND.ID_Persona = int.TryParse(Session["ID_Persona"].ToString(), out iResult) ? iResult : iResult;
            vEND.ID_PersonaUsuario = int.TryParse(Session["ID_Persona"].ToString(), out iResult) ? iResult : iResult;
            vEND.ID_EntidadNegocio = int.TryParse(ddl_ID_EntidadNegocioClienteDestino.SelectedValue, out iResult) ? iResult : iResult;
            // The country is fixed to "MEX" in both country fields.
            vEND.ID_Pais = "MEX";
            vEND.End_Pais = "MEX";
            vEND.End_Calle = txtEnd_Calle.Value.Trim();
            vEND.End_Contacto = txtEnd_Contacto.Value.Trim();
            vEND.End_CP = txtEnd_CP.Value.Trim();
            if (vEND.Guarda())
            {
                vEND.asignaValores();
                txtEnd_Calle.Value = "";
                txtEnd_Contacto.Value = "";
                txtEnd_CP.Value = "";
                cls_MELVIFEN_Combos.EntidadNegocioDireccion_CargaCombo(ddl_ID_EntidadNegocioDireccionDestino, ddl_ID_EntidadNegocioClienteDestino.SelectedValue);
                cls_MELVIFEN_Combos.setValue(ddl_ID_EntidadNegocioDireccionDestino, vEND.ID_EntidadNegocioDireccion);
                clsMELVIFEN_Utils.muestraExito(this, vEND.MensajeDeResultado);
            }
            else
            {
                clsMELVIFEN_Utils.muestraError(this, vEND.MensajeDeResultado);
            }
        }
        /// <summary>
        /// The search text narrows the destination client combo. Addresses and contact are then
        /// reloaded, the page scrolls to the delivery section and the service time is recomputed.
        /// </summary>
        protected void imgBuscaDestino_Click(object sender, ImageClickEventArgs e)
        {
            cls_MELVIFEN_Combos.EntidadNegocio_CargaClienteDestino(ddl_ID_EntidadNegocioClienteDestino, txtBuscaDestino.Value);
            CargaCombo_EntidadNegocioDireccion_Destino();
            clsMELVIFEN_Utils.registraScript(this, "$('html,body').animate({scrollTop: $('#divEntrega').offset().top - 105},'slow');");

            calculaTiempoEstimadoServicio();
        }
        /// <summary>
        /// Does nothing when no destination client is selected. The address value goes through
        /// int.Parse and must be numeric. For priority "1" it fills the center and FH_Sur labels
        /// and sets both commitment dates to now plus the center hours and minutes. Those date
        /// fields are locked, while other priorities unlock them and clear only the center label.
        /// </summary>
        private void calculaTiempoEstimadoServicio()
        {
            if (ddl_ID_EntidadNegocioClienteDestino.SelectedValue != "")
            {
                clsMELVIFEN_Prc_OrdenSalida_Mobil vOrden = new clsMELVIFEN_Prc_OrdenSalida_Mobil();
                vOrden.BaseDeDatos = Session["sBase"].ToString();
                vOrden.ID_EntidadNegocio = int.Parse(ddl_ID_EntidadNegocioClienteDestino.SelectedValue);
                vOrden.ID_EntidadNegocioDireccion = int.Parse(ddl_ID_EntidadNegocioDireccionDestino.SelectedValue);
                if (ddl_ID_Prioridad.SelectedValue == "1")
                {
                    vOrden.TiempoEstimadoServicio();
                    vOrden.asignaValores();
                    try
                    {
                        /*tiempos de servicio centro*/
                        this.lblTiempoEstimadoServicio.InnerText = "";
                        // For example, HorasServicio 2 and MinutosServicio 30 give "2 hrs. 30
                        // min.". Hours 0 with minutes 45 give " 45 min." with a leading space, and
                        // 0 and 0 leave the label empty.
                        if (vOrden.HorasServicio > 0)
                        {
                            this.lblTiempoEstimadoServicio.InnerText = vOrden.HorasServicio.ToString() + " hrs.";
                        }
                        if (vOrden.MinutosServicio > 0)
                        {
                            this.lblTiempoEstimadoServicio.InnerText += " " + vOrden.MinutosServicio.ToString() + " min.";
                        }

                        /*tiempos de servicio fh_sur*/
                        this.lblTiempoEstimadoServicioFH_Sur.InnerText = "";
                        // The FH_Sur label is built the same way from its own hours and minutes.
                        if (vOrden.HorasServicioFH_Sur > 0)
                        {
                            this.lblTiempoEstimadoServicioFH_Sur.InnerText = vOrden.HorasServicioFH_Sur.ToString() + " hrs.";
                        }
                        if (vOrden.MinutosServicioFH_Sur > 0)
                        {
                            this.lblTiempoEstimadoServicioFH_Sur.InnerText += " " + vOrden.MinutosServicioFH_Sur.ToString() + " min.";
                        }

                        /*fechas compromisos*/
                        this.txtOsa_FechaCompromisoInicio.Value = DateTime.Now.
                            AddHours(vOrden.HorasServicio).
                            AddMinutes(vOrden.MinutosServicio).ToString("dd/MM/yyyy HH:mm");
                        // Start and end are set to the same instant, computed from the center time
                        // only.
                        this.txtOsa_FechaCompromisoTermino.Value = DateTime.Now.
                            AddHours(vOrden.HorasServicio).
                            AddMinutes(vOrden.MinutosServicio).ToString("dd/MM/yyyy HH:mm");
                        // The locked dates stay locked until a later call here runs with a
                        // priority other than "1".
                        this.txtOsa_FechaCompromisoInicio.Disabled = true;
                        this.txtOsa_FechaCompromisoTermino.Disabled = true;
                    }
                    catch (Exception)
                    {
                        /*no hacemos nada*/
                    }
                }
                else
                {
                    this.txtOsa_FechaCompromisoInicio.Disabled = false;
                    this.txtOsa_FechaCompromisoTermino.Disabled = false;
                    this.lblTiempoEstimadoServicio.InnerText = "";
                }
            }
        }

        /// <summary>
        /// Loads related entities matching the search text, using the same literal type argument as
        /// cargaOrdenSalida.
        /// </summary>
        protected void imgBuscaEntidadNegocioRelacionada_Click(object sender, ImageClickEventArgs e)
        {
            cls_MELVIFEN_Combos.EntidadNegocio_Carga_EntidadNegocioTipo(ddl_ID_EntidadNegocioRelacionada, 3, this.txtBuscaEntidadNegocioRelacionada.Value.Trim());
        }

        protected void imgSeguimiento_Click(object sender, ImageClickEventArgs e)
        {
            // Redirects to the tracking page without saving anything.
            Response.Redirect("MELVIFEN_PrcSeguimientoGuias.aspx");
        }

        protected void imgProductoElimina_Click(object sender, ImageClickEventArgs e)
        {
            // Saves the product's line with quantity 0. If that product is the kit shown in the
            // detail panel, the kit fields are also cleared and the panel is hidden.
            if (guardaDetalleUnitario(this.txtID_Producto.Value.Trim(), "0"))
            {
                if (this.txtID_Producto.Value.Trim() == this.txtID_ProductoKit.Value.Trim())
                {
                    this.txtID_ProductoKit.Value = "";
                    this.txtID_ProductoKit_Descripcion.Value = "";
                    clsMELVIFEN_Utils.registraScript(this, "$('#div_GrdOrdenSalidaDetalle').css('display', 'none');");
                }
            }
        }

        /// <summary>
        /// String entry point. Unparseable text becomes 0 for both values: for example, product
        /// "abc" is sent as 0 and quantity "" as 0.
        /// </summary>
        private bool guardaDetalleUnitario(string tempID_Producto, string tempOsd_Cantidad)
        {
            int vInt_ID_Producto = 0;
            decimal vDec_Osd_Cantidad = 0;
            int.TryParse(tempID_Producto, out vInt_ID_Producto);
            decimal.TryParse(tempOsd_Cantidad, out vDec_Osd_Cantidad);
            return guardaDetalleUnitario(vInt_ID_Producto, vDec_Osd_Cantidad);
               
        }

        protected void imgEditaPartida_Click(object sender, ImageClickEventArgs e)
        {
            // Saves the typed quantity for the product in the hidden field, reusing the same path
            // as the single-line save.
            guardaDetalleUnitario(this.txtID_Producto.Value.Trim(), this.txtCantidadEdita.Value.Trim());
        }


        protected void ddl_ID_Producto_SelectedIndexChanged(object sender, EventArgs e)
        {
            muestraDisponible();
        }

        /// <summary>
        /// Shows the available quantity for the selected product. A non-numeric selection sends
        /// product 0.
        /// </summary>
        private void muestraDisponible()
        {
            int iResult = 0;
            clsMELVIFEN_Prc_OrdenSalida_Mobil vOrden = new clsMELVIFEN_Prc_OrdenSalida_Mobil();
            vOrden.BasedeDatos = Session["sBase"].ToString().Trim();
            vOrden.ID_Producto = int.TryParse(ddl_ID_Producto.SelectedValue.Trim(), out iResult) ? iResult : iResult;
            this.txtOed_CantidadDisponible.Value = vOrden.Producto_Disponible().ToString();
        }
        protected void imgGuardaDetalleMasivo_Click(object sender, ImageClickEventArgs e)
        {
            guardaDetalleMasivo();
        }
        /// <summary>
        /// Saves the header and every selected line in one transaction. The hidden field holds
        /// entries separated by "|", each as "ID,quantity,lot,serial"; for example
        /// "15,3,L1,S9|22,1,L2,S4" gives two lines. Any failed line rolls everything back, and
        /// after a full success the form reloads once.
        /// </summary>
        private bool guardaDetalleMasivo()
        {
            Boolean vRegresa = false;
            if (txtID_Producto_Seleccionado.Value == "")
            {
                clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar al menos una partida para guardar en este ticket.");
                return vRegresa;
            }
            string[] stringSeparators = new string[] { "|" };
            string[] vProducto_Seleccionado_1;
            // RemoveEmptyEntries drops empty parts, so a trailing "|" adds no entry.
            vProducto_Seleccionado_1 = txtID_Producto_Seleccionado.Value.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);

            int vIntID_Producto = 0;
            // The quantity is parsed as an integer, so "2.5" fails TryParse and becomes 0. The
            // value is widened to decimal when it is passed on.
            int vIntOsd_Cantidad = 0;
            string vStrOsd_Lote = "";
            string vStrOsd_Serie = "";
            // The field must be replaced and configured before BeginTransaction. guardaOSA then
            // sees transaccionIniciada and joins the transaction.
            inicializaOSA_Masiva();
            oOSA_Masiva.BeginTransaction();
            if (guardaOSA())
            {
                string[] stringSeparators2 = new string[] { "," };
                foreach (string Producto_Seleccionado_i in vProducto_Seleccionado_1)
                {
                    string[] vProducto_Detalle_Seleccionado;
                    // Empty fields are also dropped here, so each entry needs four non-empty
                    // parts. With an empty lot, the serial would shift to index 2 and index 3
                    // would be out of range.
                    vProducto_Detalle_Seleccionado = Producto_Seleccionado_i.Split(stringSeparators2, StringSplitOptions.RemoveEmptyEntries);
                    int.TryParse(vProducto_Detalle_Seleccionado[0].Trim(), out vIntID_Producto);
                    int.TryParse(vProducto_Detalle_Seleccionado[1].Trim(), out vIntOsd_Cantidad);
                    vStrOsd_Lote = vProducto_Detalle_Seleccionado[2].Trim();
                    vStrOsd_Serie = vProducto_Detalle_Seleccionado[3].Trim();

                    if (!guardaDetalleUnitario(vIntID_Producto, vIntOsd_Cantidad, vStrOsd_Lote, vStrOsd_Serie))
                    {
                        // The first failing line undoes the header and all lines saved so far in
                        // this request.
                        oOSA_Masiva.Rollback();
                        return false;
                    }

                    vIntID_Producto = 0;
                    vIntOsd_Cantidad = 0;
                }
                oOSA_Masiva.Commit();
                cargaOrdenSalida();
            }
            else
            {
                oOSA_Masiva.Rollback();
            }
            return vRegresa;
        }
        /*the general*/
        private bool guardaDetalleUnitario(int tempID_Producto, decimal tempOsd_Cantidad)
        {
            // Lot and serial are sent as empty strings.
            return guardaDetalleUnitario(tempID_Producto, tempOsd_Cantidad, "", "");
        }
        /*the personalized*/
        private bool guardaDetalleUnitario(int tempID_Producto, decimal tempOsd_Cantidad, string tempOsd_Lote, string tempOsd_Serie)
        {
            // Every line save ends here. A negative quantity is rejected before anything is sent,
            // and zero is allowed. The result is true only when the Error in the last result table
            // is "0".
            Boolean vRegresa = false;
            ClsUtilities vCU = new ClsUtilities();
            clsMELVIFEN_Prc_OrdenSalida_Mobil vOSA = new clsMELVIFEN_Prc_OrdenSalida_Mobil();
            // During a bulk save, the detail write goes through the same connection and
            // transaction as the header.
            if (oOSA_Masiva != null && oOSA_Masiva.transaccionIniciada == true)
            {
                vOSA.transaccionIniciada = oOSA_Masiva.transaccionIniciada;
                vOSA.oTran = oOSA_Masiva.oTran;
                vOSA.oConexion = oOSA_Masiva.oConexion;
            }
            if (tempOsd_Cantidad < 0)
            {
                if (Session["culture"].ToString() == "es-MX")
                {
                    clsMELVIFEN_Utils.muestraError(this, "La cantidad solicitada no puede ser negativa");
                }
                else
                {
                    clsMELVIFEN_Utils.muestraError(this, "The amount requested can not be negative");
                }
                return vRegresa;
            }
            vOSA.BasedeDatos = Session["sBase"].ToString().Trim();
            // The order ID comes from session, not from the textbox. In a bulk save on a new
            // order, guardaOSA has just stored the new ID there.
            vOSA.ID_Incidencia = Session["ID_Incidencia"].ToString();
            vOSA.ID_Producto = tempID_Producto;
            vOSA.Osd_Cantidad = tempOsd_Cantidad;
            vOSA.Osd_Lote = tempOsd_Lote.Trim();
            vOSA.Osd_Serie = tempOsd_Serie.Trim();
            vOSA.ID_PersonaUsuario = int.Parse(Session["ID_Persona"].ToString());
            vOSA.ID_Roll = int.Parse(Session["sRol"].ToString().Trim());
            DataSet di = vOSA.GuardaOrdenSalidaDetalle();
            // Success is read from the first row of the last table returned. The failure branch
            // below reads Error from the first table instead.
            if (clsMELVIFEN_Utils.LastTable(di).Rows[0]["Error"].ToString() == "0")
            {
                // The message, the input reset and the grid reloads happen only outside a bulk
                // save. The bulk path refreshes once after it commits.
                if (oOSA_Masiva == null || oOSA_Masiva.transaccionIniciada == false)
                {
                    if (Session["Culture"].ToString() == "es-MX")
                    {
                        clsMELVIFEN_Utils.muestraExito(this, "Datos Guardados");
                    }
                    else
                    {
                        clsMELVIFEN_Utils.muestraExito(this, "Data Saved");
                    }
                    this.txtOsd_Cantidad.Value = "";
                    this.ddl_ID_Producto.Items.Clear();
                    cargaGridOrdenSalidaDetalle();
                    cargaGridOrdenSalidaDetalle_Consulta_Agrupado();
                }
                vRegresa = true;
            }
            else
            {
                // Error code "20" gets its own message. Any other code shows MensajeDeResultado,
                // which is the same text in both language branches.
                if (di.Tables[0].Rows[0]["Error"].ToString() == "20")
                {
                    if (Session["Culture"].ToString() == "es-MX")
                    {
                        clsMELVIFEN_Utils.muestraError(this, "No se puede desapartar ya se escaneo");
                    }
                    else
                    {
                        clsMELVIFEN_Utils.muestraError(this, "Can not remove the hold, if it was scanned");
                    }
                }
                else
                {
                    if (Session["Culture"].ToString() == "es-MX")
                    {
                        clsMELVIFEN_Utils.muestraError(this, vOSA.MensajeDeResultado);
                    }
                    else
                    {
                        clsMELVIFEN_Utils.muestraError(this, vOSA.MensajeDeResultado);
                    }
                }
                vRegresa = false;
            }
            return vRegresa;
        }
        /// <summary>
        /// Replaces the bulk object with one set up from session. The order ID is copied only when
        /// the session holds a non-blank value, so a new order leaves it unset.
        /// </summary>
        private void inicializaOSA_Masiva()
        {
            oOSA_Masiva = new clsMELVIFEN_Prc_OrdenSalida_Mobil();
            oOSA_Masiva.BasedeDatos = Session["sBase"].ToString().Trim();
            oOSA_Masiva.ID_PersonaUsuario = int.Parse(Session["ID_Persona"].ToString());
            oOSA_Masiva.ID_Roll = int.Parse(Session["sRol"].ToString().Trim());
            if (Session["ID_Incidencia"] != null && Session["ID_Incidencia"].ToString().Trim().Length > 0)
            {
                oOSA_Masiva.ID_Incidencia = Session["ID_Incidencia"].ToString();
            }
        }
        protected void imgDetalleDeProductoKit_Click(object sender, ImageClickEventArgs e)
        {
            // Reloads the detail grid, filtered by the kit ID in the hidden field, and scrolls to
            // it.
            cargaGridOrdenSalidaDetalle();
            clsMELVIFEN_Utils.registraScript(this, "$('html,body').animate({scrollTop: $('#div_GrdOrdenSalidaDetalle').offset().top - 105},'slow');");
        }

        protected void imgEnviarConDisponibleParcial_Click(object sender, ImageClickEventArgs e)
        {
            // Sends the order without running ValidaDisponible again.
            generaTicketOperacion();
        }

        protected void ddl_ID_Prioridad_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A priority change locks or unlocks the commitment dates and recalculates them.
            calculaTiempoEstimadoServicio();
        }

        protected void imgFavoritos_Click(object sender, ImageClickEventArgs e)
        {
            // Lists the current user's favorite products, using the session person as both user
            // and owner, and opens the favorites modal.
            clsMELVIFEN_PersonaProductoFavorito vFavorito = new clsMELVIFEN_PersonaProductoFavorito();
            vFavorito.BaseDeDatos = Session["sBase"].ToString().Trim();
            vFavorito.ID_PersonaUsuario = int.Parse(Session["ID_Persona"].ToString());
            vFavorito.ID_Persona = int.Parse(Session["ID_Persona"].ToString());
            grdFavorito.DataSource = vFavorito.Consulta();
            grdFavorito.DataBind();
            clsMELVIFEN_Utils.registraScript(this, "$('#modFavorito').modal();" + afterModalShown());
        }

        public string afterModalShown()
        {
            // Returns the client call that every modal-opening script appends at its end.
            return "afterModalShown();";
        }

        protected void imgGuardaFavorito_Click(object sender, ImageClickEventArgs e)
        {
            guardaFavorito();
        }
        /*se guardan los productos n a n, por persona*/
        public bool guardaFavorito()
        {
            // Walks every control in every cell of every grid row, pairing a hidden product ID
            // with a status checkbox. Checked maps to status 1 and unchecked to 2. The tracking
            // variables are reset after each cell, so a pair is saved only when both controls sit
            // in the same cell. All saves share one transaction, and the first failure rolls back
            // and stops.
            bool vRegresa = false;
            System.Web.UI.HtmlControls.HtmlInputHidden hdnID_Producto = null;
            System.Web.UI.HtmlControls.HtmlInputCheckBox chkID_Estatus = null;
            int vChkID_Estatus = 0;
            int vID_Producto = 0;
            clsMELVIFEN_PersonaProductoFavorito vFavorito = new clsMELVIFEN_PersonaProductoFavorito();
            vFavorito.BaseDeDatos = Session["sBase"].ToString().Trim();
            vFavorito.ID_PersonaUsuario = int.Parse(Session["ID_Persona"].ToString());
            vFavorito.ID_Persona = int.Parse(Session["ID_Persona"].ToString());

            vFavorito.BeginTransaction();
            foreach (System.Web.UI.WebControls.DataGridItem vDataGridItem in grdFavorito.Items)
            {
                foreach (System.Web.UI.WebControls.TableCell vTableCell in vDataGridItem.Cells)
                {
                    foreach (System.Web.UI.Control vControl in vTableCell.Controls)
                    {
                        if (vControl.ID != null && vControl.ID.Contains("hdnID_Producto"))
                        {
                            hdnID_Producto = (System.Web.UI.HtmlControls.HtmlInputHidden)(vControl);
                            int.TryParse(hdnID_Producto.Value.Trim(), out vID_Producto);
                        }
                        else if (vControl.ID != null && vControl.ID.Contains("chkID_Estatus"))
                        {
                            chkID_Estatus = (System.Web.UI.HtmlControls.HtmlInputCheckBox)(vControl);
                            if (chkID_Estatus.Checked)
                            {
                                vChkID_Estatus = 1;
                            }
                            else if (!chkID_Estatus.Checked)
                            {
                                vChkID_Estatus = 2;
                            }
                        }

                        // A pair is saved only when both controls were found and the product ID is
                        // positive. The reset that follows keeps one pair from carrying over into
                        // the next.
                        if (hdnID_Producto != null && chkID_Estatus != null && vID_Producto > 0 && vChkID_Estatus > 0)
                        {
                            vFavorito.ID_Producto = vID_Producto;
                            vFavorito.ID_Estatus = vChkID_Estatus;
                            if (!vFavorito.Guarda())
                            {
                                clsMELVIFEN_Utils.muestraError(this, vFavorito.MensajeDeResultado);
                                vFavorito.Rollback();
                                return vRegresa;
                            }
                            hdnID_Producto = null;
                            chkID_Estatus = null;
                            vChkID_Estatus = 0;
                            vID_Producto = 0;
                        }
                    }
                    hdnID_Producto = null;
                    chkID_Estatus = null;
                    vChkID_Estatus = 0;
                    vID_Producto = 0;
                }
            }
            // The message is captured before Commit, so the success text is the one left by the
            // last Guarda call.
            string vMensaje = vFavorito.MensajeDeResultado;
            if (vFavorito.Commit())
            {
                vRegresa = true;
                clsMELVIFEN_Utils.muestraExito(this, vMensaje);
            }
            else
            {
                clsMELVIFEN_Utils.muestraError(this, vFavorito.MensajeDeResultado);
                vFavorito.Rollback();
            }
            return vRegresa;
        }

        /// <summary>
        /// A page method callable from client script with session access. It caps its result at
        /// 1000 items: i is incremented before the check, so the loop breaks right after adding the
        /// 1000th row. It sends no destination client, address or kit family, unlike
        /// cargaGridProducto.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static System.Collections.Generic.List<Producto_Disponible> Producto_Disponible_WS(string strBusqueda, int tempID_ProcedimientoDistribucion)
        {
            int i = 0;
            System.Collections.Generic.List<Producto_Disponible> vListResultado = new System.Collections.Generic.List<Producto_Disponible>();
            clsMELVIFEN_Cat_Producto vPrd = new clsMELVIFEN_Cat_Producto();
            vPrd.BasedeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
            vPrd.Prd_ClaveProducto = strBusqueda.Trim();
            vPrd.ID_PersonaUsuario = int.Parse(System.Web.HttpContext.Current.Session["ID_Persona"].ToString());
            vPrd.ID_ProcedimientoDistribucion = tempID_ProcedimientoDistribucion;
            vPrd.Tipo = "0";
            DataSet vDS = vPrd.Producto_Disponible();
            Producto_Disponible vItem;
            foreach (DataRow vDR in vDS.Tables[0].Rows)
            {
                i++;
                vItem = new Producto_Disponible();
                // Each row is copied through asignaValores(DataRow), which this nested class does
                // not declare itself.
                vItem.asignaValores(vDR);
                vListResultado.Add(vItem);
                if (i > 999)
                {
                    break;
                }
            }
            return vListResultado;
        }

        /// <summary>
        /// The item type returned to the browser by Producto_Disponible_WS. Its properties are
        /// plain get/set wrappers over the private fields.
        /// </summary>
        public class Producto_Disponible : clsMELVIFEN_ClaseBase
        {

            private int _ID_Producto;
            private string _Prd_ClaveProducto;
            private string _Prd_Descripcion;
            private string _Concatenacion;
            /// <summary>
            /// The available quantity is held as text, not as a number.
            /// </summary>
            private string _Oed_CantidadDisponible;
            private string _TiempoEstimado;
            private int _ID_ProductoKit;
            private int _ID_ProductoKitFamilia;
            public int ID_Producto
            {
                get { return this._ID_Producto; }
                set { this._ID_Producto = value; }
            }

            public string Prd_ClaveProducto
            {
                get { return this._Prd_ClaveProducto; }
                set { this._Prd_ClaveProducto = value; }
            }

            public string Prd_Descripcion
            {
                get { return this._Prd_Descripcion; }
                set { this._Prd_Descripcion = value; }
            }

            public string Concatenacion
            {
                get { return this._Concatenacion; }
                set { this._Concatenacion = value; }
            }

            public string Oed_CantidadDisponible
            {
                get { return this._Oed_CantidadDisponible; }
                set { this._Oed_CantidadDisponible = value; }
            }

            public string TiempoEstimado
            {
                get { return this._TiempoEstimado; }
                set { this._TiempoEstimado = value; }
            }
            /// <summary>
            /// The kit and kit-family IDs travel to the client together with the product data.
            /// </summary>
            public int ID_ProductoKit
            {
                get { return this._ID_ProductoKit; }
                set { this._ID_ProductoKit = value; }
            }

            public int ID_ProductoKitFamilia
            {
                get { return this._ID_ProductoKitFamilia; }
                set { this._ID_ProductoKitFamilia = value; }
            }
        }


    }
}
