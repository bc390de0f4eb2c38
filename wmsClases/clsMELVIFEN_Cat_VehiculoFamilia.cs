/*
 * Loads and saves vehicle family records by building `execute` statements for stored procedures
 * and running them through a shared `DataAccess` object. Callers set the public properties first
 * (`BasedeDatos`, `ID_VehiculoFamilia`, `Vif_Descripcion`, `ID_PersonaUsuario`,
 * `ID_PersonaEntidad`), then call a load or save method. `CargaGrid`, `CargaDatos` and
 * `GuardaVehiculoFamilia` all query the database named by `BasedeDatos`. `CargaCombo` does the
 * same when `ID_PersonaEntidad` is zero. Otherwise it looks up the entity's server and database in
 * the session database and queries through a separately opened SQL connection.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;

/// <summary>
/// Descripción breve de clsMELVIFEN_Cat_VehiculoFamilia
/// </summary>
public class clsMELVIFEN_Cat_VehiculoFamilia
{
    private int lIID_VehiculoFamilia;
    private int lIID_PersonaUsuario;

    private int lIID_PersonaEntidad;


    private string lStPem_BaseDatos;
    private string lStPem_Servidor;


    private string lSt_DataBase;

    private DataAccess loData = new DataAccess();
    private string lStVif_Descripcion = "";
    private string lStStringConnection;

    /// <summary>
    /// Filled through `GetData(ref ...)` and returned by `CargaGrid`, `GuardaVehiculoFamilia`,
    /// `CargaDatos` and `CargaCombo`, so on one instance these return the same `DataSet` object.
    /// </summary>
    private System.Data.DataSet ldsVehiculoFamilia = new System.Data.DataSet();


    public int ID_VehiculoFamilia
    {
        get { return lIID_VehiculoFamilia; }
        set { lIID_VehiculoFamilia = value; }
    }

    public int ID_PersonaUsuario
    {
        set { lIID_PersonaUsuario = value; }
        get { return lIID_PersonaUsuario; }
    }

    
    public string Vif_Descripcion
    {
        get { return lStVif_Descripcion; }
        set { lStVif_Descripcion = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    public int ID_PersonaEntidad { get => lIID_PersonaEntidad; set => lIID_PersonaEntidad = value; }

    private string Pem_BaseDatos { get => lStPem_BaseDatos; set => lStPem_BaseDatos = value; }
    private string Pem_Servidor { get => lStPem_Servidor; set => lStPem_Servidor = value; }
    private string StringConnection { get => lStStringConnection; set => lStStringConnection = value; }

    //..................................................... Construcor
    public clsMELVIFEN_Cat_VehiculoFamilia()
    {
    }

    public System.Data.DataSet CargaGrid()
    {
        loData.DataBase = BasedeDatos;
        // Single quotes are doubled inside the literal, so a description of O'Neil is sent as
        // 'O''Neil'. The trailing 0 is the procedure's mode argument; 1 and 2 are used elsewhere.
        loData.Sentencia = "execute sp_MELVIFEN_CargaGridVehiculoFamilia '" +
                                Vif_Descripcion.Trim().Replace("'", "''") + "',0";
        loData.GetData(ref ldsVehiculoFamilia);
        return ldsVehiculoFamilia;
    }

    public System.Data.DataSet GuardaVehiculoFamilia()
    {
        loData.DataBase = BasedeDatos;
        // A null description is sent as an empty string. Unlike the load methods, it is not
        // trimmed.
        loData.Sentencia = "execute sp_MELVIFEN_GuardaVehiculoFamilia " + 
                                ID_VehiculoFamilia + "," +
                                ID_PersonaUsuario + ",'" +
                                (Vif_Descripcion ?? "").Replace("'", "''") +"'";
        loData.GetData(ref ldsVehiculoFamilia);
        return ldsVehiculoFamilia;
    }


    public System.Data.DataSet CargaDatos()
    {
        loData.DataBase = BasedeDatos;
        // Mode 2 reuses the grid procedure, passing the numeric id as its first, quoted text
        // argument.
        loData.Sentencia = "execute sp_MELVIFEN_CargaGridVehiculoFamilia '" +
                                ID_VehiculoFamilia.ToString().Trim() + "',2";
        loData.GetData(ref ldsVehiculoFamilia);
        return ldsVehiculoFamilia;
    }


    /// <summary>
    /// `setConnectionData` must run first, because the branches below read `Pem_Servidor` and
    /// `StringConnection`, which it sets.
    /// </summary>
    public System.Data.DataSet CargaComboExt()
    {
        setConnectionData();
        // If the entity lookup found no row, `Pem_Servidor` is "", neither test matches, and an
        // empty `DataSet` is returned. The ".4.4" test runs first, so a server name containing
        // both texts takes this branch.
        if (Pem_Servidor.Contains(".4.4"))
        {
            return generaResultado("execute sp_MELVIFEN_CargaGridVehiculoFamilia '" +
                                                Vif_Descripcion.Trim().Replace("'", "''") + "',1");
        }
        else if(Pem_Servidor.Contains(".4.5"))
        {
            // In this branch, the database read from the entity row is replaced by a fixed name
            // and the connection string is rebuilt before the query runs.
            Pem_BaseDatos = "MELVIFEN";
            StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);
            return generaResultado("execute sp_MELVIFEN_CargaGridVehiculoFamilia '" +
                                                 Vif_Descripcion.Trim().Replace("'", "''") + "',1");
        }

        return new System.Data.DataSet();
    }


    /// <summary>
    /// Carga combo para selecionar vehiculo Familia
    /// </summary>
    /// <returns></returns>
    public System.Data.DataSet CargaCombo()
    {
        // Zero selects the local database in `BasedeDatos`. Any other value routes to the entity's
        // own server through `CargaComboExt`.
        if (ID_PersonaEntidad == 0)
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "execute sp_MELVIFEN_CargaGridVehiculoFamilia '" +
                                    Vif_Descripcion.Trim().Replace("'", "''") + "',1";
           
            loData.GetData(ref ldsVehiculoFamilia);
            return ldsVehiculoFamilia;
        }
        else
        {
            return CargaComboExt();
        }
    }

    /// <summary>
    /// Fija la informacion de la conexion 
    /// de la BD de la empresa entidad 
    /// </summary>
    /// <returns></returns>
    private bool setConnectionData()
    {
        System.Data.DataSet ds = new System.Data.DataSet();
        // The lookup runs against the database named in the session's "sBase" entry, not against
        // `BasedeDatos`.
        loData.DataBase = HttpContext.Current.Session["sBase"].ToString().Trim();
        loData.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor " +
                           "FROM MELVIFEN_PersonaEntidad " +
                           "WHERE ID_PersonaEntidad = " + ID_PersonaEntidad.ToString();

        loData.GetData(ref ds);


        // Reads only the first row of the last table returned.
        if (ds.Tables.Count > 0 && ds.Tables[ds.Tables.Count - 1].Rows.Count > 0)
        {
            Pem_BaseDatos = ds.Tables[ds.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            Pem_Servidor = ds.Tables[ds.Tables.Count - 1].Rows[0]["Pem_Servidor"].ToString().Trim();
            StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);
            return true;
        }
        else
        {
            // `StringConnection` is left as it was; callers detect this case through the empty
            // server name.
            Pem_BaseDatos = "";
            Pem_Servidor = "";
            return false;
        }
    }

    /// <summary>
    /// Opens a new `SqlConnection` from `StringConnection` and hands it to `DataAccess.GetData`.
    /// Any exception from that call yields an empty `DataSet` instead of propagating. An exception
    /// from `Open` itself is not caught here.
    /// </summary>
    public System.Data.DataSet generaResultado(string sqlQry)
    {
        System.Data.IDbConnection cnn = new System.Data.SqlClient.SqlConnection(StringConnection);
        cnn.Open();

        loData.Sentencia = sqlQry;
        try
        {
            return loData.GetData(cnn);
        }
        catch (Exception)
        {
            cnn.Close();
            return new System.Data.DataSet();
        }

    }

}
