/*
 * Builds SQL text for state and city catalogue stored procedures from the object's properties and
 * returns the result as a DataSet. Callers set the properties first and then call a loader. When
 * ID_PersonaEntidad is 0, the query runs through the shared DataAccess against the database named
 * by BasedeDatos. Otherwise, that entity's server and database are looked up first, and the query
 * runs on a new connection built from them. Loaders using the DataAccess path pass the one
 * dsEstado field to GetData and return that field.
 */
using System;
using System.Linq;

using System.Data;
using System.Web.UI;


public class clsMELVIFEN_Cat_Estado : clsMELVIFEN_ClaseBase
{
    #region variable local
    private int lI_ID_Estado;

    private string lSt_ID_Pais;
    private string lSt_Ciu_Descripcion = "";
    private string lSt_Ciu_Ciudad = "";
    private int lI_TipoBusqueda;
    private int lI_ID_PersonaUsuario;
    private int lI_ID_PersonaEntidad;

    /// <summary>
    /// Shared by every loader and by setConnectionData; each call overwrites its DataBase and
    /// Sentencia before querying.
    /// </summary>
    private DataAccess loData = new DataAccess();

    /// <summary>
    /// Filled and returned by CargaEstado, CargaComboEstados and the ID_PersonaEntidad == 0
    /// branches, so those calls hand back the same instance.
    /// </summary>
    private DataSet dsEstado = new DataSet();
    #endregion

    #region constructor
    public clsMELVIFEN_Cat_Estado()
    { }
    #endregion

    #region metodos
    public DataSet ConsultaOnTransit()
    {
        Sentencia = "EXEC sp_MELVIFEN_Estado_ConsultaOnTransit ";
        // Runs through the base class's Sentencia, ParamAdd and GeneraSet members instead of
        // loData, with the city passed as a named parameter rather than spliced into the text.
        ParamAdd("@Ciu_Ciudad");

        return GeneraSet();
    }
    public DataSet CargaEstado()
    {
        loData.DataBase = BasedeDatos;
        // Arguments go in this order: ID_Estado, then three quoted strings, then TipoBusqueda and
        // ID_PersonaUsuario. For example, 3, "MX", "O'Neil", "", 1, 7 yields
        // sp_MELVIFEN_ConsultaCatEstado 3,'MX','O''Neil','',1,7. ID_Pais has no initial value, so
        // it must be set before calling or ToString throws.
        loData.Sentencia = "sp_MELVIFEN_ConsultaCatEstado "
            + ID_Estado.ToString().Trim()
             + ",'" + ID_Pais.ToString().Trim().Replace("'", "''")
            + "','" + Ciu_Descripcion.ToString().Trim().Replace("'", "''")
            + "','" + Ciu_Ciudad.ToString().Trim().Replace("'", "''")
            + "'," + TipoBusqueda.ToString().Trim()
            + "," + ID_PersonaUsuario.ToString().Trim();
        loData.GetData(ref dsEstado);
        return dsEstado;
    }
    public DataSet CargaComboEstados()
    {
        // Filters by country only; doubling single quotes keeps the value inside its quoted
        // literal.
        string lscomando = "Exec sp_MELVIFEN_CargaComboEstados '" + ID_Pais.ToString().Trim().Replace("'", "''") + "'";

        loData.DataBase = BasedeDatos;
        loData.Sentencia = lscomando;
        loData.GetData(ref dsEstado);
        return dsEstado;
    }

