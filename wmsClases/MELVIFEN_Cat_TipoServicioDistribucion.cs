/*
 * Loads the distribution service type list, either through the base class when no entity is set or
 * directly from the entity's own server. For an entity, setConnectionData looks up its server and
 * database, and CargaComboExt chooses the database by matching the server text. generaResultado
 * then runs the query on a new connection. TipoConsulta is passed to the procedure on every path.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Summary description for MELVIFEN_Cat_TipoServicioDistribucion
/// </summary>
public class clsMELVIFEN_Cat_TipoServicioDistribucion : clsMELVIFEN_ClaseBase
{
	public clsMELVIFEN_Cat_TipoServicioDistribucion()
	{
	}
    int m_TipoConsulta;

    public System.Data.DataSet CargaCombo() //Con este método nos traemos todos los registros dependiendo del tipo de base de datos o de persona que esté registrada... (Extranet o normal) 
    {
        System.Data.DataSet dsPais = new System.Data.DataSet();

        // ID_PersonaEntidad comes from the base class; zero sends the query through GeneraSet on
        // the current BaseDeDatos.
        if (ID_PersonaEntidad == 0)
        {
            this.Sentencia = "Exec sp_MELVIFEN_TipoServicioDistribucion " + this.TipoConsulta.ToString().Trim();
            return this.GeneraSet();
        }
        else
        {
            return CargaComboExt();
        }
    }

    private System.Data.DataSet CargaComboExt()
    {
        setConnectionData();

        // The server text decides what happens. On the first match the looked-up database is kept.
        // On the second it is replaced by a fixed name and the connection string is rebuilt. Any
        // other server gets an empty DataSet with no query. When the lookup found no row,
        // Pem_Servidor is empty, so the last branch applies.
        if (Pem_Servidor.Contains(".4.4"))
        {
            return generaResultado("Exec sp_MELVIFEN_TipoServicioDistribucion " + this.TipoConsulta.ToString().Trim());
        }
        else if (Pem_Servidor.Contains(".4.5"))
        {
            Pem_BaseDatos = "MELVIFEN";
            StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);
            return generaResultado("Exec sp_MELVIFEN_TipoServicioDistribucion " + this.TipoConsulta.ToString().Trim());
        }
        else
        {
            return new System.Data.DataSet();
        }
    }

    /// <summary>
    /// Does the same lookup as the tariff class but through the base class. It overwrites
    /// BaseDeDatos with Session["sBase"], so later base-class queries on this object also run
    /// there.
    /// </summary>
    private Boolean setConnectionData()
    {
        System.Data.DataSet ldsResultado = new System.Data.DataSet();
        this.BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim(); ;
        this.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + ID_PersonaEntidad.ToString();
        ldsResultado = this.GeneraSet();

        if (ldsResultado.Tables.Count > 0 && ldsResultado.Tables[ldsResultado.Tables.Count - 1].Rows.Count > 0)
        {
            Pem_BaseDatos = ldsResultado.Tables[ldsResultado.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            Pem_Servidor = ldsResultado.Tables[ldsResultado.Tables.Count - 1].Rows[0]["Pem_Servidor"].ToString().Trim();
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

    private string Pem_BaseDatos;
    private string Pem_Servidor;
    private string StringConnection;

    /// <summary>
    /// Uses its own DataAccess and the StringConnection from the last lookup. A failed query
    /// returns an empty DataSet instead of an exception, but a failure to open the connection still
    /// propagates.
    /// </summary>
    public System.Data.DataSet generaResultado(String sqlQry)
    {
        DataAccess oData = new DataAccess();
        System.Data.IDbConnection connection = new System.Data.SqlClient.SqlConnection(StringConnection);
        connection.Open();
        oData.Sentencia = sqlQry;
        System.Data.DataSet ldsResultado;
        try
        {
            ldsResultado = oData.GetData(connection);
        }
        catch (Exception)
        {
            connection.Close();
            return new System.Data.DataSet();
        }
        connection.Close();

        return ldsResultado;
    }
    public int TipoConsulta 
    {
        get {return m_TipoConsulta;}
        set {m_TipoConsulta = value;}
    }
    /// <summary>
    /// Reads and writes the base-class BaseDeDatos directly.
    /// </summary>
    public string BasedeDatos
    {
        get { return this.BaseDeDatos; }
        set { this.BaseDeDatos = value; }
    }
}
