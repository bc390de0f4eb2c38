/*
 * Builds text EXEC calls to stored procedures from the values held in this object's properties.
 * Each method writes the statement into the inherited Sentencia and then calls GeneraSet, which
 * returns a DataSet, or ExecConResultadoStd, which returns a bool; so Sentencia must be set before
 * either call. Callers fill the properties first, and every method reads their current values.
 * Unset values are marked by sentinels: IDs at or below zero, DateTime.MinValue, and null or blank
 * strings. Depending on the method, a sentinel becomes SQL NULL or leaves its parameter out. Text
 * placed inside quotes goes through EscapaTexto first.
 */
using System;
using System.Data;

/// <summary>
/// Holds one record's values as properties and turns them into procedure calls; the database name
/// it reads comes from the inherited BaseDeDatos.
/// </summary>
public class clsMELVIFEN_Prc_IngresoEgreso : clsMELVIFEN_ClaseBase
{
    #region Variables
    Int32 lI_ID_IngresoEgreso;
    String lSt_ID_Incidencia;
    Int32 lI_ID_PersonaRegistra;
    Int32 lI_ID_PersonaAutoriza;
    Int32 lI_ID_PersonaEntidad;
    Int32 lI_ID_Concepto;
    Int32 lI_ID_Estatus;
    Int32 lI_ID_Moneda;
    Int32 lI_ID_Empresa;
    Int32 lI_ID_EntidadCuentaContable;
    Int32 lI_ID_EstatusRegistro;
    Int32 lI_ID_IngresoEgresoTipo;
    Int32 lI_ID_EntidadNegocio;
    Int32 lI_ID_GrupoImpuesto;
    Int32 lI_ID_Mes;
    String lSt_Ieg_Documento;
    /// <summary>
    /// The save call writes NULL only when this is below zero, so the default 0 is sent as 0.
    /// </summary>
    Int32 lI_Ieg_Cantidad;
    Single lSn_Ieg_PrecioUnitario;
    Single lSn_Ieg_IvaUnitario;
    Single lSn_Ieg_Importe;
    Single lSn_Ieg_ImporteConIva;
    Single lSn_Ieg_Iva;
    DateTime lDt_Ieg_FechaGasto;
    DateTime lDt_Ieg_FechaRegistro;
    DateTime lDt_Ieg_FechaAutorizacion;
    Double lSn_Ieg_AxConsecutivoPV;
    Double lSn_Ieg_AxNoInventario;
    Int32 lSi_Ieg_AxNoLinea;
    Double lSi_Ieg_AxSigAsiento;
    Double lSn_Ieg_AxRecID;
    Int32 lSi_Ieg_AxRecIDPadre;
    string lSt_Ieg_FolioGasto;
    String lSt_Ieg_FechaEnvio;
    /// <summary>
    /// Defaults to 0, and the save call includes this parameter whenever it is zero or more, so an
    /// unset object still sends 0.00; only a negative value leaves it out.
    /// </summary>
    Single lSn_Ieg_MontoSolicitado;
    String lSt_ErrorIngresoEgreso;
    DateTime ldt_FechaInicio;
    DateTime ldt_FechaTermino;


    #endregion

    #region Metodos

    public clsMELVIFEN_Prc_IngresoEgreso()
    {
    }

