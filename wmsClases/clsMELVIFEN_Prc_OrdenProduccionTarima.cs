/*
 * Builds EXEC statements for a set of stored procedures from the values in its properties, runs
 * them through one DataAccess instance and returns the DataSet each produces. Callers set DataBase
 * and the properties a method reads, then call it. Text goes through EscapaTexto, and blank text
 * becomes NULL or is left out. AvanzaProceso alone reads the reply: it copies Error and ErrorDesc
 * from the last table into Resultado and MensajeDeResultado, and on an exception it can throw when
 * lanzarExcepciones is true.
 */
using System;
using System.Data;


public class clsMELVIFEN_Prc_OrdenProduccionTarima
{
	/// <summary>
	/// Shared by every method: each one overwrites Sentencia before GeneraSet runs it, so a
	/// statement lasts only until the next call.
	/// </summary>
	private DataAccess oData = new DataAccess();

    private string v_TarimaProduccionFH;
    private int v_ID_OrdenProduccionTarima;
    private string v_TarimaProduccionCliente;
    private string v_TarimaComponentesFH;
    private string v_TarimaComponentesCliente;
    private int v_ID_Proceso;
    private int v_ID_PersonaUsuario;
    private string v_Opt_Clave;
    private DateTime v_Opts_FFinProceso;
    private string v_DataBase;
    private DataSet v_Resultado;
    private bool v_lanzarExcepciones;
    private string v_MensajeDeResultado;
    private string v_ID_Incidencia;

    //Declara Constructor de la clase.
    public clsMELVIFEN_Prc_OrdenProduccionTarima()
    {
    }

    #region Metodos para Orden de produccion de Tarimas.
    public DataSet ConsultaSeguimiento()
    {
        //Define la sentencia a ejecutar.
        oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionTarimaSeguimientoConsulta " +
        (this.Opt_Clave == null || this.Opt_Clave.Trim().Length == 0 ? "@Opt_Clave = NULL " :
            "@Opt_Clave = '" + EscapaTexto(this.Opt_Clave.Trim()) + "'");

        //Obtiene el ds de resultados.
        return GeneraSet();
    }
    public bool AvanzaProceso()
    {
        // Only Opt_Clave is always sent. The other arguments get a leading comma and are added
        // only when set, so a zero or negative ID, or a date left at DateTime.MinValue, is
        // omitted. For Opt_Clave "A1", ID_Proceso 3 and ID_PersonaUsuario 0, the text ends in
        // @Opt_Clave = 'A1',@ID_Proceso = 3.
        oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionTarimaSeguimientoAvanza " +
            (this.Opt_Clave == null || this.Opt_Clave.Trim().Length == 0 ? "@Opt_Clave = NULL " :
             "@Opt_Clave = '" + EscapaTexto(this.Opt_Clave.Trim()) + "'") +
            (this.ID_Proceso <= 0 ? "" : ",@ID_Proceso = " + this.ID_Proceso.ToString().Trim()) +
            (this.ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString().Trim()) +
            (this.Opts_FFinProceso == DateTime.MinValue ? "" : ",@Opts_FFinProceso = '" + this.Opts_FFinProceso.ToString("yyyyMMdd HH:mm:ss") + "'");

        return ExecConResultadoStd();
    }
    /// <summary>
    /// ID_Incidencia becomes NULL when blank, but a blank Opt_Clave is dropped from the call
    /// instead of being sent as NULL.
    /// </summary>
    public DataSet ConsultaTarimas()
    {
        //Define la sentencia a ejecutar.
        oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionTarimaConsulta " +
            (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "@ID_Incidencia = NULL " :
            "@ID_Incidencia = '" + EscapaTexto(this.ID_Incidencia.Trim()) + "'") +

        (this.Opt_Clave == null || this.Opt_Clave.Trim().Length == 0 ? "" :
            ",@Opt_Clave = '" + EscapaTexto(this.Opt_Clave.Trim()) + "'");

        //Obtiene el ds de resultados.
        return GeneraSet();
    }
    public DataSet DetalleComponentesTarima()
    {
        //Define la sentencia a ejecutar.
        oData.Sentencia = "EXEC sp_MELVIFEN_RPT_DetalleComponentesTarima " +
            (this.Opt_Clave == null || this.Opt_Clave.Trim().Length == 0 ? "@Opt_Clave = NULL" :
            "@Opt_Clave = '" + EscapaTexto(this.Opt_Clave.Trim()) + "'") + ",@ConsultaContraSolicitado = 1";

        //Obtiene el ds de resultados.
        return GeneraSet();
    }
    #endregion
    #region Metodos Genericos
    /// <summary>
    /// Copies DataBase onto oData on every call, so DataBase must be set before any query. Each
    /// call starts GetData from a new empty DataSet.
    /// </summary>
    private DataSet GeneraSet()
    {
        DataSet loDs = new DataSet();
        oData.DataBase = this.DataBase;

        oData.GetData(ref loDs);

        return loDs;
    }
    private bool ExecConResultadoStd()
    {
        bool lb_Return = false;
        try
        {

            this.Resultado = GeneraSet();

            // Success means the last table's first row has an Error value whose text is "0". Any
            // other value, no tables or no rows gives false.
            lb_Return = this.Resultado != null &&
                this.Resultado.Tables.Count > 0 &&
                this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows.Count > 0 &&
                this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows[0]["Error"].ToString() == "0";

            // Reads ErrorDesc from that row whether or not Error was 0. A missing table, an empty
            // table or a missing column throws here and sends control to the catch block.
            this.MensajeDeResultado = this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim();

        }
        catch (Exception loEx)
        {
            // Replaces Resultado with a one-row Error = 1 table whose description starts with
            // whatever MensajeDeResultado held at that moment. When lanzarExcepciones is false,
            // the method then returns false.
            generaResultado(1, this.MensajeDeResultado + loEx.Message);
        }
        return lb_Return;
    }
    /// <summary>
    /// Builds the same Error and ErrorDesc columns the procedures return, so callers read Resultado
    /// the same way on both paths. Resultado is assigned before the throw, so it is still set when
    /// the exception propagates.
    /// </summary>
    private void generaResultado(int Error, string ErrorDesc)
    {
        DataTable ldt_dtTemp;
        ldt_dtTemp = new DataTable();
        ldt_dtTemp.Columns.Add("Error", typeof(int));
        ldt_dtTemp.Columns.Add("ErrorDesc", typeof(string));

        DataRow ldr_Ren;
        ldr_Ren = ldt_dtTemp.NewRow();

        ldr_Ren["Error"] = Error;
        ldr_Ren["ErrorDesc"] = ErrorDesc;

        ldt_dtTemp.Rows.Add(ldr_Ren);

        DataSet ds = new DataSet();
        ds.Tables.Add(ldt_dtTemp);

        Resultado = ds;

        if (Error > 0 && lanzarExcepciones)
        {
            throw new Exception(ErrorDesc);
        }
    }
    /// <summary>
    /// Doubles each single quote so the value stays inside its quoted T-SQL literal, e.g. ab'c
    /// becomes ab''c; null passes through.
    /// </summary>
    private string EscapaTexto(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }
    #endregion
    #region Metodos para Orden de reproduccion .

