/*
 * Loads the CEDIS catalog with sp_MELVIFEN_ConsultaCedis, either from BaseDeDatos or from another
 * entity's database. When ID_PersonaEntidad is 0 the query runs through DataAccess on BaseDeDatos.
 * Otherwise setConnectionData looks up that entity's server and database in the session database
 * and builds StringConnection, and generaResultado then runs the query on its own SqlConnection.
 * Because of this, generaResultado relies on StringConnection having been built first.
 */
using System;
using System.Data;
using System.Web;
using System.Data.SqlClient;

public class clsMELVIFEN_Cat_Cedis
{
    DataAccess oData = new DataAccess();
    int m_ID_Cedis=-1;
    string m_Cedis_Descripcion="";
    string m_BasedeDatos = "";
    public int ID_PersonaEntidad { get; set; }
    string Pem_BaseDatos;
    string Pem_Servidor;
    private string StringConnection;
	DataSet dsCedis= new DataSet();

    public clsMELVIFEN_Cat_Cedis()
	{}

    public DataSet ConsultaCatCedis(int EnlazarCombo)
    {
        if(ID_PersonaEntidad == 0)
        {
            oData.DataBase = BaseDeDatos;
            // The description is passed with quotes doubled (null becomes ''), followed by
            // EnlazarCombo as a bare number.
            oData.Sentencia = "EXEC sp_MELVIFEN_ConsultaCedis  '" + (Cedis_Descripcion ?? "").Replace("'", "''") + "'," + EnlazarCombo.ToString();
            oData.GetData(ref dsCedis);
            return dsCedis;
        }
            else
        {
            // The boolean result is not checked. When no entity row is found, the server becomes
            // empty and falls through to the empty-DataSet branch below.
            setConnectionData();
            // The server text decides the path. Containing ".4.4" runs the query on the entity's
            // own database. Containing ".4.5" replaces the database name with MELVIFEN and
            // rebuilds the connection string. Anything else returns an empty DataSet.
            if (Pem_Servidor.Contains(".4.4"))
            {
                return generaResultado("EXEC sp_MELVIFEN_ConsultaCedis  '" + (Cedis_Descripcion ?? "").Replace("'", "''") + "'," + EnlazarCombo.ToString());
            }
            else if (Pem_Servidor.Contains(".4.5"))
            {
                Pem_BaseDatos = "MELVIFEN";
                StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);

                return generaResultado("EXEC sp_MELVIFEN_ConsultaCedis  '" + (Cedis_Descripcion ?? "").Replace("'", "''") + "'," + EnlazarCombo.ToString());
            }
            else
                return new DataSet();
        }


        
    }

    private bool setConnectionData()
    {
        DataSet dsEntidad = new DataSet();
        // Needs Session["sBase"] to exist; if it is missing, ToString on null throws.
        oData.DataBase = HttpContext.Current.Session["sBase"].ToString().Trim();
        oData.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + ID_PersonaEntidad.ToString();
        oData.GetData(ref dsEntidad);

        // Only the first row of the last returned table is read. Zero tables or zero rows clear
        // both values and return false.
        if (dsEntidad.Tables.Count > 0 && dsEntidad.Tables[dsEntidad.Tables.Count - 1].Rows.Count > 0)
        {
            Pem_BaseDatos = dsEntidad.Tables[dsEntidad.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            Pem_Servidor = dsEntidad.Tables[dsEntidad.Tables.Count - 1].Rows[0]["Pem_Servidor"].ToString().Trim();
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

    public DataSet generaResultado(string sqlQry)
    {
        SqlConnection DBConnection = new SqlConnection(StringConnection);
        // The connection is opened before the try, so a failure to open propagates instead of
        // becoming an empty DataSet.
        DBConnection.Open();
        oData.Sentencia = sqlQry;

        try
        {
            return oData.GetData(DBConnection);
        }
        catch (Exception)
        {
            // A failing query returns an empty DataSet. The finally block closes the connection on
            // every path.
            DBConnection.Close();
            return new DataSet();
        }
        finally
        {
            DBConnection.Close();
        }
    }

    public string BaseDeDatos
    {
        get { return m_BasedeDatos; }
        set { m_BasedeDatos = value; }
    }
    public string Cedis_Descripcion
    {
        get { return m_Cedis_Descripcion; }
        set { m_Cedis_Descripcion = value; }
    }
    public int ID_Cedis
    {
        get { return m_ID_Cedis; }
        set { m_ID_Cedis = value; }
    }
}
