using System;
using System.Data;

/// <summary>
/// Wst20-
/// Solicitud de cumplimiento
/// </summary>
public class clsMELVIFEN_Wst_20 : clsMELVIFEN_ClaseBase
{
	#region 'Atributos'
		private int _idWst20;
        private System.Data.DataSet _dsEstUbi;
        private string _idIncidenciaManifiesto;
	#endregion 'Atributos'

	#region 'Constructores'
	/// <summary>
    /// Constructor por defecto
    /// </summary>
	public clsMELVIFEN_Wst_20() : base()
    {
    }
	#endregion 'Constructores'

    #region 'Métodos'
    /// <summary>
    /// Procesa un DataSet recibido de Wst_20 desde mobile.
    /// </summary>
    /// <param name="_dsEstUbi"></param>
	/// <returns></returns>
    public bool Procesa(DataSet _dsEstUbi)
    {
        bool resultado = false;
        // The property must be set before validation, because every check and dtEstatusUbicacion
        // read it.
        dsEstUbi = _dsEstUbi;

        // Validation must run first: guardaConsumoWST_20 reads Rows[0] and every expected column
        // without checking them.
        if (!validaDsEstatusUbicacion())
        {
            return resultado;
        }
        else if (!guardaConsumoWST_20())
        {
            return resultado;
        }

        resultado = true;
        return resultado;
    }

    /// <summary>
    /// Regresa la base de datos para hacer el ingreso del descargue.
    /// </summary>
    /// <returns></returns>
    private string strBaseDatos()
    {
        // Only the first row's ID_PersonaEntidad is used; a zero, negative or unparseable value is
        // sent as NULL.
        Sentencia = "EXEC sp_MELVIFEN_PersonaEntidadConsulta @ID_PersonaEntidad = " + getIntStr(dtEstatusUbicacion.Rows[0]["ID_PersonaEntidad"].ToString()) + ",@TipoBusqueda = 1";
        GeneraSet();

        // Only the first row of the last table in Resultado is examined, so earlier tables from
        // the same call are ignored.
        if (Resultado == null || Resultado.Tables.Count == 0 || Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count == 0 ||
            !Resultado.Tables[Resultado.Tables.Count - 1].Columns.Contains("Pem_BaseDatos") ||
			Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["Pem_BaseDatos"] == DBNull.Value ||
			Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim().Length == 0)
        {
            generaResultado(1, "No se encontró la base de datos para el ID_PersonaEntidad correspondiente.");
            return "";
        }

        return Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
    }

    /// <summary>
    /// Guarda mediante sp_MELVIFEN_Wst_20 el registro con el estatus y la ubicación recibidos.
    /// </summary>
    /// <returns></returns>
    private bool guardaConsumoWST_20()
    {
        // Only the first row is saved; any further rows in the table are ignored.
        DataRow dr = dtEstatusUbicacion.Rows[0];

        BaseDeDatos = "FH_ADS";
        // Set before the call, so the property holds the value even when the execution fails.
        ID_IncidenciaManifiesto = dr["ID_IncidenciaManifiesto"].ToString();

		// Text values are trimmed and quoted with apostrophes doubled, so O'Hara becomes
		// 'O''Hara'; blank text and IDs of zero or less become NULL.
		Sentencia = "EXEC sp_MELVIFEN_Wst_20 @Wst20_GUID = " + getStringStd(dr["GUID"].ToString()) +
            ",@ID_PersonaEntidad = " + getIntStr(dr["ID_PersonaEntidad"].ToString()) +
            ",@ID_Incidencia = " + getStringStd(dr["ID_IncidenciaManifiesto"].ToString()) +
            ",@ID_Ubicacion = " + getIntStr(dr["ID_Ubicacion"].ToString()) +
            ",@Wst20_Longitud = " + getFloatStr(dr["Longitud"].ToString()) +
            ",@Wst20_Latitud = " + getFloatStr(dr["Latitud"].ToString()) +
            ",@Wst20_FechaEjecucionProceso = " + getDateStr(dr["FechaEjecucionProceso"].ToString()) +
            ",@Wst20_Contacto = " + getStringStd(dr["Contacto"].ToString()) +
            ",@Wst20_Nota = " + getStringStd(dr["Nota"].ToString());

        return ExecConResultadoStd();
    }

