/*
 * Builds T-SQL EXEC statements for quality stored procedures from the public properties and runs
 * them through one shared DataAccess instance. It covers two areas, line inconformity returns and
 * defect registrations, each with a header and a detail. Callers set properties first, then call a
 * method. Save and execute methods return a bool through ExecConResultadoStd, which keeps the
 * returned DataSet in Resultado and the server message in MensajeDeRespuesta. Query methods return
 * the filled DataSet directly. Properties keep their values between calls, so a later call reuses
 * whatever an earlier one left set.
 */
using System;
using System.Data;

/// <summary>
/// An instance is stateful: set the properties, call one method, then read Resultado and
/// MensajeDeRespuesta before the next call changes them.
/// </summary>
public class clsMELVIFEN_Prc_Calidad
{
	/// <summary>
	/// Shared by every method; each one overwrites oData.Sentencia before running, so only the last
	/// statement built is kept.
	/// </summary>
	DataAccess oData = new DataAccess();
    //================================================================================================
    public clsMELVIFEN_Prc_Calidad()
    { }
    //================================================================================================
    //================================================================================================
    public bool EjecutaDevolucionInconformidadEnLinea()
    {
        // Both parameters are always sent, with NULL when not positive; header 0 and user 5 give
        // "@ID_Calidad_DevolucionInconformidadEnLinea = NULL,@ID_PersonaUsuario = 5".
        oData.Sentencia = "EXEC sp_MELVIFEN_Calidad_DevolucionInconformidadEnLineaEjecuta "
                            + "@ID_Calidad_DevolucionInconformidadEnLinea = " + (ID_Calidad_DevolucionInconformidadEnLinea <= 0 ? "NULL" : ID_Calidad_DevolucionInconformidadEnLinea.ToString())
                            + ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString())
                            ;
        // Serves as the prefix of the error text if the call throws; on a normal reply
        // ExecConResultadoStd replaces it with ErrorDesc.
        this.MensajeDeRespuesta = "No se pudo ejecutar Devolución por Inconformidad en Linea.";
        return ExecConResultadoStd();
    }
    public bool DevolucionInconformidadEnLineaGuarda()
    {
        // Only the header id is always sent; each other parameter, with its leading comma, is
        // appended only when positive or non-blank, so the procedure's own default applies
        // otherwise. Header 0, pallet 12 and clave A'B give "= NULL,@ID_OrdenProduccionTarima =
        // 12,@Opt_Clave = 'A''B'"; doubling the quote keeps the value one literal.
        oData.Sentencia = "EXEC sp_MELVIFEN_Calidad_DevolucionInconformidadEnLinea "
                            + "@ID_Calidad_DevolucionInconformidadEnLinea = " + (ID_Calidad_DevolucionInconformidadEnLinea <= 0 ? "NULL" : ID_Calidad_DevolucionInconformidadEnLinea.ToString())
                            + (ID_OrdenProduccionTarima <= 0 ? "" : ",@ID_OrdenProduccionTarima = " + ID_OrdenProduccionTarima.ToString())
                            + (Opt_Clave == null || Opt_Clave.Trim().Length == 0 ? "" : ",@Opt_Clave = '" + Opt_Clave.ToString().Replace("'", "''") + "'")
                            + (ID_Estatus <= 0 ? "" : ",@ID_Estatus = " + ID_Estatus.ToString())
                            + (ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString())
                            + (Cdl_Observaciones == null || Cdl_Observaciones.Trim().Length == 0 ? "" : ",@Cdl_Observaciones = '" + Cdl_Observaciones.ToString().Replace("'", "''") + "'")
                            ;
        this.MensajeDeRespuesta = "No se pudo guardar cabecera de la Devolución por Inconformidad en Linea.";
        return ExecConResultadoStd();
    }
    public DataSet DevolucionInconformidadEnLineaConsultaGrid()
    {
        // Query methods do not go through ExecConResultadoStd, so they copy DataBase themselves.
        oData.DataBase = DataBase;
        oData.Sentencia = "EXEC sp_MELVIFEN_Calidad_DevolucionInconformidadEnLineaConsulta "
                            + "@ID_Calidad_DevolucionInconformidadEnLinea = " + (ID_Calidad_DevolucionInconformidadEnLinea <= 0 ? "NULL" : ID_Calidad_DevolucionInconformidadEnLinea.ToString())
                            ;
        // A non-blank Sentencia set by the caller replaces the built statement entirely; it is
        // cleared right after so it applies to this one call only.
        if (Sentencia != null && Sentencia.Trim().Length > 0)
        {
            oData.Sentencia = Sentencia;
        }
        Sentencia = null;
        DataSet ds = new DataSet();
        // GetData fills ds by reference; unlike the save methods, errors here are not caught.
        oData.GetData(ref ds);
        return ds;
    }
    public DataSet DevolucionInconformidadEnLineaConsulta()
    {
        oData.DataBase = DataBase;
        // Same statement as the grid variant but with no Sentencia override; Sentencia is left
        // untouched.
        oData.Sentencia = "EXEC sp_MELVIFEN_Calidad_DevolucionInconformidadEnLineaConsulta "
                            + "@ID_Calidad_DevolucionInconformidadEnLinea = " + (ID_Calidad_DevolucionInconformidadEnLinea <= 0 ? "NULL" : ID_Calidad_DevolucionInconformidadEnLinea.ToString())
                            ;
        DataSet ds = new DataSet();
        oData.GetData(ref ds);
        return ds;
    }
    public bool DevolucionInconformidadEnLineaDetGuarda()
    {
        // Header id is always sent, the others only when positive; a quantity of 0 is therefore
        // omitted rather than sent as 0.
        oData.Sentencia = "EXEC sp_MELVIFEN_Calidad_DevolucionInconformidadEnLineaDet "
                            + "@ID_Calidad_DevolucionInconformidadEnLinea = " + (ID_Calidad_DevolucionInconformidadEnLinea <= 0 ? "NULL" : ID_Calidad_DevolucionInconformidadEnLinea.ToString())
                            + (ID_Calidad_DevolucionInconformidadEnLineaDet <= 0 ? "" : ",@ID_Calidad_DevolucionInconformidadEnLineaDet = " + ID_Calidad_DevolucionInconformidadEnLineaDet.ToString())
                            + (ID_Producto <= 0 ? "" : ",@ID_Producto = " + ID_Producto.ToString())
                            + (ID_Inconformidad <= 0 ? "" : ",@ID_Inconformidad = " + ID_Inconformidad.ToString())
                            + (Cdd_Cantidad <= 0 ? "" : ",@Cdd_Cantidad = " + Cdd_Cantidad.ToString())
                            + (ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString())
                            ;
        this.MensajeDeRespuesta = "No se pudo guardar cabecera de la Devolución por Inconformidad en Linea.";
        return ExecConResultadoStd();
    }
    public DataSet DevolucionInconformidadEnLineaDetConsulta()
    {
        oData.DataBase = DataBase;
        // Without a positive detail id only the header filter is sent.
        oData.Sentencia = "EXEC sp_MELVIFEN_Calidad_DevolucionInconformidadEnLineaDetConsulta "
                            + "@ID_Calidad_DevolucionInconformidadEnLinea = " + (ID_Calidad_DevolucionInconformidadEnLinea <= 0 ? "NULL" : ID_Calidad_DevolucionInconformidadEnLinea.ToString())
                            + (ID_Calidad_DevolucionInconformidadEnLineaDet <= 0 ? "" : ",@ID_Calidad_DevolucionInconformidadEnLineaDet = " + ID_Calidad_DevolucionInconformidadEnLineaDet.ToString())
                            ;
        DataSet ds = new DataSet();
        oData.GetData(ref ds);
        return ds;
    }
    //================================================================================================
    //================================================================================================
    //================================================================================================
    //================================================================================================
    public bool RegistroDefectosGuarda()
    {
        // Unlike the return header, most parameters are always present and sent as NULL when not
        // positive; only Opt_Clave is dropped when blank. The bool goes out as literal 0 or 1.
        oData.Sentencia = "EXEC sp_MELVIFEN_Calidad_RegistroDefectos "
                            + "@ID_Calidad_RegistroDefectos = " + (ID_Calidad_RegistroDefectos <= 0 ? "NULL" : ID_Calidad_RegistroDefectos.ToString())
                            + ",@ID_Calidad_RegistroDefectosTipo = " + (ID_Calidad_RegistroDefectosTipo <= 0 ? "NULL" : ID_Calidad_RegistroDefectosTipo.ToString())
                            + ",@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString())
                            + (Opt_Clave == null || Opt_Clave.Trim().Length == 0 ? "" : ",@Opt_Clave = '" + Opt_Clave.ToString().Replace("'", "''") + "'")
                            + ",@ID_CalidadEntidad = " + (ID_CalidadEntidad <= 0 ? "NULL" : ID_CalidadEntidad.ToString())
                            + ",@Crd_SinInconformidad = " + (Crd_SinInconformidad == false? "0" : "1")
                            + ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString())
                            ;
        this.MensajeDeRespuesta = "No se pudo guardar la cabecera de Registro de Defectos.";
        return ExecConResultadoStd();
    }
    public bool RegistroDefectosDetalleGuarda()
    {
        // The ID_PersonaOperador property is sent to the procedure as @ID_PersonaAuxiliar. A
        // quantity of 0 or less goes out as NULL.
        oData.Sentencia = "EXEC sp_MELVIFEN_Calidad_RegistroDefectosDetalle "
                            + "@ID_Calidad_RegistroDefectosDetalle = " + (ID_Calidad_RegistroDefectosDetalle <= 0 ? "NULL" : ID_Calidad_RegistroDefectosDetalle.ToString())
                            + ",@ID_Calidad_RegistroDefectos = " + (ID_Calidad_RegistroDefectos <= 0 ? "NULL" : ID_Calidad_RegistroDefectos.ToString())
                            + ",@ID_Inconformidad = " + (ID_Inconformidad <= 0 ? "NULL" : ID_Inconformidad.ToString())
                            + ",@ID_InconformidadGrado = " + (ID_InconformidadGrado <= 0 ? "NULL" : ID_InconformidadGrado.ToString())
                            + ",@Cdd_Cantidad = " + (Cdd_Cantidad <= 0 ? "NULL" : Cdd_Cantidad.ToString())
                            + ",@ID_PersonaAuxiliar = " + (ID_PersonaOperador <= 0 ? "NULL" : ID_PersonaOperador.ToString())
                            + ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString())
                            ;
        this.MensajeDeRespuesta = "No se pudo guardar la cabecera de Registro de Defectos.";
        return ExecConResultadoStd();
    }
    public DataSet RegistroDefectosConsulta()
    {
        oData.DataBase = DataBase;
        // The type filter is appended only when positive; the header id is always sent, NULL when
        // not set.
        oData.Sentencia = "EXEC sp_MELVIFEN_Calidad_RegistroDefectosConsulta "
                            + "@ID_Calidad_RegistroDefectos = " + (ID_Calidad_RegistroDefectos <= 0 ? "NULL" : ID_Calidad_RegistroDefectos.ToString())
                            + (ID_Calidad_RegistroDefectosTipo <= 0 ? "" : ",@ID_Calidad_RegistroDefectosTipo = " + ID_Calidad_RegistroDefectosTipo.ToString())
                            ;
        DataSet ds = new DataSet();
        oData.GetData(ref ds);
        return ds;
    }
    public DataSet RegistroDefectosConsultaGrid()
    {
        oData.DataBase = DataBase;
        oData.Sentencia = "EXEC sp_MELVIFEN_Calidad_RegistroDefectosConsulta "
                            + "@ID_Calidad_RegistroDefectos = " + (ID_Calidad_RegistroDefectos <= 0 ? "NULL" : ID_Calidad_RegistroDefectos.ToString())
                            + (ID_Calidad_RegistroDefectosTipo <= 0 ? "" : ",@ID_Calidad_RegistroDefectosTipo = " + ID_Calidad_RegistroDefectosTipo.ToString())
                            ;
        // This check uses Length without Trim, so a whitespace-only Sentencia still replaces the
        // built statement here, unlike the return grid.
        if (Sentencia != null && Sentencia.Length > 0)
        {
            oData.Sentencia = Sentencia;
        }
        Sentencia = null;
        DataSet ds = new DataSet();
        oData.GetData(ref ds);
        return ds;
    }
    public DataSet RegistroDefectosDetalleConsulta()
    {
        oData.DataBase = DataBase;
        // Three filters: header always, type and detail only when positive.
        oData.Sentencia = "EXEC sp_MELVIFEN_Calidad_RegistroDefectosDetalleConsulta "
                            + "@ID_Calidad_RegistroDefectos = " + (ID_Calidad_RegistroDefectos <= 0 ? "NULL" : ID_Calidad_RegistroDefectos.ToString())
                            + (ID_Calidad_RegistroDefectosTipo <= 0 ? "" : ",@ID_Calidad_RegistroDefectosTipo = " + ID_Calidad_RegistroDefectosTipo.ToString())
                            + (ID_Calidad_RegistroDefectosDetalle <= 0 ? "" : ",@ID_Calidad_RegistroDefectosDetalle = " + ID_Calidad_RegistroDefectosDetalle.ToString())
                            ;
        DataSet ds = new DataSet();
        oData.GetData(ref ds);
        return ds;
    }
    //================================================================================================
    public bool EjecutaRegistroDefectos()
    {
        // Same shape as the return execute: two always-present parameters, NULL when not positive.
        oData.Sentencia = "EXEC sp_MELVIFEN_Calidad_RegistroDefectosEjecuta "
                            + "@ID_Calidad_RegistroDefectos = " + (ID_Calidad_RegistroDefectos <= 0 ? "NULL" : ID_Calidad_RegistroDefectos.ToString())
                            + ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString())
                            ;
        this.MensajeDeRespuesta = "No se pudo ejecutar el Registro de Defectos.";
        return ExecConResultadoStd();
    }
    //================================================================================================
    //================================================================================================
    private bool ExecConResultadoStd()
    {
        bool b = false;
        DataSet dsResultado = new DataSet();
        // Copies the connection target here so every save and execute method gets it.
        oData.DataBase = this.DataBase;
        try
        {
            oData.GetData(ref dsResultado);
            this.Resultado = dsResultado;
            // The last table is read because earlier result sets may come first. The && checks
            // stop at the first failing condition, so a missing table or row yields false without
            // reading the row.
            b = this.Resultado != null
                    && this.Resultado.Tables.Count > 0
                    && this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows.Count > 0
                    && this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows[0]["Error"].ToString() == "0";
            // With no table or no row this indexing throws, as does a missing ErrorDesc column.
            // The catch then turns that into a synthetic result.
            this.MensajeDeRespuesta = this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim();
        }
        catch (Exception ex)
        {
            // Appends the exception text to the preset message; if lanzarExcepciones is set,
            // generaResultado throws, otherwise b stays false.
            generaResultado(1, this.MensajeDeRespuesta + ex.Message);
        }
        return b;
    }
    /// <summary>
    /// Builds a one-row DataSet with the same Error/ErrorDesc shape the procedures return, so
    /// callers read Resultado the same way in both cases. Resultado and MensajeDeRespuesta are set
    /// before any throw, so they are filled even when the exception propagates.
    /// </summary>
    private void generaResultado(int Error, string ErrorDesc)
    {
        this.MensajeDeRespuesta = ErrorDesc;
        DataTable dt = new DataTable();
        dt.Columns.Add("Error", typeof(int));
        dt.Columns.Add("ErrorDesc", typeof(string));
        DataRow dr = dt.NewRow();
        dr["Error"] = Error;
        dr["ErrorDesc"] = ErrorDesc;
        dt.Rows.Add(dr);

        DataSet ds = new DataSet();
        ds.Tables.Add(dt);
        this.Resultado = ds;
        // A new Exception is thrown only for Error above 0 with lanzarExcepciones set.
        if (Error > 0 && this.lanzarExcepciones)
        {
            throw new Exception(ErrorDesc);
        }
    }

    #region Propiedades
    /// <summary>
    /// Across all methods an int of 0 or less means "not set": it becomes NULL or the parameter is
    /// left out. Unassigned ints default to 0.
    /// </summary>
    public int ID_Calidad_DevolucionInconformidadEnLinea { get; set; }
    public int ID_OrdenProduccionTarima { get; set; }
    /// <summary>
    /// Used, when non-blank, by both header saves.
    /// </summary>
    public string Opt_Clave { get; set; }
    public int ID_Estatus { get; set; }
    public int ID_PersonaUsuario { get; set; }
    public string Cdl_Observaciones { get; set; }
    public int ID_Calidad_DevolucionInconformidadEnLineaDet { get; set; }
    public int ID_Calidad_RegistroDefectosTipo { get; set; }
    public int ID_Calidad_RegistroDefectos { get; set; }
    public int ID_Calidad_RegistroDefectosDetalle { get; set; }
    public int ID_InconformidadGrado { get; set; }
    public int ID_PersonaOperador { get; set; }
    public int ID_CalidadEntidad { get; set; }
    public int ID_Producto { get; set; }
    public int ID_Inconformidad { get; set; }
    public int Cdd_Cantidad { get; set; }


    /// <summary>
    /// Copied into oData on each call; queries copy it themselves, saves and executes through
    /// ExecConResultadoStd.
    /// </summary>
    public string DataBase { get; set; }
    /// <summary>
    /// Written only by the save and execute path, either with the procedure's DataSet or with the
    /// one-row error set.
    /// </summary>
    public DataSet Resultado { get; set; }
    /// <summary>
    /// Defaults to false, in which case failures are reported only through the bool and
    /// MensajeDeRespuesta.
    /// </summary>
    public bool lanzarExcepciones { get; set; }
    public string MensajeDeRespuesta { get; set; }
    /// <summary>
    /// Optional replacement statement honoured only by the two grid queries and reset to null after
    /// each of them.
    /// </summary>
    public string Sentencia { get; set; }
    /// <summary>
    /// Read only by RegistroDefectosGuarda, where it is always sent.
    /// </summary>
    public bool Crd_SinInconformidad { get; set; }
    #endregion
    //================================================================================================
    //================================================================================================
    //================================================================================================
}
