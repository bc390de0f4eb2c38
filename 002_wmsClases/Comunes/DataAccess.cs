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

    public string CadenaConeccion()
    {
        SqlConnectionStringBuilder cadena = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["WMS"].ConnectionString);

        if (DataBase != null && DataBase.Trim().Length > 0)
        {
            cadena.InitialCatalog = DataBase.Trim();
        }

        return cadena.ConnectionString;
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
