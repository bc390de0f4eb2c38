/*
 * Shared base for web-service transactions that holds the response object and a set of validators
 * which, on failure, record the error in that response and return a failure value. Every error
 * goes through generaMensajeDeError, which stamps the response time and a failed status, so
 * callers only pass the bool on. It also turns an entity key into a database name and checks a
 * session UUID against the database, loading the user's person id. The field validators take their
 * input as strings and separate required from optional values, where an empty optional value
 * passes.
 */
using System;
using System.Linq;
using System.Data;


public class clsMELVIFEN_Wst_ClaseBase : clsMELVIFEN_ClaseBase
{
    private clsMELVIFEN_Wst_03 _Wst_03_Respuesta;
    public clsMELVIFEN_Wst_ClaseBase()
    {
        Wst_03_Respuesta = new clsMELVIFEN_Wst_03();
    }

    public clsMELVIFEN_Wst_03 Wst_03_Respuesta
    {
        get
        {
            return _Wst_03_Respuesta;
        }
        set
        {
            _Wst_03_Respuesta = value;
        }
    }

    /// <summary>
    /// p is a pipe-separated list of required column names, e.g. "Usuario|Contraseña" checks two
    /// columns; the first one missing produces the error and stops the loop.
    /// </summary>
    public bool validaColumnas(System.Data.DataTable dataTable, string p, string nombreDataTable)
    {
        string[] columnas = p.Split('|');
        foreach (string NombreDeColumna in columnas )
        {
            if (!dataTable.Columns.Contains(NombreDeColumna))
            {
                generaMensajeDeError("El objeto DataTable '" + nombreDataTable + "' no contiene una columna con el nombre \"" + NombreDeColumna + "\".");
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Each call invokes InsertaEnListado on the response, so a caller that reports more than one
    /// failure calls it more than once.
    /// </summary>
    public void generaMensajeDeError(string Mensaje)
    {
        Wst_03_Respuesta.Mensaje = Mensaje;
        Wst_03_Respuesta.FechaRespuesta = clsMELVIFEN_ClaseBase.ServerGetDate();
        Wst_03_Respuesta.ID_Estatus = (int)enumMELVIFEN_Wst31_Estatus.Fallido;
        Wst_03_Respuesta.InsertaEnListado();
    }
    /// <summary>
    /// This check and DataSetSinTablas return true when the problem is present, so callers branch
    /// on true; DataSetSinTablas assumes ds is not null.
    /// </summary>
    public bool DataSetEsNulo(DataSet ds)
    {
        if (ds == null)
        {
            generaMensajeDeError("El objeto DataSet enviado es nulo.");
            return true;
        }
        else
        {
            return false;
        }
    }
    public bool DataSetSinTablas(DataSet ds)
    {
        if (ds.Tables.Count == 0)
        {
            generaMensajeDeError("El objeto DataSet enviado no contiene ningún objeto DataTable.");
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Builds a SQL literal: a positive integer comes back as its digits, while null, blank,
    /// unparsable, zero or negative input becomes the text NULL, e.g. "12" gives "12" and "-3"
    /// gives "NULL".
    /// </summary>
    protected string validaStrInt(string s)
    {
        int i;

        if (s != null && s.Trim().Length > 0 && int.TryParse(s, out i) && i > 0)
            return i.ToString();
        else
            return "NULL";
    }
    /// <summary>
    /// Same rule as validaStrInt for floats; the value is written back with float.ToString, which
    /// follows the current culture.
    /// </summary>
    protected string validaStrFloat(string s)
    {
        float i;

        if (s != null && s.Trim().Length > 0 && float.TryParse(s, out i) && i > 0.0)
            return i.ToString();
        else
            return "NULL";
    }

    public bool DataTableSinRows(DataTable dt, string nombreDataTable)
    {
        if (dt.Rows.Count == 0)
        {
            generaMensajeDeError("El objeto DataTable '" + nombreDataTable + "' no contiene ningún objeto DataRow.");
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Any count other than numeroDeTablas fails, with a singular message when one table is
    /// expected and a plural one otherwise.
    /// </summary>
    public bool DataSetTablesCount(DataSet ds, int numeroDeTablas)
    {
        if (ds.Tables.Count != numeroDeTablas)
        {
            if (numeroDeTablas == 1)
            {
                generaMensajeDeError("El objeto DataSet enviado solo puede contener un objeto DataTable.");
            }
            else if (numeroDeTablas != 1)
            {
                generaMensajeDeError("El objeto DataSet enviado solo puede contener " + numeroDeTablas.ToString() + " objetos DataTable.");
            }
            return false;
        }
        else
        {
            return true;
        }
    }
    /// <summary>
    /// A missing ClaveEntidadConsumeWS column throws and is reported as a bad entity key, returning
    /// an empty string.
    /// </summary>
    public string obtenerBaseDeDatos(DataRow dr)
    {
        try
		{
            return obtenerBaseDeDatos(dr["ClaveEntidadConsumeWS"].ToString());
		}
		catch{
            generaMensajeDeError("Clave de entidad que consume el Web Service incorrecta.");
            return "";
        }
    }
    
    /// <summary>
    /// The key must parse as an int; it is stored in ID_PersonaEntidad before the parameterless
    /// overload resolves the name, and both an empty name and a parse failure report the error,
    /// giving "".
    /// </summary>
    public string obtenerBaseDeDatos(string p)
    {
        string Base = "";
        try
        {
            ID_PersonaEntidad = int.Parse(p);
            Base = obtenerBaseDeDatos();
            if (Base == "")
            {
                generaMensajeDeError("Clave de entidad que consume el Web Service incorrecta.");
            }
            return Base;
        }
        catch (Exception ex)
        {
            generaMensajeDeError("Clave de entidad que consume el Web Service incorrecta.");
            return "";
        }
    }
    /// <summary>
    /// Mirrors DataSetTablesCount for rows: any count other than numeroDeRegistros fails, with
    /// singular or plural wording.
    /// </summary>
    public bool DataTableRowsCount(DataTable dt, int numeroDeRegistros, string nombreDataTable)
    {
        if (dt.Rows.Count != numeroDeRegistros)
        {
            if (numeroDeRegistros == 1)
            {
                generaMensajeDeError("El objeto DataTable '" + nombreDataTable + "' enviado solo puede contener un objeto DataRow.");
            }
            else if (numeroDeRegistros != 1)
            {
                generaMensajeDeError("El objeto DataTable '" + nombreDataTable + "' enviado solo puede contener " + numeroDeRegistros.ToString() + " objetos DataRow.");
            }
            return false;
        }
        else
        {
            return true;
        }
    }
    
    private string _UUID;

    public string UUID
    {
        get { return _UUID; }
        set { _UUID = value; }
    }

    private int _ClaveEntidadConsumeWS;

    public int ClaveEntidadConsumeWS
    {
        get { return _ClaveEntidadConsumeWS; }
        set { _ClaveEntidadConsumeWS = value; }
    }
    public bool validaSesion()
    {
        clsMELVIFEN_ClaseBase BD = new clsMELVIFEN_ClaseBase();
        BD.BaseDeDatos = "FH_ADS";
        // A separate base-class instance pointed at FH_ADS runs the query, leaving this object's
        // own statement and result untouched; a null or blank UUID is sent as SQL NULL, otherwise
        // it is trimmed and its single quotes doubled.
        BD.Sentencia = "EXEC sp_MELVIFEN_WST_ValidaSesion @Wst_Ses_UUID = " + (UUID == null || UUID.Trim().Length == 0 ? "NULL" : "'" + UUID.Trim().Replace("'", "''") +"'");
        if (BD.ExecConResultadoStd())
        {
            try
            {
                // Success of the procedure alone decides the result; if the last table has no row
                // or no readable ID_PersonaUsuario, the exception is swallowed and the id keeps
                // its previous value.
                ID_PersonaUsuario = int.Parse(BD.Resultado.Tables[BD.Resultado.Tables.Count-1].Rows[0]["ID_PersonaUsuario"].ToString());
            }
            catch(Exception ex)
            {
            }
            return true;
        }
        else
        {
            generaMensajeDeError(BD.MensajeDeResultado);
            return false;
        }
    }
    /// <summary>
    /// Required values fail when blank or unparsable; optional ones pass when blank but fail when
    /// non-blank and unparsable, e.g. "abc" fails either way while " " fails only when required.
    /// valor must not be null, since Trim is called on it directly.
    /// </summary>
    public bool validaCampoEntero(string valor, string nombreCampo, bool esRequerido)
    {
        int dato;
        if ((valor.Trim() == "" || int.TryParse(valor, out dato) == false) && esRequerido == true)
        {
            generaMensajeDeError("El valor (" + valor + ") del campo " + nombreCampo + " no es correcto y es requerido.");
            return false;
        }
        else if (valor.Trim() != "" && int.TryParse(valor, out dato) == false && esRequerido == false)
        {
            generaMensajeDeError("El valor (" + valor + ") del campo " + nombreCampo + " no es correcto.");
            return false;
        }

        return true;
    }
    /// <summary>
    /// Same required and optional rules as validaCampoEntero, parsed as float.
    /// </summary>
    public bool validaCampoFloat(string valor, string nombreCampo, bool esRequerido)
    {
        float dato;
        if ((valor.Trim() == "" || float.TryParse(valor, out dato) == false) && esRequerido == true)
        {
            generaMensajeDeError("El valor (" + valor + ") del campo " + nombreCampo + " no es correcto y es requerido.");
            return false;
        }
        else if (valor.Trim() != "" && float.TryParse(valor, out dato) == false && esRequerido == false)
        {
            generaMensajeDeError("El valor (" + valor + ") del campo " + nombreCampo + " no es correcto.");
            return false;
        }

        return true;
    }
    /// <summary>
    /// Length is measured after trimming, e.g. a maximum of 5 with "  abcdef " counts 6 and fails;
    /// a null value passes when not required.
    /// </summary>
    public bool validaCampoString(string valor, string nombreCampo, bool esRequerido, int longitudMáxima)
    {
        if ((valor == null || valor.Trim() == "") && esRequerido)
        {
            generaMensajeDeError("El valor del campo " + nombreCampo + " es requerido.");
            return false;
        }

        else if (valor != null && valor.Trim().Length > longitudMáxima)
        {
            generaMensajeDeError("La longitud máxima del valor para el campo " + nombreCampo + " es " + longitudMáxima + ", la longitud del valor recibido es " + valor.Trim().Length.ToString() + ".");
            return false;
        }

        return true;
    }

    /// <summary>
    /// bool.TryParse accepts only the words true or false, in any letter case, so values such as
    /// "1" or "yes" fail.
    /// </summary>
    public bool validaCampoBool(string valor, string nombreCampo, bool esRequerido)
    {
        if ((valor == null || valor.Trim() == "") && esRequerido)
        {
            generaMensajeDeError("El valor del campo " + nombreCampo + " es requerido.");
            return false;
        }
        else
        {
            bool dato;
            if (valor != null && valor.Trim() != "" && !bool.TryParse(valor, out dato))
            {
                generaMensajeDeError("El valor (" + valor + ") del campo " + nombreCampo + " no es correcto.");
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// DateTime.TryParse reads the value with the current culture's date formats.
    /// </summary>
    public bool validaCampoDateTime(string valor, string nombreCampo, bool esRequerido)
    {
        if ((valor == null || valor.Trim() == "") && esRequerido)
        {
            generaMensajeDeError("El valor del campo " + nombreCampo + " es requerido.");
            return false;
        }
        else
        {
            DateTime dato;
            if (valor != null && valor.Trim() != "" && !DateTime.TryParse(valor, out dato))
            {
                generaMensajeDeError("El valor (" + valor + ") del campo " + nombreCampo + " no es correcto.");
                return false;
            }
        }
        return true;
    }

    private int _ID_PersonaUsuario;

    public int ID_PersonaUsuario
    {
        get { return _ID_PersonaUsuario; }
        set { _ID_PersonaUsuario = value; }
    }
}
