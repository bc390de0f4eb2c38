/*
 * Runs a SQL text held in Sentencia against the database named in BaseDeDatos through DataAccess,
 * and keeps the returned DataSet in Resultado, either on its own or inside a connection and
 * transaction that can be shared between instances. Callers set BaseDeDatos and Sentencia, may
 * call BeginTransaction or borrow another instance's transaction with getTran, append "name =
 * value" pairs with the ParamAdd overloads, then call GeneraSet or ExecConResultadoStd and finish
 * with Commit or Rollback. Failures go through generaResultado, which replaces Resultado with a
 * one-row Error/ErrorDesc table, writes the log, raises OnGeneraResultado and may throw.
 * asignaValores copies a result row back into public properties by reflection, and static helpers
 * build WHERE fragments, find the postback source and read files and dates.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Data;

public partial class clsMELVIFEN_ClaseBase : clsMELVIFEN_Bitacora_Base
{
    /// <summary>
    /// Set by BeginTransaction or getTran and cleared by EndTran. GeneraSet uses this transaction
    /// only while it, oConexion and transaccionIniciada are all set.
    /// </summary>
    public IDbTransaction oTran;
    public IDbConnection oConexion;
    /// <summary>
    /// Overwritten by every generaResultado call, including calls with code 0.
    /// </summary>
    public int lastErrorCode;

    /// <summary>
    /// One DataAccess per instance, reused by every GeneraSet call; Sentencia and DataBase are
    /// copied onto it before each query.
    /// </summary>
    private DataAccess oDataAccess = new DataAccess();
    private string mstrBaseDeDatos;
    private string mstrSentencia;
    private string mstrMensajeDeResultado;
    private DataSet mobjResultado;
    private bool mblnlanzarExcepciones;
    private bool mblntransaccionIniciada;
    private int mintID_PersonaEntidad;
    private int mintID_Persona;
    private int mintTipo;
    private int mintID_Estatus;

    /// <summary>
    /// Raised by generaResultado with the same formatted text that goes to the log, not the bare
    /// ErrorDesc.
    /// </summary>
    public delegate void GeneraResultadoEventHandler(object sender, int Error, string ErrorDesc);
    public event GeneraResultadoEventHandler OnGeneraResultado;

    public clsMELVIFEN_ClaseBase() { }

    public clsMELVIFEN_ClaseBase(string _BaseDeDatos, int _ID_Estatus)
    {
        BaseDeDatos = _BaseDeDatos;
        ID_Estatus = _ID_Estatus;
    }

    public clsMELVIFEN_ClaseBase(string _BaseDeDatos)
    {
        BaseDeDatos = _BaseDeDatos;
    }

    #region Métodos

    #region Métodos Generales

    /// <summary>
    /// Chooses the transactional GetData overload only when transaccionIniciada, oTran and
    /// oConexion are all set; otherwise the statement runs through the plain GetData(ref) path.
    /// Resultado is overwritten either way, even with an empty DataSet.
    /// </summary>
    public System.Data.DataSet GeneraSet()
    {
        DataSet objResultado = new DataSet();

        if (transaccionIniciada && oTran != null && oConexion != null)
        {
            oDataAccess.Sentencia = Sentencia;
            oDataAccess.DataBase = BaseDeDatos;

            objResultado = oDataAccess.GetData(oConexion, oTran);
        }
        else
        {
            oDataAccess.Sentencia = Sentencia;
            oDataAccess.DataBase = BaseDeDatos;

            oDataAccess.GetData(ref objResultado);
        }

        Resultado = objResultado;

        return objResultado;
    }

    /// <summary>
    /// Returns true when an open connection is closed, or when there is no connection while
    /// transaccionIniciada is still set. Any other state records an error through generaResultado.
    /// </summary>
    protected bool ConnectionClose()
    {
        bool Resultado = false;

        if (oConexion != null && oConexion.State == ConnectionState.Open)
        {
            try
            {
                oConexion.Close();
            }
            catch (Exception EndTran)
            {
                generaResultado(1, EndTran.Message);
                Resultado = false;
            }

            Resultado = true;
        }
        else if (oConexion == null && transaccionIniciada)
        {
            Resultado = true;
        }
        else
        {
            generaResultado(1, "La conexción no está abierta.");
            Resultado = false;
        }

        return Resultado;
    }

    public bool Commit()
    {
        return EndTran(true);
    }

    public bool Rollback()
    {
        return EndTran(false);
    }

    /// <summary>
    /// Needs an active transaction on this instance. After the commit or rollback it disposes and
    /// nulls both the transaction and the connection, so a later BeginTransaction can open new
    /// ones. When the transaction came through getTran, only this instance's references are
    /// cleared; the lending instance still holds the disposed objects.
    /// </summary>
    private bool EndTran(Boolean isCommit)
    {
        bool Resultado = false;

        if (transaccionIniciada && oTran != null && oConexion != null)
        {
            try
            {
                if (isCommit)
                {
                    oTran.Commit();
                }
                else
                {
                    oTran.Rollback();
                }

                oTran.Dispose();
                oTran = null;
                oConexion.Dispose();
                oConexion = null;

                Resultado = true;
            }
            catch (Exception EndTran)
            {
                generaResultado(1, EndTran.Message);
                Resultado = false;
            }
        }
        else
        {
            generaResultado(1, "No se encontró ninguna transacción iniciada.");
            Resultado = false;
        }

        return Resultado;
    }

    /// <summary>
    /// Opens a new SqlConnection, using the connection string DataAccess builds for BaseDeDatos,
    /// and starts a transaction, but only when neither object exists yet. When both already exist
    /// and the flag is set, it reuses them and returns true. Any other mix of states returns false
    /// without recording an error.
    /// </summary>
    public bool BeginTransaction()
    {
        bool Resultado = false;

        if (oTran == null && oConexion == null)
        {
            try
            {
                DataAccess da = new DataAccess();
                da.DataBase = BaseDeDatos;
                string CadenaConeccion = da.CadenaConeccion();

                oConexion = new SqlConnection(CadenaConeccion);
                oConexion.Open();

                oTran = oConexion.BeginTransaction();
                Resultado = true;
            }
            catch (Exception ex)
            {
                generaResultado(1, ex.Message);
                Resultado = false;
            }
        }
        else if (transaccionIniciada && oTran != null && oConexion != null)
        {
            Resultado = true;
        }

        // The flag always mirrors the return value, so a failed start also clears a previously set
        // flag.
        transaccionIniciada = Resultado;

        return Resultado;
    }

    /// <summary>
    /// Procedimiento que ejecuta un procedure estandar y verifica los resultados
    /// </summary>
    /// <returns>true si la ejecución terminó correctamente, false si tuve algún error</returns>
    public bool ExecConResultadoStd()
    {
        // Success means the last table of the result has a first row whose Error column reads "0".
        // A result that ends, for example, with a table holding Error 0 and ErrorDesc "OK" returns
        // true and leaves "OK" in MensajeDeResultado.
        bool blnResultado = false;
        try
        {
            GeneraSet();
            blnResultado = Resultado != null && Resultado.Tables.Count > 0 &&
                                 Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0 &&
                                 Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["Error"].ToString() == "0";
            // Reads ErrorDesc from the same row. With no tables or no rows this line throws, and
            // the catch below appends the exception text.
            MensajeDeResultado = Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim();
        }
        catch (Exception ex)
        {
            MensajeDeResultado += ex.Message;
            // generaResultado replaces Resultado with its own error table and throws again when
            // lanzarExcepciones is set.
            generaResultado(1, MensajeDeResultado + ex.Message);
        }

        return blnResultado;
    }

    //funcion que genera un set de resultado en caso de que el procedimiento no lo haga
    public bool generaResultado(int Error, string ErrorDesc)
    {
        lastErrorCode = Error;
        System.Data.DataTable dtResultado = new System.Data.DataTable();

        dtResultado.Columns.Add("Error", typeof(int));
        dtResultado.Columns.Add("ErrorDesc", typeof(string));

        System.Data.DataRow drDatos = dtResultado.NewRow();
        drDatos["Error"] = Error;
        drDatos["ErrorDesc"] = ErrorDesc;
        MensajeDeResultado = ErrorDesc;

        // Each ". " in the message becomes a line break plus two tabs, so "Falla. Reintente" is
        // logged as two indented lines.
        clsMELVIFEN_Bitacora_Base.Escribe("Error : " + Error + "\r\n\tMensajeDeResultado :\r\n\t" + MensajeDeResultado.Replace(". ", ".\r\n\t\t") + "\r\n");

        // The event fires before the exception below, so handlers are notified even when the call
        // then throws.
        if (OnGeneraResultado != null)
        {
            OnGeneraResultado(this, Error, "Error : " + Error + "\r\n\tMensajeDeResultado :\r\n\t" + MensajeDeResultado.Replace(". ", ".\r\n\t\t") + "\r\n");
        }

        dtResultado.Rows.Add(drDatos);
        DataSet dsResultado = new DataSet();
        dsResultado.Tables.Add(dtResultado);
        Resultado = dsResultado;

        // Only positive codes throw, and only when lanzarExcepciones is set. A negative code
        // returns false without throwing.
        if (Error > 0 && lanzarExcepciones)
        {
            throw new Exception(ErrorDesc);
        }

        if (Error == 0)
            return true;
        else
            return false;
    }

    #endregion

    /// <summary>
    /// Asks the server for its current time on a fixed database. Only reading the value is inside
    /// the try, and any failure there returns the local DateTime.Now instead.
    /// </summary>
    public static DateTime ServerGetDate()
    {
        clsMELVIFEN_ClaseBase oClase = new clsMELVIFEN_ClaseBase();
        oClase.BaseDeDatos = "FH_ADS";
        oClase.Sentencia = "SELECT GETDATE() AS [GETDATE]";
        oClase.GeneraSet();

        try
        {
            return (DateTime)oClase.Resultado.Tables[oClase.Resultado.Tables.Count - 1].Rows[0]["GETDATE"];
        }
        catch
        {
            return DateTime.Now;
        }
    }
    /// <summary>
    /// Looks up the row for ID_PersonaEntidad and returns its trimmed Pem_BaseDatos. A non-positive
    /// ID is sent as "= NULL", and a missing row or column ends in the catch, which returns an
    /// empty string.
    /// </summary>
    public String obtenerBaseDeDatos()
    {
        clsMELVIFEN_ClaseBase oClase = new clsMELVIFEN_ClaseBase();
        oClase.BaseDeDatos = "FH_ADS";
        oClase.Sentencia = "SELECT * FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + (ID_PersonaEntidad <= 0 ? "NULL" : ID_PersonaEntidad.ToString());
        oClase.GeneraSet();

        try
        {
            return oClase.Resultado.Tables[oClase.Resultado.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
        }
        catch
        {
            return "";
        }

    }

    #region sentencias especiales
    /// <summary>
    /// Builds a single "Parametro = value" condition, or returns null when value is null, empty or
    /// only spaces. With conApostrofe the value is quoted and inner apostrophes are doubled:
    /// ("Nombre", " O'Neil ", true) gives "Nombre = 'O''Neil'".
    /// </summary>
    public static string ValidaParametro(string Parametro, string value, bool conApostrofe)
    {
        if(string.IsNullOrEmpty(value))
        {
            return null;
        }

        if (conApostrofe)
            return !string.IsNullOrEmpty(value.Trim()) ? Parametro + " = '" + value.Trim().Replace("'", "''") + "'" : null;
        else
            return !string.IsNullOrEmpty(value.Trim()) ? Parametro + " = " + value.Trim() : null;
    }
    /// <summary>
    /// Same as ValidaParametro, but each fragment ends with a comma so several can be concatenated
    /// into a list; RemoverUltimaComa then strips the trailing comma.
    /// </summary>
    public static string validarParametro(string Parametro, string value, bool conApostrofe)
    {


        if(string.IsNullOrEmpty(value))
        {
            return null;
        }

        if (conApostrofe)
            return !string.IsNullOrEmpty(value.Trim()) ? Parametro + " = '" + value.Trim().Replace("'", "''") + "'," : null;
        else
            return !string.IsNullOrEmpty(value.Trim()) ? Parametro + " = " + value.Trim() + "," : null;

    }
    /// <summary>
    /// TrimEnd removes every trailing comma, not just one. Null or empty input gives string.Empty.
    /// </summary>
    public static string RemoverUltimaComa(string query)
    {
        if(!string.IsNullOrEmpty(query))
            return query.TrimEnd(',');

        return string.Empty;
    }

    /// <summary>
    /// Uses the first row of the last table in Resultado. A null Resultado, no tables or no rows
    /// all return false.
    /// </summary>
    public bool asignaValores()
    {
        try
        {
            return asignaValores(Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]);
        }
        catch (Exception ex)
        {
            return false;
        }
    }

    /// <summary>
    /// For each column, looks up a public instance property with exactly the same name. A column
    /// with no matching property leaves pi null, so the switch throws and the column is skipped.
    /// </summary>
    public bool asignaValores(DataRow dr)
    {
        string name = "";
        System.Reflection.PropertyInfo pi;
        foreach (System.Data.DataColumn dc in dr.Table.Columns)
        {
            name = dc.ColumnName;

            pi = this.GetType().GetProperty(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

            try
            {
                // Double and Int32 values are parsed from the cell's text with the current
                // culture, and empty text (such as DBNull) leaves the property unchanged. Other
                // types receive the raw cell value, so a DBNull or mismatched type throws and that
                // column is skipped. The method returns true whatever was skipped.
                switch (pi.PropertyType.FullName)
                {
                    case "System.Double":
                        if (dr[name] != null && dr[name].ToString().Length > 0)
                        {
                            pi.SetValue(this, double.Parse(dr[name].ToString()), null);
                        }
                        break;
                    case "System.Int32":
                        if (dr[name] != null && dr[name].ToString().Length > 0)
                        {
                            pi.SetValue(this, int.Parse(dr[name].ToString()), null);
                        }
                        break;
                    default:
                        pi.SetValue(this, dr[name], null);
                        break;
                }
            }
            catch(Exception ex) 
            {
                continue;
            }
        }
        return true;
    }

    /// <summary>
    /// Copies the references, not the objects, so both instances then work on one connection and
    /// transaction, and either one can end it.
    /// </summary>
    public bool getTran(clsMELVIFEN_ClaseBase oBaseWithTran)
    {
        if (oBaseWithTran == null || !oBaseWithTran.transaccionIniciada || oBaseWithTran.oTran == null || oBaseWithTran.oConexion == null)
            return false;

        try
        {
            transaccionIniciada = oBaseWithTran.transaccionIniciada;
            oTran = oBaseWithTran.oTran;
            oConexion = oBaseWithTran.oConexion;
        }
        catch
        {
            return false;
        }
        return true;
    }
    #endregion

    #region Propiedades

    public string BaseDeDatos
    {
        get { return mstrBaseDeDatos; }
        set { mstrBaseDeDatos = value; }
    }

    public string Sentencia
    {
        get { return mstrSentencia; }
        set { mstrSentencia = value; }
    }

    public string MensajeDeResultado
    {
        get { return mstrMensajeDeResultado; }
        set { mstrMensajeDeResultado = value; }
    }

    public System.Data.DataSet Resultado
    {
        get { return mobjResultado; }
        set { mobjResultado = value; }
    }

    public bool lanzarExcepciones
    {
        get { return mblnlanzarExcepciones; }
        set { mblnlanzarExcepciones = value; }
    }

    public bool transaccionIniciada
    {
        get { return mblntransaccionIniciada; }
        set { mblntransaccionIniciada = value; }
    }

    public int ID_PersonaEntidad
    {
        get { return mintID_PersonaEntidad; }
        set { mintID_PersonaEntidad = value; }
    }

    public int ID_Persona
    {
        get { return mintID_Persona; }
        set { mintID_Persona = value; }
    }

    public int Tipo
    {
        get { return mintTipo; }
        set { mintTipo = value; }
    }

    public int ID_Estatus
    {
        get { return mintID_Estatus; }
        set { mintID_Estatus = value; }
    }
    #endregion

    /// <summary>
    /// Returns null on a first load. Otherwise it first tries __EVENTTARGET, which __doPostBack
    /// fills for controls such as LinkButton.
    /// </summary>
    public static Control ControlPostback(Page page)
    {
        if (!page.IsPostBack)
            return null;

        Control control = null;
        try
        {
            // Postback provocado por un WebControl, por ejemplo: LinkButtom
            string targetId = page.Request.Params["__EVENTTARGET"];
            if (!string.IsNullOrEmpty(targetId))
            {
                control = page.FindControl(targetId);
            }
            else
            {
                string controlIdPostback;
                Control controlPosible = null;
                // Buttons post their name as a form key, and ImageButtons post "name.x" and
                // "name.y" keys, so the suffix is cut before FindControl. The first key that
                // resolves to a Button or ImageButton wins.
                foreach (string ctl in page.Request.Form)
                {
                    // handle ImageButton postbacks
                    if (ctl.EndsWith(".x") || ctl.EndsWith(".y"))
                    {
                        controlIdPostback = ctl.Substring(0, ctl.Length - 2);
                        controlPosible = page.FindControl(controlIdPostback);
                    }
                    else
                    {
                        controlPosible = page.FindControl(ctl);
                    }

                    if (!(controlPosible is Button || controlPosible is ImageButton))
                    {
                        continue;
                    }
                    control = controlPosible;
                    break;
                }
            }
            return control == null ? null : control;
        }
        catch (Exception ex)
        {
            return null;
        }
    }
    /// <summary>
    /// Returns a new empty DataTable when Resultado is null or has no tables, so callers can check
    /// Rows.Count instead of catching.
    /// </summary>
    public DataTable LastTable()
    {
        try
        {
            return Resultado.Tables[Resultado.Tables.Count - 1];
        }
        catch
        {
            return new DataTable();
        }
    }
    /// <summary>
    /// Returns the last row of the last table. On failure it returns a detached row from a table
    /// with no columns, so reading any column from it throws.
    /// </summary>
    public DataRow LastRow()
    {
        try
        {
            return LastTable().Rows[LastTable().Rows.Count - 1];
        }
        catch
        {
            DataTable dt = new DataTable();
            return dt.NewRow();
        }
    }
    /// <summary>
    /// Sizes a MemoryStream to the file length, reads the file into its buffer and returns a copy
    /// as a byte array. A missing path makes File.Open throw.
    /// </summary>
    public static Byte[] ConvertiraBytes(string ruta_documento)
    {
        Byte[] archivo = null;
        using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
        {
            using (System.IO.FileStream fs = System.IO.File.Open(ruta_documento, System.IO.FileMode.Open))
            {

                ms.SetLength(fs.Length);
                fs.Read(ms.GetBuffer(), 0, (int)fs.Length);
                archivo = ms.ToArray();
                fs.Close();
            }
        }
        return archivo;
    }
    /// <summary>
    /// Splits the trimmed text and returns the trimmed piece at index: ("a| b |c", 1, '|') gives
    /// "b". An index beyond the pieces throws, and null or empty text returns null.
    /// </summary>
    public static String Obten_ValueArray(String cadena, int index, char separador)
    {

        string[] myArray = null;
        if (!string.IsNullOrEmpty(cadena))
        {
            myArray = cadena.Trim().Split(separador);
            return myArray[index].Trim();
        }

        return null;
    }
    /// <summary>
    /// The empty input mask "__/__/____" and the literal "''" count as no date. "Inicio" adds 00:00
    /// and "Termino" adds 23:59, turning a dd/MM/yyyy input into "yyyyMMdd HH:mm" text; any other
    /// Tipo returns an empty string.
    /// </summary>
    public string Valida_Fecha(String Fecha, string Tipo)
    {

        if (Fecha.Trim() == "__/__/____" || Fecha == "''") Fecha = String.Empty;
        if (!string.IsNullOrEmpty(Fecha))
        {
            if (Tipo == "Inicio") return EvaluaFecha(Fecha, "00:00").ToString("yyyyMMdd HH:mm").ToString();
            if (Tipo == "Termino") return EvaluaFecha(Fecha, "23:59").ToString("yyyyMMdd HH:mm");
        }
        return String.Empty;


    }
    /// <summary>
    /// Text that does not match dd/MM/yyyy HH:mm gives DateTime.MinValue, which Valida_Fecha
    /// formats as "00010101" plus the time.
    /// </summary>
    private DateTime EvaluaFecha(string _Fecha, string _Hora)
    {
        try { return DateTime.ParseExact(_Fecha.Trim() + " " + _Hora.Trim(), "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.CurrentCulture); }
        catch { return DateTime.MinValue; }
    }
    /// <summary>
    /// Strips "@" from the name, reads the public property of that name and sends its value to the
    /// typed overload that matches the property's type. The nullable Boolean case is matched by its
    /// full type name. A name with no matching property throws here, because nothing catches it.
    /// </summary>
    protected void ParamAdd(string paramName)
    {
        string name = paramName.Replace("@", "").Trim();
        System.Reflection.PropertyInfo pi = this.GetType().GetProperty(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
        switch (pi.PropertyType.FullName)
        {
            case "System.Double":
                this.ParamAdd(paramName, double.Parse(pi.GetValue(this, null).ToString()));
                break;
            case "System.Int32":
                this.ParamAdd(paramName, int.Parse(pi.GetValue(this, null).ToString()));
                break;
            case "System.Single":
                this.ParamAdd(paramName, float.Parse(pi.GetValue(this, null).ToString()));
                break;
            case "System.DateTime":
                this.ParamAdd(paramName, DateTime.Parse(pi.GetValue(this, null).ToString()));
                break;
            case "System.String":
                this.ParamAdd(paramName, (pi.GetValue(this, null) == null ? "" : pi.GetValue(this, null)).ToString());
                break;
            case "System.Boolean":
                this.ParamAdd(paramName, bool.Parse(pi.GetValue(this, null).ToString()));
                break;
            case "System.Nullable`1[[System.Boolean, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089]]":
                if (pi.GetValue(this, null) != null)
                {
                    this.ParamAdd(paramName, bool.Parse(pi.GetValue(this, null).ToString()));
                }
                else
                {
                    string valueNullable = null;
                    this.ParamAdd(paramName, valueNullable);
                }
                        
                break;
            default:
                this.ParamAdd(paramName, pi.GetValue(this, null).ToString());
                break;
        }
    }

    protected void ParamAdd(string paramName, float value)
    {
        this.ParamAdd(paramName, value, false);
    }

    protected void ParamAdd(string paramName, float value, bool requerido)
    {
        this.ParamAdd(paramName, value, requerido, false);
    }

    protected void ParamAdd(string paramName, float value, bool requerido, bool permiteMenorIgualCero)
    {
        if (value > 0 || (value <= 0 && permiteMenorIgualCero))
        {
            this.ParamAddValue(paramName, value.ToString());
        }
        else
        {
            this.ParamAddNullValue(paramName);
        }
    }

    protected void ParamAdd(string paramName, double value)
    {
        this.ParamAdd(paramName, value, false);
    }

    protected void ParamAdd(string paramName, double value, bool requerido)
    {
        this.ParamAdd(paramName, value, requerido, false);
    }

    protected void ParamAdd(string paramName, double value, bool requerido, bool permiteMenorIgualCero)
    {
        if (value > 0 || (value <= 0 && permiteMenorIgualCero))
        {
            this.ParamAddValue(paramName, value.ToString());
        }
        else
        {
            this.ParamAddNullValue(paramName);
        }
    }

    protected void ParamAdd(string paramName, int value)
    {
        this.ParamAdd(paramName, value, false);
    }

    protected void ParamAdd(string paramName, int value, bool requerido)
    {
        this.ParamAdd(paramName, value, requerido, false);
    }

    protected void ParamAdd(string paramName, int value, bool requerido, bool permiteMenorIgualCero)
    {
        if (value > 0 || (value <= 0 && permiteMenorIgualCero))
        {
            this.ParamAddValue(paramName, value.ToString());
        }
        else
        {
            this.ParamAddNullValue(paramName);
        }
    }

    protected void ParamAdd(string paramName, DateTime value)
    {
        this.ParamAdd(paramName, value, false);
    }

    protected void ParamAdd(string paramName, DateTime value, bool requerido)
    {
        // DateTime.MinValue stands for no date and becomes NULL; any other date is quoted in
        // yyyyMMdd HH:mm:ss form.
        if (value != DateTime.MinValue)
        {
            this.ParamAddValue(paramName, "'" + value.ToString("yyyyMMdd HH:mm:ss") + "'");
        }
        else
        {
            this.ParamAddNullValue(paramName);
        }
    }

    protected void ParamAdd(string paramName, string value)
    {
        this.ParamAdd(paramName, value, false);
    }

    protected void ParamAdd(string paramName, string value, bool requerido)
    {
        // Text is trimmed, apostrophes are doubled and the result is quoted. Null or blank text
        // becomes NULL.
        if (value != null && value.Trim().Length > 0)
        {
            this.ParamAddValue(paramName, "'" + value.Trim().Replace("'", "''") + "'");
        }
        else
        {
            this.ParamAddNullValue(paramName);
        }
    }

    protected void ParamAdd(string paramName, Nullable<bool> value)
    {
        this.ParamAdd(paramName, value, false);
    }

    protected void ParamAdd(string paramName, Nullable<bool> value, bool requerido)
    {
        // true is written as 1, false as 0, and a null value as NULL.
        if (value != null)
        {
            this.ParamAddValue(paramName, value.HasValue ? (value.Value ? "1" : "0") : null);
        }
        else
        {
            this.ParamAddNullValue(paramName);
        }
    }

    private void ParamAddNullValue(string paramName)
    {
        this.ParamAddValue(paramName, "NULL");
    }

    private void ParamAddValue(string paramName, string p)
    {
        if (this.Sentencia.Contains(" @") || this.Sentencia.Contains(",@") || this.Sentencia.Contains("\r\n@"))
        {
            this.Sentencia = this.Sentencia + "\r\n," + paramName + " = " + p;
        }
        else
        {
            this.Sentencia = this.Sentencia + "\r\n" + paramName + " = " + p;
        }
    }

    #endregion

}