    /// <summary>
    /// Doubles every single quote so the value can sit inside a '...' literal; for example O'Neil
    /// becomes O''Neil. Null stays null, and concatenating null yields an empty string, so a null
    /// value ends up as '' in the statement.
    /// </summary>
    private static string EscapaTexto(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    public DataSet ConsultaIngresoEgreso()
    {
        // Sends two positional arguments. A null or blank incidence becomes NULL, and otherwise it
        // is trimmed, escaped and quoted; an ID of zero or below becomes NULL. For example,
        // ID_Incidencia " A1 " with ID 0 gives ... 'A1',NULL.
        Sentencia = "EXEC sp_MELVIFEN_IngresoEgresoConsulta " + (ID_Incidencia == null || ID_Incidencia.Trim() == "" ? "NULL" : "'" + EscapaTexto(ID_Incidencia.Trim()) + "'") + "," + (ID_IngresoEgreso <= 0 ? "NULL" : ID_IngresoEgreso.ToString());
        return GeneraSet();
    }

    public DataSet ConsultaInactivosPorTicket()
    {
        // Unlike its neighbours, a blank incidence here sends no argument at all rather than NULL;
        // otherwise the value is passed by name as @ID_Incidencia.
        Sentencia = "EXEC sp_MELVIFEN_IngresoEgresoConsultaInactivos " + (ID_Incidencia == null || ID_Incidencia.Trim() == "" ? "" : "@ID_Incidencia = '" + EscapaTexto(ID_Incidencia.Trim()) + "'");
        return GeneraSet();
    }

    public DataSet ConsultaIncidenciaInfo()
    {
        // Same incidence handling as ConsultaIngresoEgreso, with a single argument.
        Sentencia = "EXEC sp_MELVIFEN_IncidenciaInfo " + (ID_Incidencia == null || ID_Incidencia.Trim() == "" ? "NULL" : "'" + EscapaTexto(ID_Incidencia.Trim()) + "'");
        return GeneraSet();
    }

    public DataSet ConsultaIngresoEgresoTipo()
    {
        // A fixed statement that reads no properties.
        Sentencia = "EXEC sp_MELVIFEN_IngresoEgresoTipoConsulta ";
        return GeneraSet();
    }

    public bool GuardaIngresoEgreso()
    {
        // Uses named parameters, so their order does not matter to the call. ID_IngresoEgreso is
        // always sent as a number, even 0. ID_Incidencia must not be null, because it is trimmed
        // before escaping. Amounts are written with two decimals using the current culture's
        // separator. The double Ax values are rounded to whole numbers by the "0" format, so
        // 12345.6 is sent as 12346. Dates use the yyyyMMdd HH:mm form. The trailing parameters are
        // appended only when set. ID_PersonaEntidad is sent quoted as text, and
        // Ieg_FechaEnvioAxapta is escaped but not trimmed.
        Sentencia = "EXEC sp_MELVIFEN_IngresoEgreso @Id_IngresoEgreso = " + ID_IngresoEgreso.ToString() +
                    ",@Id_Incidencia = '" + EscapaTexto(ID_Incidencia.Trim()) + "'" +
                    ",@Id_PersonaRegistra = " + (ID_PersonaRegistra <= 0 ? "NULL" : ID_PersonaRegistra.ToString()) +
                    ",@Id_PersonaAutoriza = " + (ID_PersonaAutoriza <= 0 ? "NULL" : ID_PersonaAutoriza.ToString())+
                    ",@ID_Concepto = " + (ID_Concepto <= 0 ? "NULL" : ID_Concepto.ToString())+
                    ",@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString())+
                    ",@Ieg_Documento = "+ (Ieg_Documento != null && Ieg_Documento.Trim().Length > 0 ? "'" + EscapaTexto(Ieg_Documento.Trim()) + "'" : "NULL") +
                    ",@Ieg_Cantidad = " + (Ieg_Cantidad < 0 ? "NULL" : Ieg_Cantidad.ToString()) +
                    ",@Ieg_PrecioUnitario = " + Ieg_PrecioUnitario.ToString("0.00") +
                    ",@Ieg_Importe = " + Ieg_Importe.ToString("0.00") +
                    ",@Ieg_ImporteConIva = " + Ieg_ImporteConIva.ToString("0.00") +
                    ",@Ieg_Iva = " + Ieg_Iva.ToString("0.00") +
                    ",@Ieg_FechaGasto = " + (Ieg_FechaGasto == DateTime.MinValue ? "NULL" : "'" + Ieg_FechaGasto.ToString("yyyyMMdd HH:mm") + "'") +
                    ",@Ieg_FechaAutorizacion = " + (Ieg_FechaAutorizacion == DateTime.MinValue ? "NULL" : "'" + Ieg_FechaAutorizacion.ToString("yyyyMMdd HH:mm") + "'") +
                    ",@Id_IngresoEgresoTipo = " + (ID_IngresoEgresoTipo <= 0 ? "NULL" : ID_IngresoEgresoTipo.ToString()) +
                    ",@ID_EntidadNegocio = " + (ID_EntidadNegocio <= 0 ? "NULL" : ID_EntidadNegocio.ToString())+  
                    ",@ID_EstatusRegistro = " + (ID_EstatusRegistro <= 0 ? "NULL" : ID_EstatusRegistro.ToString())+
                    ",@Ieg_IvaUnitario = " + Ieg_IvaUnitario.ToString("0.00")+
                    ",@ID_GrupoImpuesto = " + (ID_GrupoImpuesto <= 0 ? "NULL" : ID_GrupoImpuesto.ToString())+
                    ",@ID_Moneda = " + (ID_Moneda <= 0 ? "NULL" : ID_Moneda.ToString())+
                    ",@Ieg_MesAplicacion = " + (ID_Mes <= 0 ? "NULL" : ID_Mes.ToString())+
                    ",@Ieg_AxConsecutivoPV = " + (Ieg_AxConsecutivoPV <= 0 ? "NULL" : ((double)Ieg_AxConsecutivoPV).ToString("0"))+
                    ",@Ieg_AxNoInventario = " + (Ieg_AxNoInventario <= 0 ? "NULL" : ((double)Ieg_AxNoInventario).ToString("0"))+
                    ",@Ieg_AxNoLinea = " + (Ieg_AxNoLinea <= 0 ? "NULL" : Ieg_AxNoLinea.ToString())+
                    ",@Ieg_AxSigAsiento = " + (Ieg_AxSigAsiento <= 0 ? "NULL" : ((double)Ieg_AxSigAsiento).ToString("0"))+
                    ",@Ieg_AxRecID = " + (Ieg_AxRecID <= 0 ? "NULL" : ((double)Ieg_AxRecID).ToString("0"))+
                    ",@Ieg_FechaEnvioAxapta = " + (Ieg_FechaEnvioAxapta != null && Ieg_FechaEnvioAxapta.Trim().Length > 0 ? "'" + EscapaTexto(Ieg_FechaEnvioAxapta) + "'" : "NULL")+
                    (FechaInicio == DateTime.MinValue ? "" : ",@FechaInicio = '" + FechaInicio.ToString("yyyyMMdd HH:mm:ss") + "'") +
                    (FechaTermino == DateTime.MinValue ? "" : ",@FechaTermino = '" + FechaTermino.ToString("yyyyMMdd HH:mm:ss") + "'") +
                    (Ieg_AxRecIDPadre <= 0 ? "" : ",@Ieg_AxRecIDPadre = " + Ieg_AxRecIDPadre.ToString()) +
                    (Ieg_FolioGasto != null && Ieg_FolioGasto.Trim().Length > 0 ? ",@Ieg_FolioGasto = '" + EscapaTexto(Ieg_FolioGasto.Trim()) + "'" : "") +
                    (ID_PersonaEntidad <= 0 ? "" : ",@ID_PersonaEntidad = '" + ID_PersonaEntidad.ToString() + "'") +
                    (Ieg_MontoSolicitado < 0 ? "" : ",@Ieg_MontoSolicitado = " + Ieg_MontoSolicitado.ToString("0.00")) +
                    (ID_Empresa <= 0 ? "" : ",@ID_Empresa = " + ID_Empresa.ToString()) +
                    (ID_EntidadCuentaContable <= 0 ? "" : ",@ID_EntidadCuentaContable = " + ID_EntidadCuentaContable.ToString());
                    
        // Returns whatever bool ExecConResultadoStd gives for the statement just built.
        return ExecConResultadoStd();

    }

    public bool cambiaEstatusIngresoEgreso()
    {
        // Sends three positional arguments with no NULL substitution: the ID, the quoted incidence
        // and the status. A status of 0 is sent as 0, and a null incidence becomes ''.
        Sentencia = "Exec ActualizaEstatusIngresoEgreso " + ID_IngresoEgreso.ToString() + ",'" + EscapaTexto(ID_Incidencia) + "'," + ID_Estatus.ToString() ;

        return ExecConResultadoStd();
       
    }

    public bool ActualizaDatosAxIngresoEgreso()
    {
        // Sends five positional values in a fixed order that must match the procedure. No sentinel
        // turns into NULL here, so unset values go out as 0. The doubles are rounded to whole
        // numbers.
        Sentencia = "Exec sp_MELVIFEN_ActualizaAxIngresoEgreso " + ID_IngresoEgreso.ToString() + "," +
                                                              ((double)Ieg_AxConsecutivoPV).ToString("0") + "," +            
                                                              ((double)Ieg_AxNoInventario).ToString("0") + "," +             
                                                              Ieg_AxNoLinea.ToString()+ "," +             
                                                              ((double)Ieg_AxSigAsiento).ToString("0");

        return ExecConResultadoStd();
    }

    /// <summary>
    /// The dates and reference come from the arguments, not from the properties of the same name,
    /// but the status still comes from ID_Estatus. The format drops seconds, and a null reference
    /// is sent as ''.
    /// </summary>
    public DataSet ConsultaPendientesxEnviar(DateTime FechaInicio, DateTime FechaTermino, String Referencia)
    {
        Sentencia = "exec sp_MELVIFEN_PrcPedidoVentaConsulta '" + string.Format("{0:yyyyMMdd HH:mm}", FechaInicio) + "','" + string.Format("{0:yyyyMMdd HH:mm}", FechaTermino) + "'," + ID_Estatus.ToString()+",'" + EscapaTexto(Referencia) + "'";

        return GeneraSet();
    }

    public DataSet ConsultaIngresoEgresoParaEnvio(clsMELVIFEN_Prc_IngresoEgreso.TipoOperacion Tipo, DateTime FechaInicio, DateTime FechaTermino, String Referencia)
    {
        // The enum's underlying value becomes @ID_Reporte: Calculo sends 1, Reporte 2 and Agrupado
        // 3.
        Int32 Tp = (int)Tipo;
        // Only when the inherited database name equals this exact string does the statement get
        // two extra parameters: @ID_EntidadNegocioFiltro fixed to NULL, and @ID_PersonaEntidad,
        // which is NULL when the value is at or below zero.
        if (this.BaseDeDatos == "FH_CLIENTE")
        {
            // ID_Estatus is appended through implicit conversion, so 0 is sent as 0. A null
            // incidence or reference becomes ''.
            Sentencia = "exec sp_MELVIFEN_FacturacionEnvioCuentas @ID_Reporte = " + Tp.ToString() + ",@ID_Incidencia = '" + EscapaTexto(ID_Incidencia) + "',@ID_PersonaRegistra = " + ID_PersonaRegistra.ToString() + ",@FechaInicio = '" + string.Format("{0:yyyyMMdd HH:mm}", FechaInicio) + "',@FechaTermino = '" + string.Format("{0:yyyyMMdd HH:mm}", FechaTermino) + "',@ID_Estatus = " + ID_Estatus + ",@Referencia = '" + EscapaTexto(Referencia) + "',@ID_EntidadNegocioFiltro = NULL,@ID_PersonaEntidad = " + (ID_PersonaEntidad <= 0 ? "NULL" : ID_PersonaEntidad.ToString());
        } 
        else
        {
            Sentencia = "exec sp_MELVIFEN_FacturacionEnvioCuentas @ID_Reporte = " + Tp.ToString() + ",@ID_Incidencia = '" + EscapaTexto(ID_Incidencia) + "',@ID_PersonaRegistra = " + ID_PersonaRegistra.ToString() + ",@FechaInicio = '" + string.Format("{0:yyyyMMdd HH:mm}", FechaInicio) + "',@FechaTermino = '" + string.Format("{0:yyyyMMdd HH:mm}", FechaTermino) + "',@ID_Estatus = " + ID_Estatus + ",@Referencia = '" + EscapaTexto(Referencia) + "'";
        }
        return GeneraSet();
    }

    public bool MELVIFEN_RTP_Facturacion_Std(DateTime FechaInicio, DateTime FechaTermino, String Referencia)
    {
        // Stays false unless GeneraSet returns without throwing.
        Boolean Rs = false;

        if (this.BaseDeDatos == "FH_CLIENTE")
        {

            Sentencia = "EXEC sp_MELVIFEN_RTP_Facturacion_Std @ID_Incidencia = " + (ID_Incidencia != null && ID_Incidencia.Trim().Length > 0 ? "'" + EscapaTexto(ID_Incidencia.Trim()) + "'" : "NULL") +
                                                      ",@ID_PersonaRegistra = " + (ID_PersonaRegistra <= 0 ? "NULL" : ID_PersonaRegistra.ToString()) +
                                                      ",@FechaInicio = " + (FechaInicio == DateTime.MinValue ? "NULL" : "'" + FechaInicio.ToString("yyyyMMdd HH:mm") + "'") +
                                                      ",@FechaTermino = " + (FechaTermino == DateTime.MinValue ? "NULL" : "'" + FechaTermino.ToString("yyyyMMdd HH:mm") + "'") +
                                                      ",@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString()) +
                                                      ",@Referencia = " + (Referencia != null && Referencia.Trim().Length > 0 ? "'" + EscapaTexto(Referencia.Trim()) + "'" : "NULL") +
                                                      ",@ID_PersonaEntidad = " + (ID_PersonaEntidad <= 0 ? "NULL" : ID_PersonaEntidad.ToString());
        }
        else
        {
            Sentencia = "EXEC sp_MELVIFEN_RTP_Facturacion_Std @ID_Incidencia = " + (ID_Incidencia != null && ID_Incidencia.Trim().Length > 0 ? "'" + EscapaTexto(ID_Incidencia.Trim()) + "'" : "NULL") +
                                                      ",@ID_PersonaRegistra = " + (ID_PersonaRegistra <= 0 ? "NULL" : ID_PersonaRegistra.ToString()) +
                                                      ",@FechaInicio = " + (FechaInicio == DateTime.MinValue ? "NULL" : "'" + FechaInicio.ToString("yyyyMMdd HH:mm") + "'") +
                                                      ",@FechaTermino = " + (FechaTermino == DateTime.MinValue ? "NULL" : "'" + FechaTermino.ToString("yyyyMMdd HH:mm") + "'") +
                                                      ",@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString()) +
                                                      ",@Referencia = " + (Referencia != null && Referencia.Trim().Length > 0 ? "'" + EscapaTexto(Referencia.Trim()) + "'" : "NULL"); 
        }
        try
        {
            // The DataSet is discarded; the caller learns only whether the call succeeded.
            GeneraSet();
            Rs= true;
        }
        catch(Exception msg)
        {
            // The exception is not rethrown. Its message is passed to generaResultado with code 1,
            // and the method returns false.
            generaResultado(1, "No se pudo generar el DataSet. " + msg.Message);
        }

       return Rs;
         
    }

    /// <summary>
    /// The dates arrive as strings already formatted by the caller and are only escaped. They are
    /// passed positionally in the order reference, start, end.
    /// </summary>
    public DataSet ConsultaCruceCompartivo(string FechaInicio, string FechaTermino,string Referencia)
    {
        Sentencia = "exec sp_MELVIFEN_RPT_ImportacionFacturacion  '" + EscapaTexto(Referencia) + "','" + EscapaTexto(FechaInicio) + "','" + EscapaTexto(FechaTermino)  +"'";

        return GeneraSet();
    }

    #endregion

    #region Propiedades

    public Int32 ID_IngresoEgreso
    {
        get { return lI_ID_IngresoEgreso; }
        set { lI_ID_IngresoEgreso = value; }
    }

    public String ID_Incidencia
    {
        get { return lSt_ID_Incidencia; }
        set { lSt_ID_Incidencia = value; }
    }

    public Int32 ID_PersonaRegistra
    {
        get { return lI_ID_PersonaRegistra; }
        set { lI_ID_PersonaRegistra = value; }
    }
    public Int32 ID_PersonaAutoriza
    {
        get { return lI_ID_PersonaAutoriza; }
        set { lI_ID_PersonaAutoriza = value; }
    }

    public Int32 ID_Concepto
    {
        get { return lI_ID_Concepto; }
        set { lI_ID_Concepto = value; }
    }

    public Int32 ID_Estatus
    {
        get { return lI_ID_Estatus; }
        set { lI_ID_Estatus = value; }
    }

    public Int32 ID_EstatusRegistro
    {
        get { return lI_ID_EstatusRegistro; }
        set { lI_ID_EstatusRegistro = value; }
    }

    public Int32 ID_IngresoEgresoTipo
    {
        get { return lI_ID_IngresoEgresoTipo; }
        set { lI_ID_IngresoEgresoTipo = value; }
    }

    public Int32 ID_EntidadNegocio
    {
        get { return lI_ID_EntidadNegocio; }
        set { lI_ID_EntidadNegocio = value; }
    }

    public Int32 ID_PersonaEntidad
    {
        get { return lI_ID_PersonaEntidad; }
        set { lI_ID_PersonaEntidad = value; }
    }


    public Int32 ID_Moneda
    {
        get { return lI_ID_Moneda; }
        set { lI_ID_Moneda = value; }
    }

    public Int32 ID_Empresa
    {
        get { return lI_ID_Empresa; }
        set { lI_ID_Empresa = value; }
    }

    public Int32 ID_EntidadCuentaContable
    {
        get { return lI_ID_EntidadCuentaContable; }
        set { lI_ID_EntidadCuentaContable = value; }
    }

    public Int32 ID_GrupoImpuesto
    {
        get { return lI_ID_GrupoImpuesto; }
        set { lI_ID_GrupoImpuesto = value; }
    }

    public Int32 ID_Mes
    {
        get { return lI_ID_Mes; }
        set { lI_ID_Mes = value; }
    }

    public string Ieg_Documento
    {
        get { return lSt_Ieg_Documento; }
        set { lSt_Ieg_Documento = value; }
    }

    public Int32 Ieg_Cantidad
    {
        get { return lI_Ieg_Cantidad; }
        set { lI_Ieg_Cantidad = value; }
    }

    public Single Ieg_PrecioUnitario
    {
        get { return lSn_Ieg_PrecioUnitario; }
        set { lSn_Ieg_PrecioUnitario = value; }
    }   

    public Single Ieg_IvaUnitario
    {
        get { return lSn_Ieg_IvaUnitario; }
        set { lSn_Ieg_IvaUnitario = value; }
    }

    public Single Ieg_Importe
    {
        get { return lSn_Ieg_Importe; }
        set { lSn_Ieg_Importe = value; }
    }

    public Single Ieg_ImporteConIva
    {
        get { return lSn_Ieg_ImporteConIva; }
        set { lSn_Ieg_ImporteConIva = value; }
    }    

    public Single Ieg_Iva
    {
        get { return lSn_Ieg_Iva; }
        set { lSn_Ieg_Iva = value; }
    }

    public DateTime Ieg_FechaGasto
    {
        get { return lDt_Ieg_FechaGasto; }
        set { lDt_Ieg_FechaGasto = value; }
    }

    public DateTime Ieg_FechaRegistro
    {
        get { return lDt_Ieg_FechaRegistro; }
        set { lDt_Ieg_FechaRegistro = value; }
    }

    public DateTime Ieg_FechaAutorizacion
    {
        get { return lDt_Ieg_FechaAutorizacion; }
        set { lDt_Ieg_FechaAutorizacion = value; }
    }

    public Double Ieg_AxConsecutivoPV
    {
        get { return lSn_Ieg_AxConsecutivoPV; }
        set { lSn_Ieg_AxConsecutivoPV = value; }
    }

    public Double Ieg_AxNoInventario
    {
        get { return lSn_Ieg_AxNoInventario; }
        set { lSn_Ieg_AxNoInventario = value; }
    }

    public Int32 Ieg_AxNoLinea
    {
        get { return lSi_Ieg_AxNoLinea; }
        set { lSi_Ieg_AxNoLinea = value; }
    }

    public Double Ieg_AxSigAsiento
    {
        get { return lSi_Ieg_AxSigAsiento; }
        set { lSi_Ieg_AxSigAsiento = value; }
    }

    public Double Ieg_AxRecID
    {
        get { return lSn_Ieg_AxRecID; }
        set { lSn_Ieg_AxRecID = value; }
    }

    public Int32 Ieg_AxRecIDPadre
    {
        get { return lSi_Ieg_AxRecIDPadre; }
        set { lSi_Ieg_AxRecIDPadre = value; }
    }

    public String Ieg_FolioGasto
    {
        get { return lSt_Ieg_FolioGasto; }
        set { lSt_Ieg_FolioGasto = value; }
    }

    public string Ieg_FechaEnvioAxapta
    {
        get { return lSt_Ieg_FechaEnvio; }
        set { lSt_Ieg_FechaEnvio = value; }
    }

    public Single Ieg_MontoSolicitado
    {
        get { return lSn_Ieg_MontoSolicitado; }
        set { lSn_Ieg_MontoSolicitado = value; }
    }

    public string ErrorIngresoEgreso
    {
        get { return lSt_ErrorIngresoEgreso; }
        set { lSt_ErrorIngresoEgreso = value; }
    }

    public DateTime FechaInicio
    {
        get { return ldt_FechaInicio; }
        set { ldt_FechaInicio = value; }
    }

    public DateTime FechaTermino
    {
        get { return ldt_FechaTermino; }
        set { ldt_FechaTermino = value; }
    }
    /// <summary>
    /// Forwards to the inherited BaseDeDatos, so this property and the inherited one read and write
    /// the same value, which the database-name branches test.
    /// </summary>
    public string BasedeDatos
    {
        get { return this.BaseDeDatos; }
        set { this.BaseDeDatos = value; }
    }

    #endregion

    #region Enumeraciones

    public enum TipoOperacion : int
    {
        Calculo = 1,
        Reporte = 2,
        Agrupado = 3,
    }

    #endregion
}
