/*
 * Loads zone lists by calling sp_MELVIFEN_Zona with argument 0, 1 or 2. With ID_PersonaEntidad at
 * 0, or for the 0 and 2 variants, the query runs against BasedeDatos. Otherwise setConnectionData
 * reads the entity's server and database from the session database into private fields and builds
 * StringConnection, which generaResultado then opens. Only servers whose names contain ".4.4" or
 * ".4.5" are queried; any other server yields an empty DataSet.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
/// <summary>
/// Manejar la logica de Base de datos  para todo lo relaiconado
/// a las Zonas las cuas pueden ser locales o  foraneas
/// </summary>
public class clsMELVIFEN_Zona
{
    string lSt_DataBase;
    DataAccess loData = new DataAccess();
    
    /// <summary>
    /// Backs ID_CodigoPostal; nothing else in the class reads it.
    /// </summary>
    int lITipo = 0;

    /// <summary>
    /// Shared by the methods that query BasedeDatos, so each call fills and returns this same
    /// object.
    /// </summary>
    DataSet ldsZona = new DataSet();
    private int _ID_PersonaEntidad;

    public int ID_PersonaEntidad
    {
        get { return _ID_PersonaEntidad; }
        set { _ID_PersonaEntidad = value; }
    }

    string _Pem_BaseDatos;

    private string Pem_BaseDatos
    {
        get { return _Pem_BaseDatos; }
        set { _Pem_BaseDatos = value; }
    }

    string _Pem_Servidor;

    private string Pem_Servidor
    {
        get { return _Pem_Servidor; }
        set { _Pem_Servidor = value; }
    }

    string _StringConnection;

    private string StringConnection
    {
        get { return _StringConnection; }
        set { _StringConnection = value; }
    }  

    public clsMELVIFEN_Zona()
    {
    }


        public DataSet CargaZona()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "execute sp_MELVIFEN_Zona 0";
            loData.GetData(ref ldsZona);
            return ldsZona;
        }

    /// <summary>
    /// When no entity row is found, Pem_Servidor is set to "", neither Contains test matches, and
    /// an empty DataSet is returned. The ".4.4" test comes first, so a name that contains both
    /// patterns takes that branch.
    /// </summary>
    public DataSet CargaZonaLocalForaneoExt()
    {

        setConnectionData();

        if (Pem_Servidor.Contains(".4.4"))
        {
            return generaResultado("execute sp_MELVIFEN_Zona 1");
        }

        if (Pem_Servidor.Contains(".4.5"))
        {
            // Replaces the database name read from the entity row and rebuilds the connection
            // string before querying.
            Pem_BaseDatos = "MELVIFEN";

            StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);

            return generaResultado("execute sp_MELVIFEN_Zona 1");
        }

        return new DataSet();
    }
    public DataSet CargaZonaLocalForaneo()
    {

        // 0 means no entity was chosen, so the local database is used instead of the entity's
        // server.
        if (ID_PersonaEntidad == 0)
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "execute sp_MELVIFEN_Zona 1";
            loData.GetData(ref ldsZona);
            return ldsZona;
        }
        else
        {
            return CargaZonaLocalForaneoExt();
        }
    }
    public DataSet CargaZonaLocalForaneoAmbas()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_MELVIFEN_Zona 2";
        loData.GetData(ref ldsZona);
        return ldsZona;
    }

    private bool setConnectionData()
    {
        DataSet ds = new DataSet();


        // Requires the session value "sBase"; if it is missing, calling ToString on null throws.
        loData.DataBase = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();

        loData.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + ID_PersonaEntidad.ToString();

        loData.GetData(ref ds);

        // Reads from the last table the query returned, and only its first row.
        if (ds.Tables.Count > 0 && ds.Tables[ds.Tables.Count - 1].Rows.Count > 0)
        {
            Pem_BaseDatos = ds.Tables[ds.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            Pem_Servidor = ds.Tables[ds.Tables.Count - 1].Rows[0]["Pem_Servidor"].ToString().Trim();

            StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);
            return true;
        }

        // StringConnection is not cleared here and keeps whatever value it had before.
        Pem_BaseDatos = "";
        Pem_Servidor = "";
        return false;
    }

    /// <summary>
    /// Open sits outside the try, so a connection failure reaches the caller. A failure while
    /// querying returns an empty DataSet instead, and finally closes the connection in both cases.
    /// </summary>
    public DataSet generaResultado(string sqlQry)
    {
        IDbConnection _dbCnn = new SqlConnection(StringConnection);
        _dbCnn.Open();

        loData.Sentencia = sqlQry;
        try
        {
            return loData.GetData(_dbCnn);
        }
        catch (Exception)
        {
            _dbCnn.Close();
            return new DataSet();
        }
        finally
        {
            _dbCnn.Close();
        }
    }

        //Properties OBJETO
        public int ID_CodigoPostal
        {
            // Reads and writes lITipo, not a field with its own name.
            get { return lITipo; }
            set { lITipo = value; }
        }
        public string BasedeDatos
        {
            get { return lSt_DataBase; }
            set { lSt_DataBase = value; } 
        }
    
}
