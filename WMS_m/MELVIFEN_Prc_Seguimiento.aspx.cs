/*
 * Runs a follow-up screen for an incident ticket. It loads the ticket's process and status lists
 * and its detail grid, then records a follow-up entry with date, contact, status, notes and a GPS
 * position. The incident id travels in Session["ID_Incidencia"], which is set either before the
 * page opens or by the search button, and every loader reads it from there. Each method repeats
 * the database choice: a session server value picks either a fixed database or the session's own
 * database. Saving runs its checks in a set order and then writes the follow-up. After that it may
 * email a notification and store a delay reason and the location, and it reloads the lists.
 */
using System;
using System.Data;
using System.Net.Mail;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WMS_m
{
    public partial class MELVIFEN_Prc_Seguimiento : System.Web.UI.Page
    {
        /// <summary>
        /// Rebuilt before every use in each handler. The page object lives for one request, so this
        /// field never carries anything between postbacks.
        /// </summary>
        clsMELVIFEN_Prc_Seguimiento oSeguimiento;              

        /// <summary>
        /// Runs only on the first request. It resets the inputs and, when an incident id is already
        /// in session, fills the status and process lists and the detail grid; postbacks skip all
        /// of this.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                txtBuscarTicketSalida.Value = string.Empty;
                txtContacto.Value = string.Empty;
                if (Session["ID_Incidencia"] != null)
                {
                    oSeguimiento = new clsMELVIFEN_Prc_Seguimiento();
                    // Here the status list always comes from this fixed database, while the search
                    // handler picks the database from the session server value.
                    oSeguimiento.BasedeDatos = "FH_DISTRIBUCION";
                    ddlEstatusProceso.DataSource = oSeguimiento.cargaEstatusSeguimiento();
                    ddlEstatusProceso.DataTextField = "est_nombre";
                    ddlEstatusProceso.DataValueField = "Id_Estatus";                    
                    ddlEstatusProceso.DataBind();
                    cargadatos();
                    CargaGrid();
                    // Set after the loaders, which read the id from session rather than from this
                    // box. The box mirrors the id for display and is read later by the notes,
                    // notification and delay-reason code.
                    txtBuscarTicketSalida.Value = Session["ID_Incidencia"].ToString();
                    // Pre-fills the follow-up date with the current time in the dd/MM/yyyy HH:mm
                    // shape that ValidarMotivoRetraso parses back.
                    txtFechaSeguimiento.Value = DateTime.Now.ToString("dd/MM/yyyy HH:mm");
                }
                else
                {
                    // With no incident in session the grid gets no data source; tableSelection
                    // only touches the header when rows exist.
                    tableSelection(grdIncidenciaDetalle, 1);
                    grdIncidenciaDetalle.DataBind();
                }

                // Only one specific session database shows the delay-reason picker. Its items are
                // appended from the reason query, each with descripcion as text and id as value.
                if (Session["sBaseD"].ToString().Trim() == "FH_BOSTON")
                {
                    lblMotivoRetraso.Visible = true;
                    ddlMotivoRetraso.Visible = true;
                    oSeguimiento = new clsMELVIFEN_Prc_Seguimiento();
                    oSeguimiento.BasedeDatos = Session["sBaseD"].ToString().Trim();
                    DataSet MotivosRetraso = oSeguimiento.CargaMotivosRetraso();
                    // Guards against a result with no tables or no rows, which leaves the list
                    // with whatever items it already had.
                    if (MotivosRetraso.Tables != null && MotivosRetraso.Tables.Count > 0 && MotivosRetraso.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in MotivosRetraso.Tables[0].Rows)
                        {
                            var lst = new ListItem(dr["descripcion"].ToString(), dr["id"].ToString());
                            ddlMotivoRetraso.Items.Add(lst);
                        }
                    }
                }
                else
                {
                    lblMotivoRetraso.Visible = false;
                    ddlMotivoRetraso.Visible = false;
                }
            }
        }

        /// <summary>
        /// Takes the ticket typed by the user, makes it the session's incident id, and reloads the
        /// process list, grid and date. An empty box only shows an error.
        /// </summary>
        protected void imgBuscarTicketSalida_Click(object sender, ImageClickEventArgs e)
        {
            if (txtBuscarTicketSalida.Value.Trim().Length == 0)
            {
                clsMELVIFEN_Utils.muestraError(this, "Debe escribir un número de ticket.");
            }
            else
            {
                // The status list is filled only while it is empty, which happens when the page
                // first opened without an incident in session.
                if (ddlEstatusProceso.Items.Count == 0)
                {
                    oSeguimiento = new clsMELVIFEN_Prc_Seguimiento();
                    // When the session server equals this value a fixed database is used;
                    // otherwise the session's database is used. The same choice is repeated
                    // throughout the page.
                    if (Session["sServidor"].ToString().Trim() != "10.10.4.5")
                    {
                        oSeguimiento.BasedeDatos = Session["sBaseD"].ToString();
                    }
                    else
                    {
                        oSeguimiento.BasedeDatos = "FH_DISTRIBUCION";
                    }
                    ddlEstatusProceso.DataSource = oSeguimiento.cargaEstatusSeguimiento();
                    ddlEstatusProceso.DataTextField = "est_nombre";
                    ddlEstatusProceso.DataValueField = "Id_Estatus";                    
                    ddlEstatusProceso.DataBind();
                }
                // Must be set before cargadatos and CargaGrid, since both read the incident id
                // from session.
                Session["ID_Incidencia"] = txtBuscarTicketSalida.Value.Trim();
                cargadatos();
                CargaGrid();
                txtFechaSeguimiento.Value = DateTime.Now.ToString("dd/MM/yyyy HH:mm");
            }
        }
        /// <summary>
        /// Loads the incident's detail rows for the current user into the grid. The first row's
        /// Error column decides between binding the data and showing its DesError text.
        /// </summary>
        private void CargaGrid()
        {
            clsMELVIFEN_IncidenciaDetalle IncidenciaDetalle = new clsMELVIFEN_IncidenciaDetalle();
            
            if (Session["sServidor"].ToString().Trim() != "10.10.4.5")
            {
                IncidenciaDetalle.BasedeDatos = Session["sBaseD"].ToString();
            }
            else
            {
                IncidenciaDetalle.BasedeDatos = "FH_DISTRIBUCION";
            }
            
            // Int32.Parse throws if the session value is not a number.
            IncidenciaDetalle.ID_PersonaUsuario = Int32.Parse(Session["Id_Persona"].ToString().Trim());
            IncidenciaDetalle.ID_Incidencia = Session["ID_Incidencia"].ToString();
            DataSet Dts = IncidenciaDetalle.CargaIncidenciaDetalle();
            // With zero rows nothing happens, so the grid keeps whatever it showed before.
            if (Dts.Tables[0].Rows.Count > 0)
            {
                // "0" in Error marks success. Any other value, e.g. "1", means the row carries a
                // message in DesError instead of data.
                if (Dts.Tables[0].Rows[0]["Error"].ToString().Trim() == "0")
                {
                    grdIncidenciaDetalle.DataSource = Dts;
                    grdIncidenciaDetalle.DataBind();
                    tableSelection(grdIncidenciaDetalle, 1);
                }
                else
                {
                    clsMELVIFEN_Utils.muestraError(this, Dts.Tables[0].Rows[0]["DesError"].ToString().Trim());
                    tableSelection(grdIncidenciaDetalle, 1);
                }
            }

        }
        /// <summary>
        /// Makes the grid's header row render as a thead section. For tipo 1 it also tags the first
        /// four header cells with data- attributes read by client-side table script: cell 0 gets
        /// data-toggle and data-class, and cells 1 to 3 get data-hide="phone".
        /// </summary>
        public void tableSelection(GridView grv, int tipo)
        {
            try
            {
                if (grv.Rows.Count > 0)
                {
                    grv.HeaderRow.TableSection = TableRowSection.TableHeader;
                    var cell = grv.HeaderRow.Cells;
                    switch (tipo)
                    {
                        case 1:
                            // Needs at least four header cells. With fewer, an index exception is
                            // raised, and the catch shows it as a "Revisar:" message.
                            cell[0].Attributes.Add("data-toggle", "true");
                            cell[0].Attributes.Add("data-class", "expand");
                            cell[1].Attributes.Add("data-hide", "phone");
                            cell[2].Attributes.Add("data-hide", "phone");
                            cell[3].Attributes.Add("data-hide", "phone");
                            break;
                        // Any other tipo only gets the thead change.
                        default:
                            break;
                    }
                }
            }
            catch (Exception exc)
            {
                clsMELVIFEN_Utils.muestraError(this, "Revisar: " + exc.Message);
            }
        }

        /// <summary>
        /// Fills the process list with the processes for the session's incident. The other filters
        /// are zero or empty, and the database is fixed whatever the session server is.
        /// </summary>
        public void cargadatos()
        {
            clsMELVIFEN_Cat_Proceso Proceso = new clsMELVIFEN_Cat_Proceso();
            Proceso.BasedeDatos = "FH_DISTRIBUCION";
            Proceso.ID_Proceso = 0;
            Proceso.Prc_Nombre = string.Empty;
            Proceso.ID_Estatus = 0;
            Proceso.ID_ProcedimientoTipo = 0;
            Proceso.ID_Incidencia = Session["ID_Incidencia"].ToString();
            ddlProceso.DataSource = Proceso.CargaProceso();
            ddlProceso.DataTextField = "Prc_Nombre";
            ddlProceso.DataValueField = "id_proceso";
            ddlProceso.DataBind();
        } 

        /// <summary>
        /// Saves one follow-up entry. The checks run in order, and any failing one shows an error
        /// and stops: manifest validation for process 13, a non-empty date, contact and status for
        /// process 8, the delay reason, and a GPS position. Then the notes are stored and the
        /// follow-up is written. On success the notification, delay reason and location follow, and
        /// the form is reset.
        /// </summary>
        protected void imgGuardar_Click(object sender, ImageClickEventArgs e)
        {
            DataAccess oData = new DataAccess();
            DataSet Dts = new DataSet();
            oData.DataBase = "FH_Distribucion";
            // The manifest key comes from Session["Incidencia_Manifiesto"]. Convert.ToString turns
            // a missing value into an empty string, and EscapaSql doubles its single quotes before
            // it is embedded in the statement.
            oData.Sentencia = "exec sp_MELVIFEN_ManifiestoVigilancia '" + EscapaSql(Convert.ToString(Session["Incidencia_Manifiesto"])) + "'";
            oData.GetData(ref Dts);
            if (Dts.Tables.Count > 0)
            {
                if (Dts.Tables[0].Rows.Count > 0)
                {
                    // Blocks only when process 13 is selected and the manifest's start date is
                    // null or its end date is blank. For any other process the manifest result has
                    // no effect.
                    if ((Dts.Tables[0].Rows[0]["Ide_FechaInicio"] == System.DBNull.Value || Dts.Tables[0].Rows[0]["Ide_FechaTermino"].ToString().Length == 0) && ddlProceso.SelectedValue.ToString() == "13")
                    {
                        clsMELVIFEN_Utils.muestraError(this, "El manifiesto aun no está validado por Vigilancia.");
                        return;
                    }
                    
                }
            }
            if (txtFechaSeguimiento.Value.Trim() == "")
            {
                clsMELVIFEN_Utils.muestraError(this, "Es necesario la Fecha");
            }
            else
            {
                // Process 8 also requires a contact and a chosen status, with "-1" treated as no
                // status.
                if (ddlProceso.SelectedValue.ToString() == "8")
                {
                    if (txtContacto.Value.Trim() == "")
                    {

                        clsMELVIFEN_Utils.muestraError(this, "Es necesario el contacto");
                        return;
                    }
                    if (ddlEstatusProceso.SelectedValue.ToString() == "-1")
                    {
                        clsMELVIFEN_Utils.muestraError(this, "Es necesario el estatus");
                        return;
                    }
                }

                // ValidarMotivoRetraso shows its own error, so this branch only returns.
                if (!ValidarMotivoRetraso())
                {
                    return;
                }

                // The GPS position arrives in two hidden fields, and both must be non-empty before
                // anything is written.
                if (hfLatitud.Value.Trim().Length == 0 || hfLongitud.Value.Trim().Length == 0)
                {
                    clsMELVIFEN_Utils.muestraError(this, "Es necesario una Posición GPS, ubicarse en una zona donde tenga cobertura.");
                }
                else
                {
                    string Fecha = "";
                    Fecha = txtFechaSeguimiento.Value.Trim();

                    // Notes are saved before the follow-up, and any exception from them is
                    // swallowed, so a notes failure never stops the save.
                    try
                    {
                        GuardarNotas_Ticket();
                    }
                    catch (Exception) { }

                    // This first database assignment is overwritten by the server check just
                    // below.
                    oSeguimiento = new clsMELVIFEN_Prc_Seguimiento();
                    oSeguimiento.BasedeDatos = Session["sBaseD"].ToString();
                    if (Session["sServidor"].ToString().Trim() != "10.10.4.5")
                    {
                        oSeguimiento.BasedeDatos = Session["sBaseD"].ToString();
                    }
                    else
                    {
                        oSeguimiento.BasedeDatos = "FH_DISTRIBUCION";
                    }
                    oSeguimiento.Id_incidencia = Session["ID_Incidencia"].ToString();
                    oSeguimiento.ID_Proceso = Int32.Parse(ddlProceso.SelectedItem.Value);
                    oSeguimiento.ID_Persona = Int32.Parse(Session["ID_Persona"].ToString());
                    oSeguimiento.Contacto = txtContacto.Value.Trim();
                    oSeguimiento.Fecha = Fecha;
                    // With no status item selected, ID_Estatus is not assigned here.
                    if (ddlEstatusProceso.SelectedIndex != -1)
                    {
                        oSeguimiento.ID_Estatus = Int32.Parse(ddlEstatusProceso.SelectedItem.Value);
                    }                    
                    DataSet Dato = oSeguimiento.ActualizaSeguimiento();
                    // Row presence is checked on the first table, while success is read from the
                    // Error column of the last table, where "0" means saved.
                    if (Dato.Tables[0].Rows.Count > 0)
                    {
                        if (Dato.Tables[Dato.Tables.Count - 1].Rows[0]["Error"].ToString() == "0")
                        {
                            // The notification email goes out only for processes 13 and 7 on one
                            // specific session database, and it uses the selected process's text
                            // in the body.
                            if ((ddlProceso.SelectedValue.ToString() == "13" || ddlProceso.SelectedValue.ToString() == "7") && Session["sBaseD"].ToString().Trim() == "FH_IXBENO")
                            {
                                EnviaNotificiacion(ddlProceso.SelectedItem.ToString());
                            }
                            // GuardarMotivoRetraso applies its own database and process checks, so
                            // it writes only in the case it tests for.
                            GuardarMotivoRetraso();
                            clsMELVIFEN_Utils.muestraExito(this, "Datos Guardados");
                            // Finds the first grid row whose ID_Proceso key equals the selected
                            // process and stores the GPS position against that row's
                            // ID_IncidenciaDetalle, then stops looking.
                            foreach (GridViewRow dr in grdIncidenciaDetalle.Rows)
                            {
                                if (grdIncidenciaDetalle.DataKeys[dr.RowIndex]["ID_Proceso"].ToString() == ddlProceso.SelectedItem.Value.Trim())
                                {

                                    oData = new DataAccess();
                                    // For this call the matching server value selects a different
                                    // fixed database from the one the follow-up write uses.
                                    if (Session["sServidor"].ToString() == "10.10.4.5")
                                    {
                                        oData.DataBase = "FH_Gestion";
                                    }
                                    else
                                    {
                                        oData.DataBase = Session["sBaseD"].ToString();
                                    }                                    
                                    // Latitude and longitude are quoted through EscapaSql; the
                                    // detail id comes from the grid's data keys.
                                    oData.Sentencia = "EXEC sp_MELVIFEN_IncidenciaDetalleUbicacion " + grdIncidenciaDetalle.DataKeys[dr.RowIndex]["ID_IncidenciaDetalle"].ToString() + ",'" + EscapaSql(hfLatitud.Value.Trim()) + "','" + EscapaSql(hfLongitud.Value.Trim()) + "'";
                                    oData.SQLExecute();
                                    break;
                                }
                            }

                            // Clears the contact, resets the date to now, and reloads the process
                            // list and grid so they reflect the saved entry.
                            txtContacto.Value = string.Empty;
                            txtFechaSeguimiento.Value = DateTime.Now.ToString("dd/MM/yyyy HH:mm");
                            cargadatos();
                            CargaGrid();
                        }
                        else
                        {
                            clsMELVIFEN_Utils.muestraError(this, Dato.Tables[Dato.Tables.Count - 1].Rows[0]["DesError"].ToString());
                        }
                    }
                    else
                    {
                        clsMELVIFEN_Utils.muestraError(this, "No es posible Guardar");
                    }

                }
            }
        }

        /// <summary>
        /// Stores the notes text for the ticket typed in the search box, and only when both the box
        /// and the notes are non-empty. The returned data set is not read.
        /// </summary>
        private void GuardarNotas_Ticket()
        {
            if (!string.IsNullOrEmpty(txtBuscarTicketSalida.Value.Trim()) && !string.IsNullOrEmpty(txtNotas.Value.Trim()))
            {
                oSeguimiento = new clsMELVIFEN_Prc_Seguimiento();
                if (Session["sServidor"].ToString().Trim() != "10.10.4.5")
                {
                    oSeguimiento.BasedeDatos = Session["sBaseD"].ToString();
                }
                else
                {
                    oSeguimiento.BasedeDatos = "FH_DISTRIBUCION";
                }
                oSeguimiento.Id_incidencia = txtBuscarTicketSalida.Value.Trim();
                oSeguimiento.ID_Persona = Int32.Parse(Session["ID_Persona"].ToString());
                oSeguimiento.Notas = txtNotas.Value.Trim();
                DataSet dts = oSeguimiento.GuardarNotas_Ticket();
            }
        }

        /// <summary>
        /// Builds an HTML email for the ticket and sends it over SMTP with settings read from the
        /// database. The first result table supplies the header fields and the second the product
        /// lines. Recipients come from the first cell of the ID_CorreosEstatusSalida parameter, and
        /// the sender, server, password and port come from the first row of ParametrosCorreo.
        /// </summary>
        private void EnviaNotificiacion(string Proceso)
        {
            oSeguimiento = new clsMELVIFEN_Prc_Seguimiento();           
            MailMessage objEmail;
            string Asunto = "";
            string Body = "";
            string cuerpo = "";        
            string Correos = "";
            string Correos2 = "";

            if (Session["sServidor"].ToString().Trim() != "10.10.4.5")
            {
                oSeguimiento.BasedeDatos = Session["sBaseD"].ToString();
            }
            else
            {
                oSeguimiento.BasedeDatos = "FH_DISTRIBUCION";
            }
            oSeguimiento.Id_incidencia = txtBuscarTicketSalida.Value.Trim();
            DataSet Dt = oSeguimiento.EnviaNotificacionSalida();
            // Nothing is built or sent when the notification query returns no header rows.
            if (Dt.Tables[0].Rows.Count > 0)
            {
                cuerpo = "<table width='100%'>";
                cuerpo = cuerpo + "<tr><td><font face='Tahoma' size=2><b> Ticket: </b></Font></td><td>" + txtBuscarTicketSalida.Value.Trim() + "</td></tr>";
                cuerpo = cuerpo + "<tr><td><font face='Tahoma' size=2><b> Entidad:</b></Font></td><td>" + Session["sBaseD"].ToString().Trim() + "</td></tr>";
                cuerpo = cuerpo + "<tr><td><font face='Tahoma' size=2><b> Almacen: </b></Font></td><td>" + Dt.Tables[0].Rows[0]["Alm_Descripcion"].ToString().Trim() + "</td></tr>";
                cuerpo = cuerpo + "<tr><td><font face='Tahoma' size=2><b> Identificador: </b></Font></td><td>" + Dt.Tables[0].Rows[0]["Inc_Identificador"].ToString().Trim() + "</td></tr>";
                cuerpo = cuerpo + "<tr><td><font face='Tahoma' size=2><b> Servicio: </b></Font></td><td>" + Dt.Tables[0].Rows[0]["Pro_Nombre"].ToString().Trim() + "</td></tr>";
                cuerpo = cuerpo + "<tr><td><font face='Tahoma' size=2><b> Proceso: </b></Font></td><td> " + Proceso + "</td></tr>";
                cuerpo = cuerpo + "<tr><td><font face='Tahoma' size=2><b> Fecha entrega compromiso: </b></Font></td><td>" + Dt.Tables[0].Rows[0]["Osa_FechaCompromisoTermino"].ToString().Trim() + "</td></tr>";
                cuerpo = cuerpo + "<tr><td><font face='Tahoma' size=2><b> Fecha de Embarque: </b></Font></td><td>" + Dt.Tables[0].Rows[0]["Embarque"].ToString().Trim() + "</td></tr>";
                cuerpo = cuerpo + "<tr><td><font face='Tahoma' size=2><b> Fecha de llegada a sitio: </b></Font></td><td>" + Dt.Tables[0].Rows[0]["LlegadaSitio"].ToString().Trim() + "</td></tr>";
                cuerpo = cuerpo + "<tr><td><font face='Tahoma' size=2><b> Fecha entrega realizada: </b></Font></td><td>" + Dt.Tables[0].Rows[0]["Entrega"].ToString().Trim() + "</td></tr>";
                cuerpo = cuerpo + "<tr><td><font face='Tahoma' size=2><b> Cliente: </b></Font></td><td>" + Dt.Tables[0].Rows[0]["Ene_RazonSocial"].ToString().Trim() + "</td></tr>";
                cuerpo = cuerpo + "<tr><td><font face='Tahoma' size=2><b> Contacto </b></Font></td><td>" + Dt.Tables[0].Rows[0]["End_Contacto"].ToString().Trim() + "</td></tr>";
                cuerpo = cuerpo + "<tr><td>&nbsp;</td><td>&nbsp;</td></tr>";
                cuerpo = cuerpo + "</table>";

                // The detail table gets one row per product in the second result table, showing
                // Prd_ClaveProducto, Prd_Descripcion and Cantidad.
                cuerpo = cuerpo + "<br><h5>Detalle </h5></br>";
                cuerpo = cuerpo + "<Table width='90%' border='1'  cellpadding='0' cellspacing='0'><tr align='center'><td><font face='Tahoma' size=2 color='darkBlue'><strong>Clave Producto</strong></font></td><td><font face='Tahoma' size=2 color='darkBlue'><strong>Descripcion</strong></font></td><td><font face='Tahoma' size=2 color='darkBlue'><strong>Cantidad</strong></font></td>";
                foreach (DataRow dr in Dt.Tables[1].Rows)
                {
                    cuerpo = cuerpo + "<tr  ><td><font face='Tahoma' size=1 color='darkgray'>" + dr["Prd_ClaveProducto"].ToString() + "</Font></td><td><font face='Tahoma' size=1 color='darkgray'>" + dr["Prd_Descripcion"].ToString() + "</font></td><td><font face='Tahoma' size=1 color='darkgray'>" + dr["Cantidad"].ToString() + "</font></td></tr>";
                }
                cuerpo = cuerpo + "</tr></Table>";
                Body += cuerpo;
                oSeguimiento = new clsMELVIFEN_Prc_Seguimiento();
                if (Session["sServidor"].ToString().Trim() != "10.10.4.5")
                {
                    oSeguimiento.BasedeDatos = Session["sBaseD"].ToString();
                }
                else
                {
                    oSeguimiento.BasedeDatos = "FH_DISTRIBUCION";
                }
                // Only the first column of the first row is read; with no rows Correos stays
                // empty.
                DataSet correos = oSeguimiento.GestionParametro("ID_CorreosEstatusSalida");
                if (correos.Tables[0].Rows.Count > 0)
                {
                    Correos = correos.Tables[0].Rows[0][0].ToString();
                }
                oSeguimiento = new clsMELVIFEN_Prc_Seguimiento();
                if (Session["sServidor"].ToString().Trim() != "10.10.4.5")
                {
                    oSeguimiento.BasedeDatos = Session["sBaseD"].ToString();
                }
                else
                {
                    oSeguimiento.BasedeDatos = "FH_DISTRIBUCION";
                }
                correos = oSeguimiento.GestionParametro("ID_CorreosEstatusSalida");
                if (correos.Tables[0].Rows.Count > 0)
                {
                    Correos2 = correos.Tables[0].Rows[0][0].ToString();
                }

                // Any failure while reading the mail settings or sending is caught and ignored, so
                // the save still reports success.
                try
                {
                    oSeguimiento = new clsMELVIFEN_Prc_Seguimiento();
                    if (Session["sServidor"].ToString().Trim() != "10.10.4.5")
                    {
                        oSeguimiento.BasedeDatos = Session["sBaseD"].ToString();
                    }
                    else
                    {
                        oSeguimiento.BasedeDatos = "FH_DISTRIBUCION";
                    }
                    DataSet R_parametros = oSeguimiento.ParametrosCorreo();
                    Asunto = "ADS MELVIFEN. " + Session["sBaseD"].ToString().Trim() + " de servicio Ticket " + txtBuscarTicketSalida.Value.Trim() + " Referencia del cliente " + Dt.Tables[0].Rows[0]["Inc_Identificador"].ToString().Trim();
                    // The recipient string goes in as MailMessage's "to" argument, which accepts
                    // several comma-separated addresses.
                    objEmail = new MailMessage(R_parametros.Tables[0].Rows[0]["Usuario"].ToString().Trim(), Correos, Asunto, Body);
                    objEmail.IsBodyHtml = true;
                    MailAddress FromEmail = new MailAddress(R_parametros.Tables[0].Rows[0]["Usuario"].ToString().Trim(), "ADS");

                    objEmail.From = FromEmail;
                    SmtpClient Smtp = new SmtpClient(R_parametros.Tables[0].Rows[0]["Servidor"].ToString().Trim());
                    Smtp.Credentials = new System.Net.NetworkCredential(R_parametros.Tables[0].Rows[0]["Usuario"].ToString().Trim(), R_parametros.Tables[0].Rows[0]["Password"].ToString().Trim());
                    // int.Parse throws inside the try if PuertoSMTP is not numeric, and the catch
                    // absorbs it.
                    Smtp.Port = int.Parse(R_parametros.Tables[0].Rows[0]["PuertoSMTP"].ToString());
                    objEmail.From = FromEmail;
                    Smtp.Send(objEmail);
                }
                catch (Exception)
                {


                }
                objEmail = null;
            }
           
        }

        /// <summary>
        /// Applies only to one specific session database; every other database passes. It asks the
        /// database whether the follow-up date is past the ticket's commitment date and refuses the
        /// save when it is and no delay reason is chosen.
        /// </summary>
        private bool ValidarMotivoRetraso()
        {
            if (Session["sBaseD"].ToString().Trim() == "FH_BOSTON")
            {
                DataAccess oData = new DataAccess();
                DataSet Dts = new DataSet();
                // Re-parses the date box and formats it again as dd/MM/yyyy HH:mm. DateTime.Parse
                // uses the current culture and throws on text it cannot read.
                string fecha = string.Format("{0:dd/MM/yyyy HH:mm}", DateTime.Parse(txtFechaSeguimiento.Value.Trim()));
                string resultado = string.Empty;
                string compromisoTermino = string.Empty;

                oData.DataBase = "FH_BOSTON";
                oData.Sentencia = "sp_MELVIFEN_MotivosRetrasoValidaFecha  @id_incidencia = '" + EscapaSql(txtBuscarTicketSalida.Value.Trim()) + "' , @fecha = '" + fecha + "'";
                oData.GetData(ref Dts);

                // With no result row, resultado stays empty and the check passes.
                if (Dts.Tables != null && Dts.Tables.Count > 0 && Dts.Tables[0].Rows.Count > 0)
                {
                    resultado = Dts.Tables[0].Rows[0]["resultado"].ToString();
                    compromisoTermino = Dts.Tables[0].Rows[0]["fechaCompromiso"].ToString();
                }

                // resultado "0" marks the date as past the commitment. Together with the reason
                // value "-1" it blocks the save, and the message shows the commitment date.
                if (resultado == "0" && ddlMotivoRetraso.SelectedValue == "-1")
                {
                    clsMELVIFEN_Utils.muestraError(this, "Se ha superado la fecha compromiso ( "+ compromisoTermino + "). Por favor indique un motivo de retraso");
                    return false;
                }
                else
                    return true;
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// Records the chosen delay reason for the session's incident, only on that same database
        /// and only for process 13. The result is not read.
        /// </summary>
        private void GuardarMotivoRetraso()
        {
            if (Session["sBaseD"].ToString().Trim() == "FH_BOSTON" && ddlProceso.SelectedValue.ToString().Trim() == "13")
            {
                DataAccess oData = new DataAccess();
                DataSet Dts = new DataSet();

                oData.DataBase = "FH_BOSTON";
                oData.Sentencia = "sp_MELVIFEN_MotivosRetrasoAlta  @id_incidencia = '" + EscapaSql(Session["ID_Incidencia"].ToString()) + "' ,@id_motivo = '" + EscapaSql(ddlMotivoRetraso.SelectedValue) + "'";
                oData.GetData(ref Dts);
            }
        }

        /// <summary>
        /// Doubles each single quote so a'b becomes a''b inside a quoted SQL literal; null becomes
        /// an empty string.
        /// </summary>
        private static string EscapaSql(string valor)
        {
            return valor == null ? string.Empty : valor.Replace("'", "''");
        }

        /// <summary>
        /// The "Ubicacion" command carries "latitude,longitude" in its argument. For example,
        /// "1.5,-2.5" fills the two hidden fields with "1.5" and "-2.5", and an argument without a
        /// comma clears both. A client script then opens the modUbicacionSeguimiento modal.
        /// </summary>
        protected void grdIncidenciaDetalle_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Ubicacion")
            {
                string[] Split = e.CommandArgument.ToString().Split(',');
                // Only the first two parts are used; any further comma-separated parts are
                // ignored.
                if (Split.Length > 1)
                {
                    hfLatitudGrid.Value = Split[0].ToString().Trim();
                    hfLongitudGrid.Value = Split[1].ToString().Trim();
                }
                else
                {
                    hfLatitudGrid.Value = "";
                    hfLongitudGrid.Value = "";
                }

                clsMELVIFEN_Utils.registraScript(this, "$('#modUbicacionSeguimiento').modal();\r\n");
                // The header attributes are applied again so they are present when the grid
                // renders on this postback.
                tableSelection(grdIncidenciaDetalle, 1);

            }
        }
    }
}
