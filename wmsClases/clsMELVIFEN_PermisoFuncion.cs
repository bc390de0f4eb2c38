using System;
using System.Data;
using System.Web;

/// <summary>
/// Checks whether a person may use a function, by id or by name. The answer is the stored
/// procedure's return value, and it counts as allowed only when it equals 1.
/// </summary>
public class clsMELVIFEN_PermisoFuncion
{
    /* Propiedades */
    private int _ID_Persona;
    private int _ID_Roll;
    private int _Opcion;
    private int _ID_Funcion;
    private string _Fun_Nombre;

    /* Objetos */
    private DataAccess oData = new DataAccess();

    #region Constructores

    /// <summary>
    /// Constructor por omisión
    /// </summary>
    public clsMELVIFEN_PermisoFuncion()
    { 
    
    }

    /// <summary>
    /// Constructor con ID de persona
    /// </summary>
    /// <param name="_ID_Persona">ID de la persona a validar</param>
    public clsMELVIFEN_PermisoFuncion(int _ID_Persona)
    {
        ID_Persona = _ID_Persona;

        // Both constructors that take arguments set Opcion to 1. The parameterless one leaves it
        // at 0, which is then sent as @Opcion = 0.
        Opcion = 1;
    }

    /// <summary>
    /// Constructor con ID de persona, nombre de función
    /// </summary>
    /// <param name="_ID_Persona">ID de la persona a validar</param>
    /// <param name="_Fun_Nombre">Nombre de la función o secuencia de funciones con separador ',' o '||'</param>
    public clsMELVIFEN_PermisoFuncion(int _ID_Persona, string _Fun_Nombre)
    {
        ID_Persona = _ID_Persona;
        Fun_Nombre = _Fun_Nombre;

        Opcion = 1;
    }

    #endregion

    #region Métodos Consulta Permiso por Nombre de Función

    /// <summary>
    /// Stores the name first, so later calls without an argument reuse it.
    /// </summary>
    public bool ConsultaPermisoPorNombre(string _Fun_Nombre)
    {
        Fun_Nombre = _Fun_Nombre;

        return ConsultaPermisoPorNombre();
    }

    public bool ConsultaPermisoPorNombre()
    {
        /* Declarar Objetos */
        DataSet oData_Set = new DataSet();

        /* Asignar la Base de datos */
        oData.DataBase = HttpContext.Current.Session["sBase"].ToString().Trim();

        /* Generar Sentencia */
        oData.Sentencia = "DECLARE @Resultado INT = 0; " + "\n\r" +
                          "EXEC @Resultado = sp_MELVIFEN_PermisoFuncionXNombre " + generaParametrosNombre() + "; " + "\n\r" + 
                          "SELECT @Resultado";

        /* Ejecutar Consulta */
        oData.GetData(ref oData_Set);

        /* Validar */
        return oData_Set != null &&
               oData_Set.Tables.Count > 0 &&
               oData_Set.Tables[oData_Set.Tables.Count - 1].Rows.Count > 0 &&
               oData_Set.Tables[oData_Set.Tables.Count - 1].Rows[0][0].ToString().Trim() == "1";
    }

    #endregion

    #region Métodos Consulta Permiso por ID de Función

    /// <summary>
    /// Consulta Permiso por ID de Función.
    /// La función debe tener un registro de cada uno.
    /// </summary>
    /// <param name="_ID_Funcion">ID de la función a consultar</param>
    /// <returns>Regresa true si la persona si tiene permiso para la función consultada</returns>
    public bool ConsultaPermiso(int _ID_Funcion)
    {
        ID_Funcion = _ID_Funcion;

        return ConsultaPermiso();
    }

    /// <summary>
    /// Consulta Permiso por ID de Función.
    /// La función debe tener un registro de cada uno.
    /// </summary>
    /// <returns>Regresa true si la persona si tiene permiso para la función consultada</returns>
    public bool ConsultaPermiso()
    {
        /* Declarar Objetos */
        DataSet oData_Set = new DataSet();

        /* Asignar la Base de datos */
        oData.DataBase = HttpContext.Current.Session["sBase"].ToString().Trim();

        /* Generar Sentencia */
        oData.Sentencia = "DECLARE @Resultado INT = 0; " + "\n\r" +
                          "EXEC @Resultado = sp_MELVIFEN_PermisoFuncion " + generaParametrosID() + "; " + "\n\r" +
                          "SELECT @Resultado";

        /* Ejecutar Consulta */
        oData.GetData(ref oData_Set);

        /* Validar */
        return oData_Set != null &&
               oData_Set.Tables.Count > 0 &&
               oData_Set.Tables[oData_Set.Tables.Count - 1].Rows.Count > 0 &&
               oData_Set.Tables[oData_Set.Tables.Count - 1].Rows[0][0].ToString().Trim() == "1";
    }

    #endregion

    #region Métodos Generar Parámetros SP

    private string generaParametrosNombre()
    {
        /* Declarar Variables */
        string _sParametros = "";

        /* Generar parámetros necesarios */
        _sParametros = _sParametros + "@Opcion = " + Opcion + ", ";

        // A null name leaves @Fun_Nombre out. A list separated by ',' or '||' goes through as one
        // quoted literal, with its quotes doubled.
        _sParametros = _sParametros + (Fun_Nombre != null ? "@Fun_Nombre = '" + Fun_Nombre.Trim().Replace("'", "''") + "', " : "");

        _sParametros = _sParametros + "@ID_Persona = " + ID_Persona + ", ";

        // ID_Roll defaults to 0 and is always sent.
        _sParametros = _sParametros + "@ID_Roll = " + ID_Roll + ", ";

        /* Validar parámetros */
        if(_sParametros.Length > 2)
            _sParametros = _sParametros.Substring(0, _sParametros.Length - 2);

        /* Regresar valor */
        return _sParametros;
    }

    private string generaParametrosID()
    {
        /* Declarar Variables */
        string _sParametros = "";

        /* Generar parámetros necesarios */
        _sParametros = _sParametros + "@Opcion = " + Opcion + ", ";

        _sParametros = _sParametros + "@ID_Funcion = " + ID_Funcion + ", ";

        _sParametros = _sParametros + "@ID_Persona = " + ID_Persona + ", ";

        _sParametros = _sParametros + "@ID_Roll = " + ID_Roll + ", ";

        /* Validar parámetros */
        if (_sParametros.Length > 2)
            _sParametros = _sParametros.Substring(0, _sParametros.Length - 2);

        /* Regresar valor */
        return _sParametros;
    }

    #endregion

    #region Propiedades

    /// <summary>
    /// ID de la persona a validar su acceso, funcion
    /// </summary>
    public int ID_Persona
    {
        get{ return _ID_Persona; }
        set { _ID_Persona = value; }
    }

    /// <summary>
    /// ID del rol que desea consultar
    /// </summary>
    public int ID_Roll
    {
        get { return _ID_Roll; }
        set { _ID_Roll = value; }
    }

    /// <summary>
    /// Opción a utilizar
    /// </summary>
    public int Opcion
    { 
        get { return _Opcion; }
        set { _Opcion = value; }
    }

    /// <summary>
    /// ID de la función que se desea validar
    /// </summary>
    public int ID_Funcion
    {
        get { return _ID_Funcion; }
        set { _ID_Funcion = value; }
    }

    /// <summary>
    /// Nombre de la función que se desea validar
    /// </summary>
    public string Fun_Nombre
    { 
        get { return _Fun_Nombre; }
        set { _Fun_Nombre = value; }
    }

    #endregion

    
}