    /// <summary>
    /// Recibe un valor de tipo string
    /// y lo regresa como Integer.
    /// Si el valor es no válido
    /// entonces regresa -1.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private int getInt(string value)
    {
        int i = 0;
        if (Int32.TryParse(value, out i))
        {
            // Zero and negatives also give -1, so "0", "-3" and "abc" all return the same value.
            return (i > 0) ? i : -1;
        }

        return -1;
    }

    /// <summary>
    /// Recibe un valor de tipo string
    /// y lo regresa como cadena para
    /// insertarlo en la base de datos.
    /// Si el valor es no válido
    /// entonces regresa el string NULL.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private string getIntStr(string value)
    {
        int i = 0;
        if (Int32.TryParse(value, out i))
        {
            // "12" gives "12"; "0", "-5" and "abc" all give NULL.
            return (i > 0) ? i.ToString() : "NULL";
        }

        return "NULL";
    }

    /// <summary>
    /// Recibe un valor de tipo string
    /// y lo regresa como cadena de flotante para
    /// insertarlo en la base de datos.
    /// Si el valor es no válido
    /// entonces regresa el string NULL.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private string getFloatStr(string value)
    {
        float d = 0;
        if (float.TryParse(value, out d))
        {
            // Unlike the integer helpers, zero and negative values pass through, so a longitude of
            // -99.5 is kept.
            return d.ToString();
        }

        return "NULL";
    }

    /// <summary>
    /// Recibe un valor de tipo string
    /// y lo regresa como cadena de fecha para
    /// insertarlo en la base de datos.
    /// Si el valor es no válido
    /// entonces regresa el string NULL.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private string getDateStr(string value)
    {
        DateTime d = DateTime.MaxValue;
        if (DateTime.TryParse(value, out d))
        {
            // A parsed DateTime.MinValue is sent as NULL. Any other value is quoted as yyyyMMdd
            // HH:mm:ss.
            return (d != DateTime.MinValue) ? "'" + d.ToString("yyyyMMdd HH:mm:ss") + "'" : "NULL";
        }

        return "NULL";
    }

    /// <summary>
    /// Recibe un valor de tipo string
    /// y lo regresa como DateTime.
    /// Si el valor es no válido
    /// entonces regresa el valor mínimo de tipo DateTime.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private DateTime getDate(string value)
    {
        DateTime d = DateTime.MaxValue;
        if (DateTime.TryParse(value, out d))
        {
            // Both branches return the parsed value. On a failed parse TryParse leaves d at
            // DateTime.MinValue, which is the value returned.
            return (d != DateTime.MinValue) ? d : d;
        }

        return d;
    }

    /// <summary>
    /// Recibe un valor de tipo string
    /// y lo regresa como una cadena estándar para
    /// insertarlo en la base de datos.
    /// Si el valor es no válido
    /// entonces regresa el string NULL.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private string getStringStd(string value)
    {
        // Null, empty and whitespace-only input all become NULL. Other input is trimmed before
        // quoting.
        if (value == null || value.Trim().Length == 0)
        {
            return "NULL";
        }

        return "'" + value.Trim().Replace("'", "''") + "'";
    }