    public DataSet BuscaTarimas()
    {

        // Passes four positional arguments in this order: components FH, components client,
        // production FH, production client. Each property is trimmed before escaping, so all four
        // must be non-null or Trim throws.
        oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionBuscaTarima '" +
                EscapaTexto(this.TarimaComponentesFH.Trim())             + "', '" +
                EscapaTexto(this.TarimaComponentesCliente.Trim())        + "', '" +
                EscapaTexto(this.TarimaProduccionFH.Trim())              + "', '" +
                EscapaTexto(this.TarimaProduccionCliente.Trim())         + "' "   ;
        return GeneraSet();
    }

    #endregion


    public string TarimaProduccionFH
    {
        get { return v_TarimaProduccionFH; }
        set { v_TarimaProduccionFH = value; }
    }

    public int ID_OrdenProduccionTarima
    {
        get { return v_ID_OrdenProduccionTarima; }
        set { v_ID_OrdenProduccionTarima = value; }
    }

    public string TarimaProduccionCliente
    {
        get { return v_TarimaProduccionCliente; }
        set { v_TarimaProduccionCliente = value; }
    }

    public string TarimaComponentesFH
    {
        get { return v_TarimaComponentesFH; }
        set { v_TarimaComponentesFH = value; }
    }

    public string TarimaComponentesCliente
    {
        get { return v_TarimaComponentesCliente; }
        set { v_TarimaComponentesCliente = value; }
    }
    public int ID_Proceso
    {
        get { return v_ID_Proceso; }
        set { v_ID_Proceso = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return v_ID_PersonaUsuario; }
        set { v_ID_PersonaUsuario = value; }
    }
    public string Opt_Clave
    {
        get { return v_Opt_Clave; }
        set { v_Opt_Clave = value; }
    }

    public DateTime Opts_FFinProceso
    {
        get { return v_Opts_FFinProceso; }
        set { v_Opts_FFinProceso = value; }
    }

    public string DataBase
    {
        get { return v_DataBase; }
        set { v_DataBase = value; }
    }

    public DataSet Resultado
    {
        get { return v_Resultado; }
        set { v_Resultado = value; }
    }

    /// <summary>
    /// When true, generaResultado throws after recording an error. When false, errors show only
    /// through Resultado and a false return.
    /// </summary>
    public bool lanzarExcepciones
    {
        get { return v_lanzarExcepciones; }
        set { v_lanzarExcepciones = value; }
    }

    public string MensajeDeResultado
    {
        get { return v_MensajeDeResultado; }
        set { v_MensajeDeResultado = value; }
    }

    public string ID_Incidencia
    {
        get { return v_ID_Incidencia; }
        set { v_ID_Incidencia = value; }
    }
}
