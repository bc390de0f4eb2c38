/*
 * Builds stored-procedure calls for inventory counts from values set on its properties. It joins
 * them into one command text on a DataAccess object and runs it. Text values pass through
 * EscapaTexto before being quoted, and numbers are appended as text. The register, close and save
 * methods go through ExecConResultadoStd or ExecConResultadoConIncidencia, which read the outcome
 * from the Error and ErrorDesc columns of the first row of the last returned table and leave the
 * whole DataSet in Resultado. The query methods instead return a DataSet field they share, and
 * every method reads its properties at call time, so they must be set first.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;



public class clsMELVIFEN_Prc_Inventario
{

	#region Asignaciones
	/// <summary>
	/// Starts as an empty string, so the methods that call Trim or ToString on ID_Incidencia work
	/// before it is set; ExecConResultadoConIncidencia overwrites it with the ID_Incidencia column
	/// returned by the procedure.
	/// </summary>
	private String m_ID_Incidencia = "";
	/// <summary>
	/// Set from the ErrorDesc column by the Exec helpers and never cleared between calls, so a
	/// failing call that never reaches that assignment builds its error text on the previous call's
	/// message.
	/// </summary>
	private String m_MensajeDeResultado = "";
	private int m_ID_InventarioConteo = 0;
	private int m_ID_Estatus = 0;
	private int m_ID_Almacen = 0;
	private int m_ID_InventarioConteoDetalleWMS = 0;
	#endregion
	#region Variables
	string @ID_IncidenciaTarimaProduccionFH;
	string @ID_IncidenciaTarimaProduccionCliente;
	string @ID_IncidenciaTarimaComponentesFH;
	string @ID_IncidenciaTarimaComponentesCliente;
	int m_ID_OrdenProduccionTarima;
	int m_ID_Proceso;
	int @Inv_Tipo;
	int m_ID_PersonaUsuario;
	string m_Opt_Clave;
	string m_ReferenciaInventario;
	System.DateTime lDt_FechaInicio;
	System.DateTime lDt_FechaTermino;
	string m_ID_Localidad;
	int m_ID_Producto;
	string m_Inv_Serie;
	string m_Inv_Lote;
	System.DateTime m_Opts_FFinProceso;
	/// <summary>
	/// Passed by ref to GetData by ConsultaInventario, CargaOrdenInventario and
	/// CargaOrdenInventarioDetalle, which all return this same field, so it holds whatever the
	/// latest of those calls left in it.
	/// </summary>
	System.Data.DataSet lds_Inventario;
	/// <summary>
	/// A single DataAccess per object: every method overwrites its Sentencia, and its DataBase is
	/// copied from DataBase or BasedeDatos depending on the method.
	/// </summary>
	private DataAccess oData = new DataAccess();
	#endregion
	#region Propiedades
	public String ID_Incidencia
	{
		set { m_ID_Incidencia = value; }
		get { return m_ID_Incidencia; }
	}

	public string TarimaProduccionFH
	{
		set { ID_IncidenciaTarimaProduccionFH = value; }
		get { return ID_IncidenciaTarimaProduccionFH; }
	}
	public string TarimaProduccionCliente
	{
		set { ID_IncidenciaTarimaProduccionCliente = value; }
		get { return ID_IncidenciaTarimaProduccionCliente; }
	}
	public string TarimaComponentesFH
	{
		set { ID_IncidenciaTarimaComponentesFH = value; }
		get { return ID_IncidenciaTarimaComponentesFH; }
	}
	public string TarimaComponentesCliente
	{
		set { ID_IncidenciaTarimaComponentesCliente = value; }
		get { return ID_IncidenciaTarimaComponentesCliente; }
	}
	public int ID_InventarioConteo
	{
		set { m_ID_InventarioConteo = value; }
		get { return m_ID_InventarioConteo; }
	}
	public int ID_InventarioConteoDetalleWMS
	{
		set { m_ID_InventarioConteoDetalleWMS = value; }
		get { return m_ID_InventarioConteoDetalleWMS; }
	}
	public int ID_Estatus
	{
		set { m_ID_Estatus = value; }
		get { return m_ID_Estatus; }
	}
	public int ID_Almacen
	{
		set { m_ID_Almacen = value; }
		get { return m_ID_Almacen; }
	}
	public int ID_OrdenProduccionTarima 
	{	
		set{m_ID_OrdenProduccionTarima = value;}	
		get{return m_ID_OrdenProduccionTarima;}	
	}

	public int ID_Proceso 
	{	
		set{m_ID_Proceso = value;}	
		get{return m_ID_Proceso;}	
	}

	public int TipoInventario 
	{	
		set{Inv_Tipo = value;}	
		get{return Inv_Tipo;}	
	}

	public int ID_PersonaUsuario 
	{	
		set{m_ID_PersonaUsuario = value;}	
		get{return m_ID_PersonaUsuario;}	
	}

	public string Opt_Clave 
	{	
		set{m_Opt_Clave = value;}	
		get{return m_Opt_Clave;}	
	}

	public string ReferenciaInventario 
	{	
		set{m_ReferenciaInventario = value;}	
		get{return m_ReferenciaInventario;}	
	}
	public System.DateTime FechaInicio
	{
		set { lDt_FechaInicio = value; }
		get { return lDt_FechaInicio; }
	}
	public System.DateTime FechaTermino 
	{	
		set{lDt_FechaTermino = value;}	
		get{return lDt_FechaTermino;}	
	}

	public string ID_Localidad 
	{	
		set{m_ID_Localidad = value;}	
		get{return m_ID_Localidad;}	
	}

	public int ID_Producto 
	{	
		set{m_ID_Producto = value;}	
		get{return m_ID_Producto;}	
	}

	public string Inv_Serie 
	{	
		set{m_Inv_Serie = value;}	
		get{return m_Inv_Serie;}	
	}

	public string Inv_Lote 
	{	
		set{m_Inv_Lote = value;}	
		get{return m_Inv_Lote;}	
	}

	public System.DateTime Opts_FFinProceso 
	{	
		set{m_Opts_FFinProceso = value;}	
		get{return m_Opts_FFinProceso;}	
	}

    /// <summary>
    /// Copied into oData by GeneraSet and ConsultaInventario, so it is the database for every
    /// Exec-based method; the CargaOrden methods use BasedeDatos instead.
    /// </summary>
    public string DataBase { get; set; }

    /// <summary>
    /// Holds the last DataSet produced by an Exec call, or, after a caught failure, the single-row
    /// Error/ErrorDesc table built by generaResultado.
    /// </summary>
    public System.Data.DataSet Resultado { get; set; }

    /// <summary>
    /// When true, a failure caught inside an Exec call is rethrown as a new Exception with the
    /// error text after Resultado has been replaced; when false the call just returns false.
    /// </summary>
    public bool lanzarExcepciones { get; set; }


    public String MensajeDeResultado
    {
        set
        {
            m_MensajeDeResultado = value;
        }
        get
        {
            return m_MensajeDeResultado;
        }

    }
    /// <summary>
    /// Used only by CargaOrdenInventario and CargaOrdenInventarioDetalle and kept apart from
    /// DataBase, so callers using both paths need to set both.
    /// </summary>
    public string BasedeDatos { get; set; }
	#endregion

    /// <summary>
    /// Doubles each single quote so the value stays inside the quoted T-SQL literal it is placed
    /// in, e.g. O'Neil becomes O''Neil; null stays null, and string concatenation then inserts
    /// nothing.
    /// </summary>
    private static string EscapaTexto(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    public bool Generaconteo()
    {
        // @ID_PersonaUsuario and its trailing comma are emitted only for a positive user id, so a
        // zero id sends no value for it; status is always 1, and ReferenciaInventario must be
        // non-null because Trim is called on it before any try block.
        oData.Sentencia = "EXEC sp_MELVIFEN_ScaneoInventarioRegConteo " + ((ID_PersonaUsuario <= 0) ? "" : "@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() + ", ")+ "@id_estatus = 1, @inv_referencia = '" + EscapaTexto(ReferenciaInventario.Trim()) + "', @TipoInventario = '" + TipoInventario.ToString().Trim() + "'";
        return (ExecConResultadoStd());
    }

	public bool Cierraconteo()
	{

        // Same argument rules as Generaconteo, sent to the closing procedure; success again
        // depends on the Error column reading "0".
        oData.Sentencia = "EXEC sp_MELVIFEN_ScaneoInventarioCierraConteo " + ((ID_PersonaUsuario <= 0) ? "" : "@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() + ", ") + "@id_estatus = 1, @inv_referencia = '" + EscapaTexto(ReferenciaInventario.Trim()) + "', @TipoInventario = '" + TipoInventario.ToString().Trim() + "'";
		return (ExecConResultadoStd());

	}

	public bool GeneraconteoDetalle()
	{
        // Every argument, numbers included, is sent as a quoted literal, e.g. product 57 becomes
        // @ID_Producto = '57'; ID_Localidad, Inv_Serie and Inv_Lote must be non-null since Trim or
        // ToString is called on them.
        oData.Sentencia = "EXEC sp_MELVIFEN_ScaneoInventarioRegConteoDetalle  @inv_referencia = '" + EscapaTexto(ReferenciaInventario.Trim()) + "', @ID_Almacen = '" + ID_Almacen.ToString() + "', @ID_Localidad = '" + EscapaTexto(ID_Localidad.Trim()) + "', @ID_Producto = '" + ID_Producto.ToString() + "', @Inv_Serie = '" + EscapaTexto(Inv_Serie.ToString()) + "', @Inv_Lote = '" + EscapaTexto(Inv_Lote.Trim()) + "'";
        return (ExecConResultadoStd());
	}

    public System.Data.DataSet ConsultaInventario()
    {
        oData.DataBase = DataBase;
        // The command begins with the procedure name and no EXEC, which SQL Server runs only when
        // the call is the first statement in the batch.
        oData.Sentencia = "sp_MELVIFEN_InventarioCabConsulta '" + EscapaTexto(ReferenciaInventario.Trim()) + "' ";
        oData.GetData(ref lds_Inventario);
        return lds_Inventario;
    }


    private DataSet GeneraSet()
    {
        DataSet lds = new DataSet();
        oData.DataBase = DataBase;
        oData.GetData(ref lds);
        return lds;
    }

    /// <summary>
    /// Runs whatever command is already in oData.Sentencia and returns true only when the status
    /// row's Error value, compared as text, equals "0".
    /// </summary>
    private bool ExecConResultadoStd()
    {
        bool lBl_Resultado = false;
        try
        {
            Resultado = GeneraSet();
            // Only the last table is inspected, so procedures may return data tables ahead of the
            // status table; e.g. three tables whose third has Error 0 count as success.
            lBl_Resultado = (Resultado != null &&
                                Resultado.Tables.Count > 0 &&
                                Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0 &&
                                Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["Error"].ToString() == "0");
            // Reads Rows[0] without the checks above, so a result with no tables or no rows throws
            // here and is handled by the catch, returning false.
            MensajeDeResultado = Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim();
        }
        catch (Exception ex)
        {
            // Replaces Resultado with a one-row table flagged Error 1 whose text joins the current
            // MensajeDeResultado with the exception message.
            generaResultado(1, MensajeDeResultado + ex.Message);
        }
        return lBl_Resultado;
    }
    /// <summary>
    /// Builds a DataSet with the same Error/ErrorDesc columns the procedures return, so callers
    /// read Resultado the same way after success or failure. It throws only for a positive Error
    /// with lanzarExcepciones set, and since it runs inside the catch blocks, that exception leaves
    /// the Exec method.
    /// </summary>
    private void generaResultado(int Error, string ErrorDesc)
    {
        DataTable lDT_Resultado = new DataTable();
        lDT_Resultado.Columns.Add("Error", typeof(int));
        lDT_Resultado.Columns.Add("ErrorDesc", typeof(string));
        DataRow lDr_Resultado = lDT_Resultado.NewRow();
        lDr_Resultado["Error"] = Error;
        lDr_Resultado["ErrorDesc"] = ErrorDesc;
        lDT_Resultado.Rows.Add(lDr_Resultado);
        DataSet lDS_Resultado = new DataSet();
        lDS_Resultado.Tables.Add(lDT_Resultado);
        Resultado = lDS_Resultado;
        if (Error > 0 && lanzarExcepciones)
        {
            throw new Exception(ErrorDesc);
        }
    }

    /// <summary>
    /// Same success rule as ExecConResultadoStd, but it also copies the status row's ID_Incidencia
    /// column into the ID_Incidencia property for the save methods.
    /// </summary>
    private bool ExecConResultadoConIncidencia()
    {
        bool lBl_Resultado = false;
        try
        {
            Resultado = GeneraSet();
            lBl_Resultado = (Resultado != null &&
                                Resultado.Tables.Count > 0 &&
                                Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0 &&
                                Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["Error"].ToString() == "0");
            MensajeDeResultado = Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim();
            ID_Incidencia = Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["ID_Incidencia"].ToString().Trim();
        }
        catch (Exception ex)
        {
            // The exception text is kept in MensajeDeResultado as well as in the substitute result
            // row.
            MensajeDeResultado += ex.Message;
            generaResultado(1, MensajeDeResultado + ex.Message);
        }
        return lBl_Resultado;
    }

    public DataSet CargaOrdenInventario()
    {
        // Uses BasedeDatos, not DataBase.
        oData.DataBase = BasedeDatos;
        // ID_InventarioConteo is appended unquoted as an integer, while ID_Incidencia is quoted,
        // so an unset one is sent as ''.
        oData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenInventarioConteo @ID_Incidencia = '" + EscapaTexto(ID_Incidencia.ToString().Trim()) + "', @ID_InventarioConteo = " + ID_InventarioConteo.ToString().Trim();
        oData.GetData(ref lds_Inventario);
        return lds_Inventario;

    }

    public DataSet CargaOrdenInventarioDetalle()
    {
        oData.DataBase = BasedeDatos;
        // Only the incidence id is sent; the result lands in the same lds_Inventario field as the
        // other queries.
        oData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenInventarioConteoDetalleWMS @ID_Incidencia = '" + EscapaTexto(ID_Incidencia.ToString().Trim()) +"'";
        oData.GetData(ref lds_Inventario);
        return lds_Inventario;
    }
    
    /// <summary>
    /// Saves the count header through the same registration procedure Generaconteo uses, with more
    /// arguments, and reads back the incidence id through ExecConResultadoConIncidencia.
    /// </summary>
    public bool GuardaOrdenInventario()
    {
        String Inv_FechaInicio = "";
        String Inv_FechaTermino = "";

        // An unset DateTime equals MinValue, so it is sent as the bare keyword NULL instead of a
        // quoted date.
        if (FechaInicio == DateTime.MinValue)
        {
            Inv_FechaInicio = "NULL";
        }
        else
        {
            // yyyyMMdd HH:mm gives an unseparated date, a space and hours:minutes, a form SQL
            // Server reads the same under any language setting; seconds are dropped.
            Inv_FechaInicio = "'" + string.Format("{0:yyyyMMdd HH:mm}", FechaInicio) + "'";
        }

        if (FechaTermino == DateTime.MinValue)
        {
            Inv_FechaTermino = "NULL";
        }
        else
        {
            Inv_FechaTermino = "'" + string.Format("{0:yyyyMMdd HH:mm}", FechaTermino) + "'";
        }

        // Both @ID_PersonaUsuario and @ID_Estatus are dropped when not positive, @Error and
        // @ErrorDescripcion go as null, and the date values are inserted as already-quoted text or
        // NULL.
        oData.Sentencia = "EXEC sp_MELVIFEN_ScaneoInventarioRegConteo " + ((ID_PersonaUsuario <= 0) ? "" : "@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() + ", ") + ((ID_Estatus <= 0) ? "" : "@ID_Estatus = " + ID_Estatus.ToString().Trim() + ", ") +
        "@Inv_referencia = '" + EscapaTexto(ReferenciaInventario.Trim()) + "', @TipoInventario = '" +TipoInventario.ToString().Trim() + "', @Error = null, @ErrorDescripcion = null, @Inv_FechaInicio = " + Inv_FechaInicio.ToString().Trim() + ", @Inv_FechaTermino = " + Inv_FechaTermino.ToString().Trim() + ", @ID_Incidencia = '" + EscapaTexto(ID_Incidencia.ToString().Trim()) + "', @ID_Almacen = '" + ID_Almacen.ToString() + "'";
        return (ExecConResultadoConIncidencia());
    }
    public bool GuardaOrdenInventarioDetalle()
    {
        // Unlike the header save, status and user ids are always sent unquoted, so a zero goes
        // through as 0; the detail id is quoted, and ID_Incidencia must be non-null since Trim is
        // called on it.
        oData.Sentencia = "EXECUTE sp_MELVIFEN_ScaneoInventarioRegConteoDetalle   @Inv_referencia = '" + EscapaTexto(ReferenciaInventario.Trim()) + "', @ID_Almacen  = '" + ID_Almacen.ToString() + "', @ID_Localidad  = '" + EscapaTexto(ID_Localidad.Trim()) + "', @ID_Producto  = '" + ID_Producto.ToString() + "', @Inv_Serie  = '" + EscapaTexto(Inv_Serie.ToString()) + "', @Inv_Lote  = '" + EscapaTexto(Inv_Lote.Trim()) + "', @Error = null , @ErrorDescripcion = null , @ID_InventarioConteoDetalleWMS  = '" 
            + ID_InventarioConteoDetalleWMS.ToString().Trim()+ "', @ID_Incidencia = '" + EscapaTexto(ID_Incidencia.Trim()) + "', @ID_Estatus = " + ID_Estatus.ToString().Trim() + ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim();

        return (ExecConResultadoConIncidencia());
    }

}