    /// <summary>
    /// Valida que el DataSet recibido cumpla con la estructura esperada
	/// para hacer el guardado de Estatus y Ubicación
    /// </summary>
    /// <returns></returns>
    private bool validaDsEstatusUbicacion()
    {
        bool resultado = false;

        // The table-count checks must come before the row check, because dtEstatusUbicacion reads
        // Tables[0].
        if (dsEstUbi == null)
        {
            generaResultado(1, "El DataSet enviado es nulo.");
            return resultado;
        }
        else if (dsEstUbi.Tables.Count == 0)
        {
            generaResultado(1, "El DataSet enviado no tiene objetos de tipo DataTable.");
            return resultado;
        }
        else if (dsEstUbi.Tables.Count != 1)
        {
            // A DataSet holding more than one table is rejected rather than having its extra
            // tables ignored.
            generaResultado(1, "El DataSet enviado debe tener solo un objeto de tipo DataTable.");
            return resultado;
        }
        else if (dtEstatusUbicacion.Rows.Count == 0)
        {
            generaResultado(1, "El DataTable no tiene ningún registro.");
            return resultado;
        }
        else if (!validaColumnasEstatusUbicacion())
        {
            return false;
        }

        resultado = true;
        return resultado;
    }

    /// <summary>
    /// Valida que el DataSet recibido tenga todas las columnas
    /// necesarias para que hacer la inserción.
    /// </summary>
    /// <returns></returns>
    private bool validaColumnasEstatusUbicacion()
    {
        return validaColumnas(dtEstatusUbicacion, camposEstatusUbicacion, "El DataTable de cabecera no contiene la columna [nombreColumna].");
    }
	
    /// <summary>
    /// Valida que los DataTables del DataSet recibido tengan las columnas necesarias
    /// </summary>
    /// <returns></returns>
    private bool validaColumnas(DataTable dt, string[] campos, string mensaje)
    {
        bool resultado = false;

        // Stops at the first missing column, so the message names only that one, e.g. [Nota].
        foreach (string s in campos)
        {
            if (!dt.Columns.Contains(s))
            {
                generaResultado(1, mensaje.Replace("[nombreColumna]", "[" + s.Trim() + "]"));
                return resultado;
            }
        }

        resultado = true;
        return resultado;
    }
	#endregion 'Métodos'

    #region 'Propiedades'
    /// <summary>
    /// ID Wst_20.
    /// </summary>
    private int ID_WST_20
    {
        get { return _idWst20; }
        set { _idWst20 = value; }
    }

    /// <summary>
    /// DataSet con los datos del usuario a guardar
    /// </summary>
    private DataSet dsEstUbi
    {
        set 
        {
            _dsEstUbi = value;
        }
        get
        {
            return _dsEstUbi;
        }
    }

    /// <summary>
    /// Table principal para ser procesado
    /// </summary>
    DataTable dtEstatusUbicacion
    {
        get
        {
            // Throws if dsEstUbi is null or has no tables; callers depend on validation having
            // passed first.
            return dsEstUbi.Tables[0];
        }
    }

    string[] camposEstatusUbicacion
    {
        get
        {
            // These names must match the columns read in guardaConsumoWST_20. Columns.Contains
            // ignores case when it checks them.
            string s = "GUID|ID_PersonaEntidad|ID_IncidenciaManifiesto|ID_Ubicacion|Longitud|Latitud|FechaEjecucionProceso|Contacto|Nota";
            return s.Split("|".ToCharArray());
        }
    }

    /// <summary>
    /// Recibe el ID_IncidenciaManifiesto
    /// </summary>
    public string ID_IncidenciaManifiesto
    {
        set
        {
            _idIncidenciaManifiesto = value;
        }
        get
        {
            return _idIncidenciaManifiesto;
        }
    }

    /// <summary>
    /// Obtiene el ID_PersonaEntidad del DataSet recibido.
    /// </summary>
    public int ID_PersonaEntidad
    {
        get 
        {
            try
            {
                // Any failure, including a missing row or an empty value, returns -1. Zero and
                // negative values are still returned as parsed.
                return Int32.Parse(dtEstatusUbicacion.Rows[0]["ID_PersonaEntidad"].ToString());
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }
    #endregion 'Propiedades'
}