    /// <summary>
    /// Ignores setConnectionData's result. If no entity row was found, Pem_Servidor is "", neither
    /// substring matches, and an empty DataSet is returned.
    /// </summary>
    private DataSet CargaEstadoCiudadExt()
    {
        setConnectionData();
        // The server name alone picks the database: the first match keeps the database read from
        // the entity row, while the second replaces it with a fixed name and rebuilds the
        // connection string.
        if (Pem_Servidor.Contains(".4.4"))
        {
            return generaResultado("sp_MELVIFEN_ConsultaCatEstado "
            + ID_Estado.ToString().Trim()
             + ",'" + ID_Pais.ToString().Trim().Replace("'", "''")
            + "','" + Ciu_Descripcion.ToString().Trim().Replace("'", "''")
            + "','" + Ciu_Ciudad.ToString().Trim().Replace("'", "''")
            + "'," + TipoBusqueda.ToString().Trim()
            + "," + ID_PersonaUsuario.ToString().Trim());
        }
        else if (Pem_Servidor.Contains(".4.5"))
        {
            Pem_BaseDatos = "MELVIFEN";
            StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);
            return generaResultado("sp_MELVIFEN_ConsultaCatEstado " + ID_Estado.ToString().Trim()
             + ",'" + ID_Pais.ToString().Trim().Replace("'", "''")
            + "','" + Ciu_Descripcion.ToString().Trim().Replace("'", "''")
            + "','" + Ciu_Ciudad.ToString().Trim().Replace("'", "''")
            + "'," + TipoBusqueda.ToString().Trim()
            + "," + ID_PersonaUsuario.ToString().Trim());
        }
        else
            return new DataSet();
    }

    public DataSet CargaEstadoCiudad()
    {
        // Zero means no entity, so the query uses the caller-supplied BasedeDatos; any other value
        // routes it to the entity's own server.
        if (ID_PersonaEntidad == 0)
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "sp_MELVIFEN_ConsultaCatEstado "
                 + ID_Estado.ToString().Trim()
                  + ",'" + ID_Pais.ToString().Trim().Replace("'", "''")
                 + "','" + Ciu_Descripcion.ToString().Trim().Replace("'", "''")
                 + "','" + Ciu_Ciudad.ToString().Trim().Replace("'", "''")
                 + "'," + TipoBusqueda.ToString().Trim()
                 + "," + ID_PersonaUsuario.ToString().Trim();
            loData.GetData(ref dsEstado);
            return dsEstado;
        }
        else
        {
            return CargaEstadoCiudadExt();
        }
    }
    /// <summary>
    /// Same branching and argument order as CargaEstadoCiudad, but calls a different procedure.
    /// </summary>
    public DataSet EstadoContenidoEnTabulador()
    {
        if (ID_PersonaEntidad == 0)
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "EXEC sp_MELVIFEN_EstadoContenidoEnTabulador "
                 + ID_Estado.ToString().Trim()
                  + ",'" + ID_Pais.ToString().Trim().Replace("'", "''")
                 + "','" + Ciu_Descripcion.ToString().Trim().Replace("'", "''")
                 + "','" + Ciu_Ciudad.ToString().Trim().Replace("'", "''")
                 + "'," + TipoBusqueda.ToString().Trim()
                 + "," + ID_PersonaUsuario.ToString().Trim();
            loData.GetData(ref dsEstado);
            return dsEstado;
        }
        else
        {
            return EstadoContenidoEnTabuladorExt();
        }
    }

    /// <summary>
    /// Mirrors CargaEstadoCiudadExt step for step, differing only in the procedure name.
    /// </summary>
    private DataSet EstadoContenidoEnTabuladorExt()
    {
        setConnectionData();
        if (Pem_Servidor.Contains(".4.4"))
        {
            return generaResultado("EXEC sp_MELVIFEN_EstadoContenidoEnTabulador "
            + ID_Estado.ToString().Trim()
             + ",'" + ID_Pais.ToString().Trim().Replace("'", "''")
            + "','" + Ciu_Descripcion.ToString().Trim().Replace("'", "''")
            + "','" + Ciu_Ciudad.ToString().Trim().Replace("'", "''")
            + "'," + TipoBusqueda.ToString().Trim()
            + "," + ID_PersonaUsuario.ToString().Trim());
        }
        else if (Pem_Servidor.Contains(".4.5"))
        {
            Pem_BaseDatos = "MELVIFEN";
            StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);
            return generaResultado("EXEC sp_MELVIFEN_EstadoContenidoEnTabulador " + ID_Estado.ToString().Trim()
             + ",'" + ID_Pais.ToString().Trim().Replace("'", "''")
            + "','" + Ciu_Descripcion.ToString().Trim().Replace("'", "''")
            + "','" + Ciu_Ciudad.ToString().Trim().Replace("'", "''")
            + "'," + TipoBusqueda.ToString().Trim()
            + "," + ID_PersonaUsuario.ToString().Trim());
        }
        else
            return new DataSet();
    }

    #region metodos privados
    /// <summary>
    /// Reads the entity's database and server from the database named in the session key "sBase".
    /// That key must be present or ToString throws.
    /// </summary>
    private Boolean setConnectionData() {
        DataSet ds = new DataSet();
        loData.DataBase = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();
        loData.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + ID_PersonaEntidad.ToString();
        loData.GetData(ref ds);
        // Reads from the last returned table rather than the first, and only its first row.
        if (ds.Tables.Count > 0 && ds.Tables[ds.Tables.Count-1].Rows.Count > 0)
        {
            Pem_BaseDatos = ds.Tables[ds.Tables.Count-1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            Pem_Servidor = ds.Tables[ds.Tables.Count-1].Rows[0]["Pem_Servidor"].ToString().Trim();
            // StringConnection is set only on success. On failure it keeps whatever an earlier
            // call left there, while both name fields are cleared.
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

    /// <summary>
    /// Opens a new SqlConnection from StringConnection, so setConnectionData or a branch above must
    /// have set it. Open sits outside the try, so a connection failure propagates, whereas any
    /// exception from GetData yields an empty DataSet.
    /// </summary>
    public DataSet generaResultado(string sqlQry)
    {
        System.Data.IDbConnection idConn = new System.Data.SqlClient.SqlConnection(StringConnection);
        idConn.Open();
        loData.Sentencia = sqlQry;
        DataSet ds;
        try
        {
            ds = loData.GetData(idConn);
        }
        catch (Exception)
        {
            idConn.Close();
            ds = new DataSet();
        }

        idConn.Close();
        return ds;
    }
    #endregion
    #endregion

    #region propiedades
    /// <summary>
    /// Written by setConnectionData and overridden in the second server branch of the Ext methods.
    /// </summary>
    private string Pem_BaseDatos; //nombre de la base de datos
    private string Pem_Servidor; //nombre del servidor
    /// <summary>
    /// Consumed only by generaResultado.
    /// </summary>
    private string StringConnection; //cadena de conexion del  servidor

    public int ID_Estado
    {
        get
        {
            return lI_ID_Estado;
        }
        set
        {
            lI_ID_Estado = value;
        }
    }

    public string ID_Pais
    {
        get
        {
            return lSt_ID_Pais;
        }
        set
        {
            lSt_ID_Pais = value;
        }
    }

    public string Ciu_Descripcion
    {
        get
        {
            return lSt_Ciu_Descripcion;
        }
        set
        {
            lSt_Ciu_Descripcion = value;
        }
    }

    public string Ciu_Ciudad
    {
        get
        {
            return lSt_Ciu_Ciudad;
        }
        set
        {
            lSt_Ciu_Ciudad = value;
        }
    }

    public int TipoBusqueda
    {
        get
        {
            return lI_TipoBusqueda;
        }
        set
        {
            lI_TipoBusqueda = value;
        }
    }

    public int ID_PersonaUsuario
    {
        get
        {
            return lI_ID_PersonaUsuario;
        }
        set
        {
            lI_ID_PersonaUsuario = value;
        }
    }
    /// <summary>
    /// Exposes the base class's BaseDeDatos under this name; the ID_PersonaEntidad == 0 paths point
    /// loData at it.
    /// </summary>
    public string BasedeDatos
    {
        get
        {
            return BaseDeDatos;
        }
        set
        {
            BaseDeDatos = value;
        }
    }
    /// <summary>
    /// Selects between the local query path and the per-entity connection path in CargaEstadoCiudad
    /// and EstadoContenidoEnTabulador.
    /// </summary>
    public int ID_PersonaEntidad
    {
        get
        {
            return lI_ID_PersonaEntidad;
        }
        set
        {
            lI_ID_PersonaEntidad = value;
        }
    }
    #endregion
}
