using System.Configuration;
using System.Data;
using System.Data.SqlClient;

/// <summary>
///     Acceso a datos de WMS: ejecuta la sentencia indicada en la base de datos (cuenta) indicada.
///     La cadena de conexion sale del web.config (connectionStrings "WMS"); la base de datos, de DataBase.
/// </summary>
public class DataAccess
{
    public string DataBase { get; set; }

    public string Sentencia { get; set; }

    /// <summary>
    ///     Datos de conexion que dejo ObtieneTokens: servidor, base de datos, usuario y contraseña.
    /// </summary>
    public string Token1 { get; private set; }

    public string Token2 { get; private set; }

    public string Token3 { get; private set; }

    public string Token4 { get; private set; }

    public string CadenaConeccion()
    {
        SqlConnectionStringBuilder cadena = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["WMS"].ConnectionString);

        if (DataBase != null && DataBase.Trim().Length > 0)
        {
            cadena.InitialCatalog = DataBase.Trim();
        }

        return cadena.ConnectionString;
    }

    /// <summary>
    ///     Cadena de conexion al servidor y la base de datos indicados, con el usuario y la contraseña del web.config.
    /// </summary>
    public static string CadenaConeccion(string servidor, string baseDeDatos)
    {
        SqlConnectionStringBuilder cadena = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["WMS"].ConnectionString);

        cadena.DataSource = servidor;
        cadena.InitialCatalog = baseDeDatos;

        return cadena.ConnectionString;
    }

    /// <summary>
    ///     Deja en Token1..Token4 el servidor, la base de datos, el usuario y la contraseña con que se llega a la
    ///     base de datos indicada (los informes se conectan con ellos).
    /// </summary>
    public void ObtieneTokens(string baseDeDatos)
    {
        DataBase = baseDeDatos;
        SqlConnectionStringBuilder cadena = new SqlConnectionStringBuilder(CadenaConeccion());

        Token1 = cadena.DataSource;
        Token2 = cadena.InitialCatalog;
        Token3 = cadena.UserID;
        Token4 = cadena.Password;
    }

    public DataSet GetData(ref DataSet ds)
    {
        using (SqlConnection conexion = new SqlConnection(CadenaConeccion()))
        {
            ds = GetData(conexion, null);
        }

        return ds;
    }

    public DataSet GetData(IDbConnection conexion)
    {
        return GetData(conexion, null);
    }

    public DataSet GetData(IDbConnection conexion, IDbTransaction transaccion)
    {
        DataSet ds = new DataSet();
        SqlCommand comando = new SqlCommand(Sentencia, (SqlConnection)conexion, (SqlTransaction)transaccion);

        comando.CommandTimeout = 0;
        new SqlDataAdapter(comando).Fill(ds);

        return ds;
    }

    public int SQLExecute()
    {
        using (SqlConnection conexion = new SqlConnection(CadenaConeccion()))
        {
            conexion.Open();

            return new SqlCommand(Sentencia, conexion) { CommandTimeout = 0 }.ExecuteNonQuery();
        }
    }
}
