/*
 * Queries and saves carriers through stored procedures. Some calls use this class's own DataAccess
 * on BasedeDatos and others go through the base class's Sentencia with GeneraSet or
 * ExecConResultadoStd. BasedeDatos maps onto the base-class BaseDeDatos, so both paths use the
 * same database. The two save methods send the same six arguments but differ in how a blank SCAC
 * is sent, in the optional client key, and in whether they return a DataSet or a bool.
 */
using System;
using System.Web;
using System.Data;

/// <summary>
/// Descripción breve de MELVIFEN_Cat_Transportistas
/// </summary>
public class clsMELVIFEN_Cat_Transportista : clsMELVIFEN_ClaseBase
{
    int lI_OptWeb;
    int lI_ID_Transportista;
    int lI_ID_ViaComunicacion;
    int lI_ID_PersonaUsuario;
    string lSt_Tra_Descripcion;
    string lSt_DataBase;
    string lSt_Tra_SCAC;
    DateTime lDt_Tra_FechaRegistro;
    int m_Tra_ClaveTransportistaDeCliente;

    DataAccess loData = new DataAccess();
    /// <summary>
    /// Shared by CargaCombo and GuardaTransportista, passed by ref to GetData and then returned.
    /// </summary>
    DataSet ldsTransportista = new DataSet();
	public clsMELVIFEN_Cat_Transportista()
	{
	}
    /// <summary>
    /// METODOS PARA CONSULTAS SQL
    /// </summary>
    public DataSet Consulta_OnTransit()
    {
        // Runs through the base class, so it uses the BaseDeDatos set via BasedeDatos.
        Sentencia = "EXEC sP_MELVIFEN_Carrier_OnTransit ";
        return GeneraSet();
    }

    public DataSet CargaCombo(){
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "Exec sp_MELVIFEN_ConsultaCatTransportista 1,-88888,''";
        loData.GetData(ref ldsTransportista);
        return ldsTransportista;

    }
    public DataSet GuardaTransportista(){
        loData.DataBase = BasedeDatos;
        // Tra_Descripcion must not be null. Tra_SCAC becomes NULL only when it is null, so a blank
        // SCAC is sent as an empty string ''.
        loData.Sentencia = "EXECUTE [sp_MELVIFEN_Transportista] '" + OptWeb.ToString() +
            "'," + ID_Transportista.ToString() +
            "," + ID_ViaComunicacion.ToString() +
            "," + ID_PersonaUsuario.ToString() +
            ",'" + Tra_Descripcion.ToString().Trim().Replace("'", "''") +
            "', " + (Tra_SCAC != null ? "'" + Tra_SCAC.ToString().Trim().Replace("'", "''") + "'" : "NULL");
        loData.GetData(ref ldsTransportista);
        return ldsTransportista;

    }
    public Boolean GuardaTransportistaBool()
    {
        // Here a blank SCAC is also sent as NULL. The client key is added as a seventh argument
        // only when above zero, so a key of 15 appends ",15".
        Sentencia = "EXECUTE [sp_MELVIFEN_Transportista] '" + OptWeb.ToString() +
            "'," + ID_Transportista.ToString() +
            "," + ID_ViaComunicacion.ToString() +
            "," + ID_PersonaUsuario.ToString() +
            ",'" + Tra_Descripcion.ToString().Trim().Replace("'", "''") +
            "'," + (Tra_SCAC != null && Tra_SCAC.Trim().Length != 0 ? "'" + Tra_SCAC.ToString().Trim().Replace("'", "''") + "'" : "NULL") +
            (Tra_ClaveTransportistaDeCliente <= 0 ? "" : "," + Tra_ClaveTransportistaDeCliente.ToString());
        return ExecConResultadoStd();
    }

    //getters && setters
    public int OptWeb {get{return lI_OptWeb;}set{lI_OptWeb = value;}}
    public int ID_Transportista { get { return lI_ID_Transportista; } set { lI_ID_Transportista = value; } }
    public int ID_ViaComunicacion { get { return lI_ID_ViaComunicacion; } set { lI_ID_ViaComunicacion = value; } }
    public int ID_PersonaUsuario { get { return lI_ID_PersonaUsuario; } set { lI_ID_PersonaUsuario = value; } }
    public string Tra_Descripcion { get { return lSt_Tra_Descripcion; } set { lSt_Tra_Descripcion = value; } }
    public string Tra_SCAC { get { return lSt_Tra_SCAC; } set { lSt_Tra_SCAC = value; } }
    public DateTime Tra_FechaRegistro { get { return lDt_Tra_FechaRegistro; } set { lDt_Tra_FechaRegistro = value; } }
    public string BasedeDatos { get { return this.BaseDeDatos; } set { this.BaseDeDatos = value; } }
    public int Tra_ClaveTransportistaDeCliente 
    {
        get { return m_Tra_ClaveTransportistaDeCliente; }
        set { m_Tra_ClaveTransportistaDeCliente = value; } 
    }
}
