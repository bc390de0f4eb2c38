/*
 * Reads and saves tariff headers and their detail rows through stored procedures, on a server and
 * database looked up for each entity. Callers set the public properties and then call one query or
 * save method. That method builds an EXEC text, and generaResultado resolves the connection from
 * ID_PersonaEntidad through setConnectionData before running the text on a new connection. Header
 * and detail argument lists include only properties holding positive numbers or non-blank strings.
 * A query result goes to dsResultado and a failure to dsError, and the bool return tells which one
 * to read.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
/// <summary>
/// Summary description for MELVIFEN_Cat_Tarifa
/// </summary>
public class clsMELVIFEN_Cat_Tarifa
{
    /// <summary>
    /// Selects the entity row whose server and database every query and save runs against, so set
    /// it before calling any of them.
    /// </summary>
    private int _ID_PersonaEntidad;
    private int _ID_Tabulador;
    private int _ID_EstadoOrigen;
    private int _ID_EstadoDestino;
    private int _ID_EntidadNegocio;
    private int _ID_VehiculoFamilia;
    private int _ID_TipoServicioDistribucion;
    private int _ID_Procedimiento;
    private int _ID_Zona;
    private int _ID_PersonaUsuario;
    private int _ID_Cedis;
    private float _Tab_KmTotales;
    private int _Tab_HotelesxViaje;
    private int _Tab_DiasTrasladoOperador;
    private DateTime _Tab_FechaRegistro;

    /// <summary>
    /// The fields from here down describe one detail row; the ones above describe the header, plus
    /// the entity and user IDs.
    /// </summary>
    private int _ID_TabuladorDet;
    private int _ID_Concepto;
    private int _ID_Moneda;
    private float _TabDet_Cantidad;
    private float _TabDet_PrecioUnitario;
    private float _TabDet_Monto;
    private string _TabDet_UnidadMedida;
    private float _TabDet_RangoUnidadI;
    private float _TabDet_RangoUnidadF;
    private float _TabDet_CostoUnidad;
    private float _TabDet_MinimoUnidad;
    private float _TabDet_CostoManiobraPorUnidad;
    private string _TabDet_TiempoEntrega;
    private float _TabDet_CostoAF;
    private float _TabDet_CostoFleteDirecto;
    //Bases de datos
    private string Pem_BaseDatos;
    private string Pem_Servidor;
    /// <summary>
    /// Built from Pem_Servidor and Pem_BaseDatos by setConnectionData and kept between calls, so it
    /// holds the result of the last lookup that found a row.
    /// </summary>
    private string StringConnection;
    /// <summary>
    /// Shared by the entity lookup and generaResultado, and each of them overwrites Sentencia
    /// before use.
    /// </summary>
    DataAccess oData = new DataAccess();

    //Manejo de errores
    private DataSet _dsError;
    private DataSet _dsResultado;

    public clsMELVIFEN_Cat_Tarifa()
	{
    }

    /// <summary>
    /// Lists the detail rows for ID_Tabulador; the ID is always sent, even when it is zero.
    /// </summary>
    public bool MuestraTodosDet()
    {
        String sqlQry = "EXEC sp_MELVIFEN_TabuladorDetConsulta @ID_Tabulador = " + ID_Tabulador.ToString().Trim();
        return generaResultado(sqlQry);
    }

    /// <summary>
    /// Looks up a single detail row by ID_TabuladorDet, which is always sent, even when it is zero.
    /// </summary>
    public bool BuscaTarifaDet()
    {
        String sqlQry = "EXEC sp_MELVIFEN_TabuladorDetConsulta @ID_TabuladorDet = " + ID_TabuladorDet.ToString().Trim();
        return generaResultado(sqlQry);
    }

    /// <summary>
    /// Runs the header procedure with no arguments at all.
    /// </summary>
    public bool MuestraTodosCab()
    {
        String sqlQry = "EXEC sp_MELVIFEN_TabuladorCabConsulta";
        return generaResultado(sqlQry);
    }

    /// <summary>
    /// Filters headers with the same argument list used for saving; when no header ID is positive,
    /// the procedure is called with no arguments.
    /// </summary>
    public bool BuscaTarifaCab()
    {
        String sqlQry = "EXEC sp_MELVIFEN_TabuladorCabConsulta " + generaParametrosCab();
        return generaResultado(sqlQry);
    }

    /// <summary>
    /// Runs sqlQry on the entity's own database. On success it replaces dsResultado and returns
    /// true. On a failed query it puts code 1, the query text and the message into dsError, leaves
    /// dsResultado as it was and returns false.
    /// </summary>
    private Boolean generaResultado(String sqlQry)
    {
        // Refreshes StringConnection from ID_PersonaEntidad; if no entity row is found, the string
        // from an earlier lookup stays in place.
        setConnectionData();
        IDbConnection connection = new SqlConnection(StringConnection);
        // Open is called before the try, so a failure to connect is thrown to the caller instead
        // of being recorded in dsError.
        connection.Open();
        oData.Sentencia = sqlQry;
        try
        {
            dsResultado = oData.GetData(connection);
        }
        catch (Exception e)
        {
            generaDataSetError(1, "Error al ejecutar la consulta '" + sqlQry + "' :" + e.Message);
            // The connection is opened and owned by this method, so it is closed on both the
            // failure path and the success path.
            connection.Close();
            return false;
        }
        connection.Close();

        return true;
    }

    /// <summary>
    /// MODIFICA LA CABECERA EN BD
    /// </summary>
    public bool guardaCabecera()
    {
        // Sends the positive header IDs plus ID_PersonaUsuario. A header ID of zero or below is
        // left out rather than sent, so this call cannot write it as zero.
        String sqlQry = "EXEC sp_MELVIFEN_TabuladorCab " + generaParametrosCab() + ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim();
        return generaResultado(sqlQry);
    }

    public bool guardaDetalle()
    {
        // Saves a detail row the same way, with the detail argument list followed by the user ID.
        String sqlQry = "EXEC sp_MELVIFEN_TabuladorDet " + generaParametrosDet() + ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim();
        return generaResultado(sqlQry);
    }

    private String generaParametrosDet() {
        String pParametros = "";
        pParametros += ID_Tabulador <= 0 ? "" : "@ID_Tabulador = " + ID_Tabulador.ToString() + ", ";
        pParametros += ID_TabuladorDet <= 0 ? "" : "@ID_TabuladorDet = " + ID_TabuladorDet.ToString() + ", ";
        pParametros += ID_Concepto <= 0 ? "" : "@ID_Concepto = " + ID_Concepto.ToString() + ", ";
        pParametros += ID_Moneda <= 0 ? "" : "@ID_Moneda = " + ID_Moneda.ToString() + ", ";
        pParametros += TabDet_Cantidad <= 0 ? "" : "@TabDet_Cantidad = " + TabDet_Cantidad.ToString() + ", ";
        pParametros += TabDet_PrecioUnitario <= 0 ? "" : "@TabDet_PrecioUnitario = " + TabDet_PrecioUnitario.ToString() + ", ";
        pParametros += TabDet_Monto <= 0 ? "" : "@TabDet_Monto = " + TabDet_Monto.ToString() + ", ";
        pParametros += String.IsNullOrEmpty(TabDet_UnidadMedida) || TabDet_UnidadMedida.Trim().Length <= 0 ? "" : "@TabDet_UnidadMedida = '" + TabDet_UnidadMedida.ToString().Trim().Replace("'", "''") + "', ";
        pParametros += TabDet_RangoUnidadI <= 0 ? "" : "@TabDet_RangoUnidadI = " + TabDet_RangoUnidadI.ToString() + ", ";
        pParametros += TabDet_RangoUnidadF <= 0 ? "" : "@TabDet_RangoUnidadF = " + TabDet_RangoUnidadF.ToString() + ", ";
        pParametros += TabDet_CostoUnidad <= 0 ? "" : "@TabDet_CostoUnidad = " + TabDet_CostoUnidad.ToString() + ", ";
        pParametros += TabDet_MinimoUnidad <= 0 ? "" : "@TabDet_MinimoUnidad = " + TabDet_MinimoUnidad.ToString() + ", ";
        pParametros += TabDet_CostoManiobraPorUnidad <= 0 ? "" : "@TabDet_CostoManiobraPorUnidad = " + TabDet_CostoManiobraPorUnidad.ToString() + ", ";
        pParametros += String.IsNullOrEmpty(TabDet_TiempoEntrega) || TabDet_TiempoEntrega.Trim().Length <= 0 ? "" : "@TabDet_TiempoEntrega = '" + TabDet_TiempoEntrega.ToString().Trim().Replace("'", "''") + "', ";
        pParametros += TabDet_CostoAF <= 0 ? "" : "@TabDet_CostoAF = " + TabDet_CostoAF.ToString() + ", ";
        pParametros += TabDet_CostoFleteDirecto <= 0 ? "" : "@TabDet_CostoFleteDirecto = " + TabDet_CostoFleteDirecto.ToString() + ", ";

        // Each entry ends in ", ", so the last two characters are cut off. With ID_Tabulador 4 and
        // ID_Concepto 9 the text becomes "@ID_Tabulador = 4, @ID_Concepto = 9". With nothing set
        // the string stays empty and the guard skips the cut.
        if (pParametros.Length >= 2)
            pParametros = pParametros.Substring(0, pParametros.Length - 2);

        return pParametros;
    }


    /// <summary>
    /// Only the nine ID properties are considered, and a value of zero or below drops its argument
    /// entirely.
    /// </summary>
    private String generaParametrosCab()
    {
        String pParametros = "";
        pParametros += ID_Tabulador <= 0 ? "" : "@ID_Tabulador = " + ID_Tabulador.ToString() + ", ";
        pParametros += ID_EstadoOrigen <= 0 ? "" : "@ID_EstadoOrigen = " + ID_EstadoOrigen.ToString() + ", ";
        pParametros += ID_EstadoDestino <= 0 ? "" : "@ID_EstadoDestino = " + ID_EstadoDestino.ToString() + ", ";
        pParametros += ID_EntidadNegocio <= 0 ? "" : "@ID_EntidadNegocio = " + ID_EntidadNegocio.ToString() + ", ";
        pParametros += ID_VehiculoFamilia <= 0 ? "" : "@ID_VehiculoFamilia = " + ID_VehiculoFamilia.ToString() + ", ";
        pParametros += ID_TipoServicioDistribucion <= 0 ? "" :"@ID_TipoServicioDistribucion = " + ID_TipoServicioDistribucion.ToString() + ", ";
        pParametros += ID_Procedimiento <= 0 ? "" : "@ID_Procedimiento = " + ID_Procedimiento.ToString() + ", ";
        pParametros += ID_Zona <= 0 ? "" : "@ID_Zona = " + ID_Zona.ToString() + ", ";
        pParametros += ID_Cedis <= 0 ? "" : "@ID_Cedis = " + ID_Cedis.ToString() + ", ";
        
        // For example, ID_EstadoOrigen 1 and ID_Cedis 12 give "@ID_EstadoOrigen = 1, @ID_Cedis =
        // 12" once the trailing separator is removed.
        if (pParametros.Length >= 2)
            pParametros = pParametros.Substring(0, pParametros.Length - 2);

        return pParametros;
    }

    /// <summary>
    /// Reads the entity's server and database names from the database named in Session["sBase"] and
    /// builds StringConnection from them. It reads HttpContext.Current.Session directly, so it
    /// needs a current request with session state.
    /// </summary>
    private Boolean setConnectionData()
    {
        DataSet ldsResultado = new DataSet();
        oData.DataBase = HttpContext.Current.Session["sBase"].ToString().Trim(); ;
        oData.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + ID_PersonaEntidad.ToString();
        oData.GetData(ref ldsResultado);

        // Takes the first row of the last table returned. With no table or no row, both names are
        // blanked and false is returned, while StringConnection is left unchanged.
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


    /// <summary>
    /// Replaces dsError with a new one-table DataSet holding a single row of code and description.
    /// A later successful call does not clear it, so check the bool result before reading dsError.
    /// </summary>
    private void generaDataSetError(int Error, String ErrorDesc)
    {
        DataSet ldsError = new DataSet();
        DataTable ldtError = new DataTable();
        ldtError.Columns.Add("Error", typeof(int));
        ldtError.Columns.Add("ErrorDesc", typeof(string));
        DataRow ldrError = ldtError.NewRow();
        ldrError["Error"] = Error;
        ldrError["ErrorDesc"] = ErrorDesc;
        ldtError.Rows.Add(ldrError);
        ldsError.Tables.Add(ldtError);
        dsError = ldsError;
    }

    /// <summary>
    /// In this class it is only set by generaDataSetError, and it holds the most recent failure.
    /// </summary>
    public DataSet dsError
    {
        get { return _dsError; }
        set { _dsError = value; }
    }

    /// <summary>
    /// Replaced on each successful query or save; after a failed query it still holds the earlier
    /// result.
    /// </summary>
    public DataSet dsResultado
    {
        get { return _dsResultado; }
        set { _dsResultado = value; }
    }

    public int ID_PersonaEntidad
    {
        get { return _ID_PersonaEntidad; }
        set { _ID_PersonaEntidad = value; }
    }


    /// <summary>
    /// Sent as-is by MuestraTodosDet, but included by both argument lists only when positive.
    /// </summary>
    public int ID_Tabulador
    {
        get { return _ID_Tabulador; }
        set { _ID_Tabulador = value; }
    }

    public int ID_EstadoOrigen
    {
        get { return _ID_EstadoOrigen; }
        set { _ID_EstadoOrigen = value; }
    }

    public int ID_EstadoDestino
    {
        get { return _ID_EstadoDestino; }
        set { _ID_EstadoDestino = value; }
    }

    public int ID_EntidadNegocio
    {
        get { return _ID_EntidadNegocio; }
        set { _ID_EntidadNegocio = value; }
    }

    public int ID_VehiculoFamilia
    {
        get { return _ID_VehiculoFamilia; }
        set { _ID_VehiculoFamilia = value; }
    }

    public int ID_TipoServicioDistribucion
    {
        get { return _ID_TipoServicioDistribucion; }
        set { _ID_TipoServicioDistribucion = value; }
    }

    public int ID_Procedimiento
    {
        get { return _ID_Procedimiento; }
        set { _ID_Procedimiento = value; }
    }

    public int ID_Zona
    {
        get { return _ID_Zona; }
        set { _ID_Zona = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return _ID_PersonaUsuario; }
        set { _ID_PersonaUsuario = value; }
    }

    public int ID_Cedis
    {
        get { return _ID_Cedis; }
        set { _ID_Cedis = value; }
    }

    public float Tab_KmTotales
    {
        get { return _Tab_KmTotales; }
        set { _Tab_KmTotales = value; }
    }

    public int Tab_HotelesxViaje
    {
        get { return _Tab_HotelesxViaje; }
        set { _Tab_HotelesxViaje = value; }
    }

    public int Tab_DiasTrasladoOperador
    {
        get { return _Tab_DiasTrasladoOperador; }
        set { _Tab_DiasTrasladoOperador = value; }
    }

    public DateTime Tab_FechaRegistro
    {
        get { return _Tab_FechaRegistro; }
        set { _Tab_FechaRegistro = value; }
    }
    //MaestroDetalle
    public int ID_TabuladorDet
    {
        get { return _ID_TabuladorDet; }
        set { _ID_TabuladorDet = value; }
    }

    public int ID_Concepto
    {
        get { return _ID_Concepto; }
        set { _ID_Concepto = value; }
    }

    public int ID_Moneda
    {
        get { return _ID_Moneda; }
        set { _ID_Moneda = value; }
    }

    public float TabDet_Cantidad
    {
        get { return _TabDet_Cantidad; }
        set { _TabDet_Cantidad = value; }
    }

    public float TabDet_PrecioUnitario
    {
        get { return _TabDet_PrecioUnitario; }
        set { _TabDet_PrecioUnitario = value; }
    }

    public float TabDet_Monto
    {
        get { return _TabDet_Monto; }
        set { _TabDet_Monto = value; }
    }

    public string TabDet_UnidadMedida
    {
        get { return _TabDet_UnidadMedida; }
        set { _TabDet_UnidadMedida = value; }
    }

    public float TabDet_RangoUnidadI
    {
        get { return _TabDet_RangoUnidadI; }
        set { _TabDet_RangoUnidadI = value; }
    }

    public float TabDet_RangoUnidadF
    {
        get { return _TabDet_RangoUnidadF; }
        set { _TabDet_RangoUnidadF = value; }
    }

    public float TabDet_CostoUnidad
    {
        get { return _TabDet_CostoUnidad; }
        set { _TabDet_CostoUnidad = value; }
    }

    public float TabDet_MinimoUnidad {
        get { return _TabDet_MinimoUnidad; }
        set { _TabDet_MinimoUnidad = value; }
    }

    public float TabDet_CostoManiobraPorUnidad {
        get { return _TabDet_CostoManiobraPorUnidad; }
        set { _TabDet_CostoManiobraPorUnidad = value; }
    }

    public string TabDet_TiempoEntrega {
        get { return _TabDet_TiempoEntrega; }
        set { _TabDet_TiempoEntrega = value; }
    }

    public float TabDet_CostoAF {
        get { return _TabDet_CostoAF; }
        set { _TabDet_CostoAF = value; }
    }

    public float TabDet_CostoFleteDirecto {
        get { return _TabDet_CostoFleteDirecto; }
        set { _TabDet_CostoFleteDirecto = value; }
    }
}
