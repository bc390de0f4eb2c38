/*
 * Sends a ticket's expense data and deposit requests to an accounting system through
 * clsMELVIFEN_AxDataAccess, then records the returned record ids back through stored procedures.
 * The deposit path runs generaSolicitudDeposito, then enviaSolicitudDepositoStd, which queries the
 * request, validates it, creates it unless an id already exists, and stores that id. The expense
 * path runs enviaGastosAxPorTicket, then envioPorTicketStd, which creates or reuses one header
 * from the first row and then sends each row as a detail and updates its income/expense record.
 * Every step shares state through this instance's properties, which asignaVariables fills from
 * data rows by reflection, so each step reads what the previous one left. Results and messages go
 * through generaResultado, and progress is appended to a daily log file by bitacora.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Reflection;

/// <summary>
/// Sentencia, BaseDeDatos, GeneraSet, ExecConResultadoStd, generaResultado, MensajeDeResultado and
/// Resultado are not declared here, so they come from clsMELVIFEN_ClaseBase.
/// </summary>
public class clsMELVIFEN_Ax_Gasto : clsMELVIFEN_ClaseBase 
{
	/// <summary>
	/// Created anew by each entry point that calls the accounting system; generaCabeceraGastos and
	/// generaDetalleGastos use the instance that envioPorTicketStd created just before them.
	/// </summary>
	private clsMELVIFEN_AxDataAccess oAxData;
    /// <summary>
    /// Replaced with the ticket's incidence by generaSolicitudDeposito and enviaGastosAxPorTicket.
    /// actualizaIngresoEgreso, setConnectionData and setErrorPersonaEntidadNoImplementada read the
    /// entity or database from it, so one of those entry points must run first.
    /// </summary>
    private clsMELVIFEN_Incidencia oIncidencia = new clsMELVIFEN_Incidencia();


    #region Constructores
    public clsMELVIFEN_Ax_Gasto()
    { }

    /// <summary>
    /// Only stores the ticket id; nothing is queried until a method is called.
    /// </summary>
    public clsMELVIFEN_Ax_Gasto(string _ID_Incidencia)
    {
        ID_Incidencia = _ID_Incidencia;
    }
    #endregion



    #region Métodos públicos
    /// <summary>
    /// Every filter is optional: an empty ticket, a zero or negative id, or a DateTime.MinValue
    /// date (the default of an unset DateTime property) is sent as NULL.
    /// </summary>
    public DataSet Consulta_Gastos_SolicitudDeposito()
    {
        // Single quotes in the ticket are doubled before quoting, so a'b becomes 'a''b'. Dates go
        // out as eight-digit yyyyMMdd text in quotes.
        Sentencia = "EXEC sp_MELVIFEN_Gastos_SolicitudDepositoConsulta @ID_Incidencia = " + ((ID_Incidencia == null || ID_Incidencia.Trim().Length == 0) ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'") + 
                                                       ",@ID_Estatus = " + (ID_Estatus              <= 0 ? "NULL" : ID_Estatus.ToString()) + 
                                                       ",@ID_PersonaOperador = " + (ID_PersonaOperador<= 0 ? "NULL" : ID_PersonaOperador.ToString()) +
                                                       ",@FechaInicio = " + ((FechaInicio == DateTime.MinValue ) ? "NULL" : "'" + FechaInicio.ToString("yyyyMMdd") + "'" ) + 
                                                       ",@FechaTermino = " + ((FechaTermino == DateTime.MinValue) ? "NULL" : "'" + FechaTermino.ToString("yyyyMMdd") + "'");
        return GeneraSet();
    }

    /// <summary>
    /// Records the status and the accounting request id against the ticket; the boolean comes
    /// straight from ExecConResultadoStd.
    /// </summary>
    public bool Gastos_SolicitudDeposito()
    {
        // The procedure is named without EXEC, which T-SQL accepts only because it is the first
        // statement of the batch.
        Sentencia = "sp_MELVIFEN_Gastos_SolicitudDeposito @ID_Incidencia = " + ((ID_Incidencia == null || ID_Incidencia.Trim().Length == 0) ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'") +
                                                       ",@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString()) +
                                                       ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString())+
                                                       ",@ID_SolicitudDepositoSistemaContable = " + (ID_SolicitudDepositoSistemaContable <= 0? "NULL" : ID_SolicitudDepositoSistemaContable.ToString());
        return ExecConResultadoStd();
    }
    /// <summary>
    /// Works on the incidence's own database, which it copies into BaseDeDatos before the request
    /// is built. Any entity other than 2899 falls through the switch and returns false without
    /// setting a message.
    /// </summary>
    public bool generaSolicitudDeposito()
    {
        bool blnResult = false;
        //obtener la persona entidad
        oIncidencia = new clsMELVIFEN_Incidencia(ID_Incidencia);
        int intIDPersonaEntidad = oIncidencia.ID_PersonaEntidad();
        this.BaseDeDatos = oIncidencia.Pem_BaseDatos();
        switch (intIDPersonaEntidad)
        {
            case 2899 :
                blnResult = enviaSolicitudDepositoStd();
                // After a successful send, the status is set to 1 and saved. The save's own result
                // is ignored, so the method still returns true if that update fails.
                if (blnResult)
                {
                    ID_Estatus = 1;
                    // When a new request was created, this sends the RecID that
                    // enviaSolicitudDepositoStd stored in ID_SolicitudDepositoSistemaContable.
                    this.Gastos_SolicitudDeposito();
                }
                break;
        }
        return blnResult;
    }
    /// <summary>
    /// Steps run in a fixed order: query the request row, validate it, create the request unless
    /// one already exists, then mark the ticket with the new id. Any failure returns false with
    /// MensajeDeResultado set.
    /// </summary>
    private bool enviaSolicitudDepositoStd()
    {
        bitacora("clsMELVIFEN_Ax_Gasto.enviaSolicitudDepositoStd");
        bool blnResult = false;
        //Inicializar objeto de acceso a datos de axapta
        oAxData = new clsMELVIFEN_AxDataAccess();
        //1.consulta información
        Sentencia = "EXEC sp_MELVIFEN_GastosSolicitudDeposito @ID_Incidencia = " + (( ID_Incidencia == null || ID_Incidencia.Trim().Length == 0)    ? "NULL": "'" + ID_Incidencia.Trim().Replace("'", "''") + "'" );
        dsSolicitudDeposito = GeneraSet();
        if (! validaDataSetSolicitudDeposito())
        {
            bitacora(MensajeDeResultado);
            return blnResult;
        }
        // Both this method and the validation read the first row of the last table in the result
        // set.
        DataRow dr = dsSolicitudDeposito.Tables[dsSolicitudDeposito.Tables.Count - 1].Rows[0];
        // A nonzero id means the request was already created, so it is logged and reported as
        // success without being sent again.
        if (int.Parse(dr["ID_SolicitudDepositoSistemaContable"].ToString().Trim()) != 0)
        {
            bitacora(dr["ID_SolicitudDepositoSistemaContable"].ToString().Trim());
            return true;
        }
        //Generar solicitud en Sistema Contable
        RecIDSolicitud = oAxData.guardaSolicitudDeposito(
                                                "DMS2AX",
                                                "InsertSolicitud",
                                                "SolicitudDepCheqTable",
                                                "Folio|Tipo|Instrucciones|Concepto|Importe|VendAccount|FechaSolicitud|estatus|Unidad".Split('|'),
                                                (ID_Incidencia.Trim() +
                                                "|0||" +
                                                "Deposito por Viaje Foraneo|" +
                                                dr["TotalSolicitudDeposito"].ToString()+
                                                "|" +
                                                dr["CuentaContable"].ToString().Trim() +
                                                "|" +
                                                DateTime.Now.ToString("dd/MM/yyyy") +
                                                "|0|" +
                                                dr["EcoUnidad"].ToString().Trim()
                                                ).Split('|')
                                            );
        // A returned id of 0 is the only failure signal checked from guardaSolicitudDeposito.
        if (RecIDSolicitud == 0)
        {
            generaResultado(1, "No se pudo generar la solicitud de depósito en el sistema contable.");
            return blnResult;
        }
        //Actualizar información bandera de envio a sistema contable
        Sentencia = "EXEC sp_MELVIFEN_IngresoEgresoSolicitudDeposito @ID_Incidencia = " + ((ID_Incidencia == null || ID_Incidencia.Trim().Length == 0) ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'") + 
                                                            ",@ID_SolicitudDepositoSistemaContable = " + (RecIDSolicitud <= 0 ? "NULL" : RecIDSolicitud.ToString()) ;
        // Stored before the update runs so that generaSolicitudDeposito can pass the same id to
        // Gastos_SolicitudDeposito.
        ID_SolicitudDepositoSistemaContable = RecIDSolicitud;
        if (! ExecConResultadoStd())
        {
            return blnResult;
        }
        blnResult = true;
        return blnResult;
    }

    /// <summary>
    /// Entry point for sending a ticket's expenses. It requires ID_Incidencia and dispatches on the
    /// incidence's entity. Result codes: 2 when no ticket is given, 3 when the entity id is zero or
    /// below (no such ticket), 4 for another positive entity, and 0 with a success message when the
    /// send succeeds.
    /// </summary>
    public bool enviaGastosAxPorTicket()
    {
        bitacora("clsMELVIFEN_Ax_Gasto.enviaGastosAxPorTicket");
        bool blnResult = false;
        //Verificar que se haya enviado el id_incidencia
        if (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0)
        {
            setErrorIncidenciaNoEspecificada();
            bitacora(MensajeDeResultado);
            return blnResult;
        }
        //Verificar si el ticket existe.
        oIncidencia = new clsMELVIFEN_Incidencia(ID_Incidencia);
        int intIDPersonaEntidad = oIncidencia.ID_PersonaEntidad();
        switch (intIDPersonaEntidad)
        {
            case 2899:
                blnResult =  envioPorTicketStd();
                break;
            default :
                if (intIDPersonaEntidad > 0)
                {
                    setErrorPersonaEntidadNoImplementada();
                }
                else
                {
                    setErrorIncidenciaNoExiste();
                }
                break;
        }
        if (blnResult)
        {
            setResultadoEnvioOk();
            bitacora(MensajeDeResultado);
        }
        return blnResult;
    }

    /// <summary>
    /// The parameter text comes from generaParametros, so an empty ticket runs the procedure with
    /// no arguments.
    /// </summary>
    private DataSet consultaGastosPorTicketStd()
    {
        //Obtener la sentencia de sql a ejecutar
        Sentencia = "EXEC sp_MELVIFEN_GastosConsulaPorTicket " + generaParametros();
        //generar los datos. y regresarlos
        return GeneraSet();

    }

    private string generaParametros()
    {
        string cadena = "";
        cadena = cadena + ((ID_Incidencia == null || ID_Incidencia.Trim().Length <= 0) ? "" : "@ID_Incidencia = '" + ID_Incidencia.Trim().Replace("'", "''") + "', ");
        return cadena.Length >= 2 ? cadena.Substring(0, cadena.Length - 2) : cadena;
    }

    /// <summary>
    /// Checks run in a fixed order and stop at the first failure, each with code 1 and its own
    /// message. An empty set fails through the one-argument validaDataSet, which sets no message.
    /// </summary>
    private bool validaDataSetSolicitudDeposito()
    {
        bool blnResult = false;
        //Verificar que el set de datos tenga datos
        if (! validaDataSet(dsSolicitudDeposito))
        {
            return blnResult;
        }
        DataRow dr = dsSolicitudDeposito.Tables[dsSolicitudDeposito.Tables.Count - 1].Rows[0];
        if (dr["ID_Incidencia"].ToString().Trim() == "")
        {
            generaResultado(1, "El ticket indicado no corresponde a un Manifiesto activo.");
            return blnResult;
        }
        // ID_PersonaOperador and TotalSolicitudDeposito are parsed with int.Parse and float.Parse,
        // so these columns are expected to hold numeric text.
        if (int.Parse(dr["ID_PersonaOperador"].ToString().Trim()) == 0)
        {
            generaResultado(1, "El Manifiesto no tiene asignado a un operador.");
            return blnResult;
        }
        if (dr["CuentaContable"].ToString().Trim() == "")
        {
            generaResultado(1, "El operador  no tiene asiganada cuenta contable.");
            return blnResult;
        }
        if (float.Parse(dr["TotalSolicitudDeposito"].ToString().Trim()) <= 0  )
        {
            generaResultado(1, "El total de la solicitud no puede ser menor o igual que cero.");
            return blnResult;
        }
        if (dr["EcoUnidad"].ToString().Trim() == "")
        {
            generaResultado(1, "El Manifiesto no tiene asignada una unidad.");
            return blnResult;
        }
        blnResult = true;
        return blnResult;
    }

    /// <summary>
    /// First checks the set's structure with codes 6 to 8, then checks the Error column the stored
    /// procedure reports.
    /// </summary>
    private bool validaDataSetGastosAEnviar(DataSet dsGastos)
    {
        bool blnResult = false;
        //Verificrar que no venga nulo el set
        if (! validaDataSet(dsGastos, true))
        {
           return blnResult;
        }

        //Validar que el estándar devuelva la información correcta 
        blnResult = validaSetStd(dsGastos);



        return blnResult;
    }

    /// <summary>
    /// Keeps the set in Resultado and takes ErrorDesc as the message, even on success. Because
    /// &amp; evaluates every operand, a null set or an empty set throws inside the expression. The
    /// catch then appends the exception text, and the method returns false.
    /// </summary>
    private bool validaSetStd(DataSet setStd)
    {
        bool blnResult = false;
        try
        {
            Resultado = setStd;
            blnResult = (Resultado != null 
                        & Resultado.Tables.Count > 0 
                        & Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0 
                        & Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["Error"].ToString() == "0"
                        );
            MensajeDeResultado = Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim();
        }
        catch (Exception ex)
        {
            generaResultado(1, MensajeDeResultado + ex.Message);
        }
        
        return blnResult;
    }

    /// <summary>
    /// Checks in order: null, no tables, then no rows in the last table. Only when esSetDeGastos is
    /// true does a failure record an error (codes 6, 7 and 8).
    /// </summary>
    private bool validaDataSet(DataSet ds, bool esSetDeGastos)
    {
        bool blnResult = false;
        if( ds == null)
        {
            if (esSetDeGastos)
            {
                setErrorConsultaGastosNulo();
            }
        }
        else if (ds.Tables.Count == 0)
        {
            if (esSetDeGastos)
            {
                setErrorConsultaGastosSinTablas();
            }
        }
        else if (ds.Tables[ds.Tables.Count - 1].Rows.Count == 0 )
        {
            if (esSetDeGastos)
            {
                setErrorConsultaGastosSinRegistros();
            }
        }
        else
        {
            blnResult = true;
        }

        return blnResult;
    }

    private bool validaDataSet(DataSet ds)
    {
        return validaDataSet(ds, false);
    }

    /// <summary>
    /// Every row of the last table is a detail; the first row also supplies the header. Processing
    /// stops at the first row that fails, and rows already sent and updated stay that way.
    /// </summary>
    private bool envioPorTicketStd()
    {
        bool blnResult = false;
        //obtener el set con la información
        DataSet dsGastos = consultaGastosPorTicketStd();
        //Inicializar objeto de acceso a datos de axapta
        oAxData = new clsMELVIFEN_AxDataAccess();
        //Validar el set
        if (!validaDataSetGastosAEnviar(dsGastos))
        {
            bitacora(MensajeDeResultado);
            return blnResult;
        }
        //Guardar el cabecero
        DataRow drCabecera =  dsGastos.Tables[dsGastos.Tables.Count - 1].Rows[0];
        if (! generaCabeceraGastos(drCabecera))
        {
			bitacora(MensajeDeResultado);
            return blnResult;
        }
        //Guardar detalle
        foreach (DataRow drDetalle in dsGastos.Tables[dsGastos.Tables.Count - 1].Rows)
        {
            // Reloads every property from the current row. RecIDPadre is overwritten here, which
            // is why the header id is also kept in RecIDPadreTemp.
            if (!asignaVariables(drDetalle))
            {
				bitacora(MensajeDeResultado);
                return blnResult;
            }
            if (! generaDetalleGastos(drDetalle))
            {
				bitacora(MensajeDeResultado);				   
                return blnResult;
            }
            if (!actualizaIngresoEgreso())
            {
				bitacora(MensajeDeResultado);				
                return blnResult;
            }
        }
        blnResult = true;
        return blnResult;
    }

    /// <summary>
    /// Returns the concept catalog exactly as the data-access object supplies it.
    /// </summary>
    public DataSet obtieneConceptos()
    {
        oAxData = new clsMELVIFEN_AxDataAccess();

        return oAxData.obtieneConceptos();
    }
    /// <summary>
    /// Each row of the last table is saved one at a time, with AccountNum becoming the account
    /// number and ItemId the description. The data sets that guardaConcepto returns are discarded.
    /// </summary>
    public void actualizaConceptos()
    {
        DataSet ds = obtieneConceptos();
        if (ds != null && ds.Tables.Count > 0 && ds.Tables[ds.Tables.Count -1].Rows.Count > 0)
        {
            foreach (DataRow dr in ds.Tables[ds.Tables.Count - 1].Rows)
            {
                Ctc_NumeroCuenta = dr["AccountNum"].ToString();
                Ctc_Descripcion = dr["ItemId"].ToString();
                guardaConcepto();
            }
        }
    }
    /// <summary>
    /// Switches BaseDeDatos to a fixed catalog database for this one statement and restores it
    /// afterwards. The user id comes from the ID_Persona session value, so this must run inside a
    /// web request whose session holds it.
    /// </summary>
    private DataSet guardaConcepto()
    {
        string strBaseTemp = BaseDeDatos;
        int int_ID_Persona =int.Parse( System.Web.HttpContext.Current.Session["ID_Persona"].ToString());

        BaseDeDatos = "FH_DISTRIBUCION";
        Sentencia = "EXEC sp_MELVIFEN_Contabilidad_Cat_Cuenta_Actualiza  ";
        // Each parameter is optional and ends with ", ". If all three are empty, the statement
        // ends in two spaces instead, so the cut below still removes exactly the padding and
        // leaves a bare EXEC.
        Sentencia = Sentencia +
                        ((Ctc_NumeroCuenta == null || Ctc_NumeroCuenta.Trim().Length == 0) ? "" : "@Ctc_NumeroCuenta = '" + Ctc_NumeroCuenta.Trim().Replace("'", "''") + "', ") +
                        ((Ctc_Descripcion == null || Ctc_Descripcion.Trim().Length == 0) ? "" : "@Ctc_Descripcion = '" + Ctc_Descripcion.Trim().Replace("'", "''") + "', ") +
                        ( int_ID_Persona <= 0 ? "" : "@ID_PersonaUsuario = " + int_ID_Persona.ToString() + ", ");

                        Sentencia = Sentencia.Substring(0,Sentencia.Length-2);
        DataSet dsResultado = GeneraSet();
        BaseDeDatos = strBaseTemp;
        return dsResultado;
    }

    public DataSet obtieneProveedores()
    {
        oAxData = new clsMELVIFEN_AxDataAccess();
        return oAxData.obtieneProveedores();
    }
    /// <summary>
    /// Fetches the supplier set and hands it to clsMELVIFEN_AxOperador, which does the update.
    /// </summary>
    public void actualizaProveedoresOperadores()
    {
        clsMELVIFEN_AxOperador oAxOperador = new clsMELVIFEN_AxOperador();
        oAxOperador.actualizaProveedoresOperadores(obtieneProveedores());
    }

    /// <summary>
    /// Reads the row's RecID, ID_IngresoEgreso and ID_EstatusRegistro, then sends the detail using
    /// the properties that asignaVariables loaded. The RecID returned replaces the property, and
    /// actualizaIngresoEgreso records it. A parse failure or exception ends in code 1 with the
    /// method name.
    /// </summary>
    private bool generaDetalleGastos(DataRow dr)
    {
        bool blnResult = false;
        try
        {
            RecID = int.Parse(dr["RecID"].ToString());
            ID_IngresoEgreso = int.Parse(dr["ID_IngresoEgreso"].ToString());
            ID_EstatusRegistro = int.Parse(dr["ID_EstatusRegistro"].ToString());
            RecID = oAxData.ActualizaDetalleGasto(Folio, Fecha_Doc, Importe.ToString(), AxConceptoGasto, AxTaxGroup, RecID);

            // A zero RecID is reported with the header's code 5 message.
            if (RecID == 0)
            {
                setErrorGuardaCabAxNoDesc();
                return blnResult;
            }

            blnResult = true;
        }
        catch (Exception ex)
        {
            generaResultado(1, ex.Message + this.GetCurrentMethod());
            return blnResult;
        }
        return blnResult;
    }

    /// <summary>
    /// Loads the row into the properties and requires a vendor account. It creates a header only
    /// when the row's RecIDPadre is zero or below; otherwise the existing header id is reused.
    /// </summary>
    private bool generaCabeceraGastos(DataRow drCabecera)
    {
        bool blnResult = false;
        if (!asignaVariables(drCabecera))
        {
            bitacora(MensajeDeResultado);
            return blnResult;
        }

        if (!validaDatosDeCabecera())
        {
            bitacora(MensajeDeResultado);
            return blnResult;
        }        
        

        try
        {
            if (RecIDPadre <= 0)
            {
                ID_IngresoEgreso = int.Parse(drCabecera["ID_IngresoEgreso"].ToString());
                ID_EstatusRegistro = int.Parse(drCabecera["ID_EstatusRegistro"].ToString());
                // The field names and values come from arregloCamposCab and arregloDatosCab, which
                // match by position; arrival and departure go as separate HH:mm times.
                RecIDPadre = oAxData.GuardaGasto("DMS2AX"
                                                    , "InsertCompGtos"
                                                    , "CajaCReemGtosTable"
                                                    , arregloCamposCab()
                                                    , arregloDatosCab()
                                                    , Fecha_Llegada.ToString("HH:mm")
                                                    , Fecha_Salida.ToString("HH:mm"));
            }
            if (RecIDPadre == 0)
            {
                setErrorGuardaCabAxNoDesc();
				bitacora(MensajeDeResultado);				
                return blnResult;
            }
            // Saved because later rows overwrite RecIDPadre during asignaVariables, while
            // actualizaIngresoEgreso needs the header id.
            RecIDPadreTemp = RecIDPadre;
            blnResult = true;
        }
        catch (Exception ex)
        {
            generaResultado(1, ex.Message + this.GetCurrentMethod());
			bitacora(MensajeDeResultado);
            return blnResult;
        }

        return blnResult;
    }

    /// <summary>
    /// Calls Trim on VendAccount, so the property must already be set; asignaVariables does that
    /// for rows that carry the column.
    /// </summary>
    private bool validaDatosDeCabecera()
    {
        if (VendAccount.Trim().Length == 0)
        {
            setErrorOperadorSinCuentaAx();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Writes the accounting ids, status 405 and a millisecond timestamp back to the income/expense
    /// record, in the incidence's database. RecIDPadreTemp is preferred when positive, so every
    /// detail points to the header created or reused for this ticket.
    /// </summary>
    private bool actualizaIngresoEgreso()
    {
        bool blnResult = false;
        //Actualiza el registro con broker
        clsMELVIFEN_Prc_IngresoEgreso ingEgr = new clsMELVIFEN_Prc_IngresoEgreso();
        ingEgr.BaseDeDatos = this.oIncidencia.Pem_BaseDatos();
        ingEgr.ID_Incidencia = this.ID_Incidencia;
        ingEgr.ID_PersonaRegistra = this.ID_PersonaUsuario;
        ingEgr.ID_IngresoEgreso = this.ID_IngresoEgreso;
        ingEgr.ID_EstatusRegistro = this.ID_EstatusRegistro;
        ingEgr.Ieg_AxRecID = this.RecID;
        ingEgr.Ieg_AxRecIDPadre = RecIDPadreTemp > 0 ? RecIDPadreTemp : RecIDPadre;
        ingEgr.ID_Estatus = 405;
        ingEgr.Ieg_FechaEnvioAxapta = DateTime.Now.ToString("yyyyMMdd HH:mm:ss.fff");
        if (ingEgr.GuardaIngresoEgreso())
        {
            blnResult = true;
        }
        else
        {
            generaResultado(1, "Error al actualizar de la tabla Ingreso Egreso. " +
                                "ID_IngresoEgreso = " + this.ID_IngresoEgreso.ToString() +
                                ", RecID = " + this.RecID.ToString() + ". Mensaje de error : " +
                                ingEgr.MensajeDeResultado
                                );
            blnResult = false;
        }
        return blnResult;
    }

    /// <summary>
    /// For each name, it finds the public instance property and copies the same-named column into
    /// it. For double and int, empty text (which includes DBNull) is skipped, so the property keeps
    /// its earlier value. Other types receive the raw cell. A missing column, an unknown property
    /// or a type mismatch throws, and the catch turns it into code 1 with the field name.
    /// </summary>
    private bool asignaVariables(DataRow dr, string[] campos)
    {
        foreach (string c in campos)
        {
            PropertyInfo prop = this.GetType().GetProperty(c, BindingFlags.Instance | BindingFlags.Public);
            try
            {
                switch (prop.PropertyType.FullName)
                {
                    case "System.Double":
                        if (dr[c] != null && dr[c].ToString().Length > 0)
                        {
                            prop.SetValue(this, double.Parse(dr[c].ToString()), null);
                        }
                        break;
                    case "System.Int32":
                        if (dr[c] != null && dr[c].ToString().Length > 0)
                        {
                            prop.SetValue(this, int.Parse(dr[c].ToString()), null);
                        }
                        break;
                    default:
                        prop.SetValue(this, dr[c], null);
                        break;
                }
            }
            catch (Exception ex)
            {
                generaResultado(1, ex.Message + ". Campo : '" + c + "'. " + this.GetCurrentMethod());
                return false;
            }

        }
        return true;
    }

    private bool asignaVariables(DataRow dr)
    {
        // The header fields are loaded first; && skips the detail fields when they fail. Folio and
        // Fecha_Doc appear in both lists, so they are assigned twice from the same row.
        return asignaVariables(dr, arregloCamposCab()) && asignaVariables(dr, arregloCamposDet());
    }

    private string[] arregloCamposDet()
    {
        return "Folio|Fecha_Doc|Importe|AxConceptoGasto|AxTaxGroup|RecID|RecIDPadre".Split('|');
    }
    private string[] arregloCamposCab()
    {
        // There are fifteen names, in the order arregloDatosCab produces the values.
        return "Folio|Fecha_Doc|Fecha_Salida|Fecha_Llegada|VendAccount|CustAccount|Ciudad_Origen|Ciudad_Destino|Unidad|KMInicial|KMFinal|KMRecorrido|Observaciones|Total|Monthsofyear".Split('|');
    }

    /// <summary>
    /// Dates are formatted as dd/MM/yyyy and Total with two decimals, so 1234.5 becomes 1234.50
    /// using the current culture's separator. Every string property here is trimmed, so each one
    /// must be set.
    /// </summary>
    private string[] arregloDatosCab()
    {
        return (Folio + "|" + Fecha_Doc.ToString("dd/MM/yyyy") + "|" + Fecha_Salida.ToString("dd/MM/yyyy") + "|" +
               Fecha_Llegada.ToString("dd/MM/yyyy") + "|" + VendAccount.Trim() + "|" + CustAccount.Trim() + "|" +
               Ciudad_Origen.Trim() + "|" + Ciudad_Destino.Trim() + "|" + Unidad.Trim() + "|" +
               KMInicial.ToString() + "|" + KMFinal.ToString() + "|" + KMRecorrido.ToString() + "|" + Observaciones.Trim() + "|" + Total.ToString("0.00") + "|" +  Monthsofyear.ToString()).Split('|');
    }
    #endregion



    #region propiedades

    public int ID_SolicitudDepositoSistemaContable { get; set; }

    /// <summary>
    /// Takes the database name from the sBase session value, then looks up the server and database
    /// of the incidence's entity. A connection string is built only when a row is found; otherwise
    /// both names are cleared and false is returned.
    /// </summary>
    private bool setConnectionData()
    {
        DataSet ds = new DataSet();
        BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
        Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + oIncidencia.ID_PersonaEntidad().ToString();
        ds = GeneraSet();
        if (ds.Tables.Count > 0 && ds.Tables[ds.Tables.Count - 1].Rows.Count > 0)
        {
            Pem_BaseDatos = ds.Tables[ds.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            Pem_Servidor = ds.Tables[ds.Tables.Count - 1].Rows[0]["Pem_Servidor"].ToString().Trim();
            StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);
            return true;
        }
        else
        {
            Pem_BaseDatos = "";
            Pem_Servidor = "";
            return false;
        }

    }

    public string ID_Incidencia { get; set; }
    public string Folio { get; set; }
    public DateTime Fecha_Doc { get; set; }

    public DateTime Fecha_Salida { get; set; }
    public DateTime Fecha_Llegada { get; set; }
    public string VendAccount { get; set; }
    public string CustAccount { get; set; }

    public string Ciudad_Origen { get; set; }
    public string Ciudad_Destino { get; set; }
    public string Unidad { get; set; }

    public int KMInicial { get; set; }
    public int Monthsofyear { get; set; }
    public int KMFinal { get; set; }
    public int KMRecorrido { get; set; }
    public string Observaciones { get; set; }
    public double Total { get; set; }

    /// <summary>
    /// RecID holds the current detail id: first read from the row, then replaced by the id that
    /// ActualizaDetalleGasto returns.
    /// </summary>
    public int RecID { get; set; }
    public int RecIDSolicitud { get; set; }
    /// <summary>
    /// A value of zero or below tells generaCabeceraGastos to create a new header.
    /// </summary>
    public int RecIDPadre { get; set; }
    private int RecIDPadreTemp { get; set; }

    public double Importe { get; set; }
    public string AxConceptoGasto { get; set; }
    public string AxTaxGroup { get; set; }

    private int ID_IngresoEgreso { get; set; }
    private int ID_EstatusRegistro { get; set; }

    public int ID_PersonaUsuario { get; set; }
    public int ID_PersonaOperador { get; set; }
    public int ID_Estatus { get; set; }
    
    /// <summary>
    /// DateTime.MinValue, the default, means the date filter is sent as NULL.
    /// </summary>
    public DateTime FechaInicio { get; set; }
    public DateTime FechaTermino { get; set; }

    private string Pem_BaseDatos {get; set;}
    private string Pem_Servidor { get; set; }
    private string StringConnection { get; set; }

    private string Ctc_NumeroCuenta {get; set; }
    private string Ctc_Descripcion { get; set; }

    private DateTime FechaInicioConsulta { get; set; }
    private DateTime FechaTerminoConsulta { get; set; }

    private DataSet dsSolicitudDeposito { get; set; }
    #endregion


    #region utilerias

    /// <summary>
    /// Appends one line in the form HH:mm:ss| message to
    /// c:\tmp\Bitacora\SistemaContable\yyyy\MM\dd\yyyyMMdd.txt. The folder tree is created when it
    /// is missing, and the file is opened in append mode and closed on each call.
    /// </summary>
    public void bitacora(string strBitacora)
    {
        string ruta = @"c:\tmp\Bitacora\SistemaContable\" + DateTime.Today.ToString("yyyy") + @"\" + DateTime.Today.ToString("MM") + @"\" + DateTime.Today.ToString("dd") + (@"\");
            if (!System.IO.Directory.Exists(ruta))
            {
                System.IO.Directory.CreateDirectory(ruta);
            }
            System.IO.StreamWriter escritor = new System.IO.StreamWriter(ruta + DateTime.Today.ToString("yyyyMMdd") + ".txt", true);
            escritor.WriteLine(DateTime.Now.ToString("HH:mm:ss") + "| " + strBitacora);
            escritor.Close();
            escritor = null;
    }

    /// <summary>
    /// NoInlining keeps this method in its own stack frame, so frame 1 is always the method that
    /// called it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public string GetCurrentMethod()
    {
        System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
        System.Diagnostics.StackFrame sf = st.GetFrame(1);

        return "<br/> Método : " +  sf.GetMethod().Name;
    }
    /// <summary>
    /// Frame 0 is this method itself. When a set* helper passes 2, frame 1 is that helper and frame
    /// 2 is the method that called it, such as enviaGastosAxPorTicket.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public string GetCurrentMethod(int stackLevel)
    {
        System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
        System.Diagnostics.StackFrame sf = st.GetFrame(stackLevel);
        return "<br/> Método : " + sf.GetMethod().Name;
    }

    #endregion

    #region Errores
    /// <summary>
    /// Code 0 marks success; the error helpers below use codes 2 to 10, and each appends the name
    /// of the method that called it.
    /// </summary>
    private void setResultadoEnvioOk()
    {
        generaResultado(0, "Se ha enviado la información a Ax correctamente.");
    }

    private void setErrorIncidenciaNoEspecificada()
    {
        generaResultado(2, "No se ha especificado ningún ID_Incidencia(Ticket)." + this.GetCurrentMethod(2));
    }

    private void setErrorIncidenciaNoExiste()
    {
        generaResultado(3, "El ID_Incidencia(Ticket) '" + ID_Incidencia.Trim() + "' no existe." + this.GetCurrentMethod(2));
    }

    /// <summary>
    /// Reads the entity from oIncidencia again, so it relies on enviaGastosAxPorTicket having
    /// loaded it.
    /// </summary>
    private void setErrorPersonaEntidadNoImplementada()
    {
        generaResultado(4, "No se implementado el envio de los gastos de la PersonaEntidad '" + oIncidencia.ID_PersonaEntidad().ToString().Trim() + "." + this.GetCurrentMethod(2));
    }

    private void setErrorGuardaCabAxNoDesc()
    {
        generaResultado(5, "El método de inserción de cabecera de gasto a Ax no logró insertar. No hay descripción del error." + this.GetCurrentMethod(2));
    }

    private void setErrorConsultaGastosNulo()
    {
        generaResultado(6, "La consulta de gastos devolvio un set de datos nulo. No hay registros que enviar a Ax." + this.GetCurrentMethod(2));
    }
    private void setErrorConsultaGastosSinTablas()
    {
        generaResultado(7, "La consulta de gastos devolvio un set de datos sin tablas. No hay registros que enviar a Ax." + this.GetCurrentMethod(2));
    }
    private void setErrorConsultaGastosSinRegistros()
    {
        generaResultado(8, "La consulta de gastos devolvio un set de datos sin registros. No hay registros que enviar a Ax." + this.GetCurrentMethod(2));
    }
    private void setErrorOperadorSinCuentaAx()
    {
        generaResultado(9, "El operador no cuenta con un número de cuenta para asignar la comprobación de gastos." + this.GetCurrentMethod(2));
    }
    private void setErrorTotalConceptosCero()
    {
        generaResultado(10, "La consulta devolvió una suma total de cero para los montos de los conceptos." + this.GetCurrentMethod(2));
    }
    #endregion


}
