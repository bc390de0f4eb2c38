/*
 * Loads currency lists. CargaCombo, and CargaComboMonedasFacturacion when the entity is 0, use the
 * shared DataAccess on BasedeDatos. For any other entity, the billing list comes from that
 * entity's own server and database, which are read from MELVIFEN_PersonaEntidad through the
 * session's sBase database. That query then runs on a fresh SqlConnection. setConnectionData fills
 * Pem_BaseDatos, Pem_Servidor and StringConnection, which generaResultado then uses, so it must
 * run first.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;

/// <summary>
/// clsMELVIFEN_Cat_Moneda
/// </summary>
public class clsMELVIFEN_Cat_Moneda
{
    //Envio de Parámetros
    private int lI_ID_Moneda;
    private string lSt_Mon_Descripcion;
    private string lSt_Mon_Clave;
    private string lSt_DataBase;
    private int pv_ID_PersonaEntidad = 0;
    private string _Pem_BaseDatos;
    private string _Pem_Servidor;
    private string _StringConnection;

    //Acceso a Base de datos.
    DataAccess loData = new DataAccess();
    //Manejadores del Dataset
    DataSet ldsMoneda = new DataSet();

    public clsMELVIFEN_Cat_Moneda()
    {

    }
    //Método para llenar el combo de monedas
    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        // The arguments are fixed, so only BasedeDatos changes what this query returns.
        loData.Sentencia = "Exec sp_MELVIFEN_ConsultaCatModena 1,-88888,''";
        loData.GetData(ref ldsMoneda);
        return ldsMoneda;
    }

    /// <summary>
    /// Carga las Monedas de la entidad par que le facture.
    /// </summary>
    /// <returns></returns>
    private DataSet CargaComboMonedasFacturacionExt()
    {
        // The return value is ignored. If no entity row is found, Pem_Servidor becomes "", neither
        // Contains test matches, and an empty DataSet is returned.
        setConnectionData();
        
        // Chooses the branch by looking for a substring in the server text; this first branch
        // keeps the database name read from the entity row.
        if (Pem_Servidor.Contains(".4.4"))
        {
            return generaResultado("Exec sp_MELVIFEN_ConsultaCatModenaFacturacion ");
        }
        else if (Pem_Servidor.Contains(".4.5"))
        {
            // In this branch the database name read from the entity row is replaced by a fixed
            // name, and the connection string is rebuilt before the query runs.
            Pem_BaseDatos = "MELVIFEN";
            StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);
            return generaResultado("Exec sp_MELVIFEN_ConsultaCatModenaFacturacion ");
        }
        else
            return new DataSet();
    }

    /// <summary>
    /// Carga las Monedas de la entidad par que le facture.
    /// </summary>
    /// <returns></returns>
    public DataSet CargaComboMonedasFacturacion()
    {
        // ID_PersonaEntidad defaults to 0, so unless it is set the list comes from BasedeDatos
        // through the shared connection.
        if (this.ID_PersonaEntidad == 0)
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "Exec sp_MELVIFEN_ConsultaCatModenaFacturacion ";
            loData.GetData(ref ldsMoneda);
            return ldsMoneda;
        }
        else
        {
            return CargaComboMonedasFacturacionExt();
        }
    }

    /// <summary>
    /// Obtiene los datos de conexión de la entidad.
    /// </summary>
    /// <returns></returns>
    private bool setConnectionData()
    {
        DataSet lds_Consulta = new DataSet();
        // Reads the session key sBase, so this needs a current HttpContext whose session holds
        // that key; otherwise a NullReferenceException is thrown.
        loData.DataBase = HttpContext.Current.Session["sBase"].ToString().Trim();
        loData.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + this.ID_PersonaEntidad.ToString();
        loData.GetData(ref lds_Consulta);
        // Uses the first row of the last returned table. If there are no tables or no rows, the
        // server and database are cleared, StringConnection keeps any earlier value, and false is
        // returned.
        if (lds_Consulta.Tables.Count > 0 && lds_Consulta.Tables[(lds_Consulta.Tables.Count - 1)].Rows.Count > 0)
        {
            Pem_BaseDatos = lds_Consulta.Tables[(lds_Consulta.Tables.Count - 1)].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            Pem_Servidor = lds_Consulta.Tables[(lds_Consulta.Tables.Count - 1)].Rows[0]["Pem_Servidor"].ToString().Trim();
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
    /// Ejecuta una consultativa y el resultado lo regresa en un DataSet
    /// </summary>
    /// <param name="sqlQry"></param>
    /// <returns></returns>
    public DataSet generaResultado(string sqlQry)
    {
        // Each call opens a new connection from StringConnection instead of using BasedeDatos.
        // Open runs before the try, so an error while opening reaches the caller. An exception
        // from GetData yields an empty DataSet, and finally closes the connection in every case.
        IDbConnection _New_Connection = new SqlConnection(StringConnection);
        _New_Connection.Open();
        loData.Sentencia = sqlQry;
        try { return loData.GetData(_New_Connection); }
        catch (Exception) { _New_Connection.Close(); return new DataSet(); }
        finally { _New_Connection.Close(); }
    }

    #region Properties
    public int ID_Moneda
    {
        get { return lI_ID_Moneda; }
        set { lI_ID_Moneda = value; }
    }
    public string Mon_Descripcion
    {
        get { return lSt_Mon_Descripcion; }
        set { lSt_Mon_Descripcion = value; }
    }
    public string Mon_Clave
    {
        get { return lSt_Mon_Clave; }
        set { lSt_Mon_Clave = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
    public int ID_PersonaEntidad
    {
        get { return pv_ID_PersonaEntidad; }
        set { pv_ID_PersonaEntidad = value; }
    }

    /// <summary>
    /// These private properties carry the per-entity connection data from setConnectionData to
    /// generaResultado.
    /// </summary>
    private string Pem_BaseDatos
    {
        get { return _Pem_BaseDatos; }
        set { _Pem_BaseDatos = value; }
    }
    private string Pem_Servidor
    {
        get { return _Pem_Servidor; }
        set { _Pem_Servidor = value; }
    }
    private string StringConnection
    {
        get { return _StringConnection; }
        set { _StringConnection = value; }
    }
    #endregion
}
