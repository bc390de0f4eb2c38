/*
 * Reads additional-service records: CargaCombo lists them for a combo through a stored procedure
 * called with 1, and HabilitaCapturaServAd reads one row by ID_ServicioAdicional straight from the
 * table. Both run against BasedeDatos and share lds_ServicioAdicional. The property values are
 * only held; neither method maps rows back onto them.
 */
using System;
using System.Linq;
using System.Data;
using System.Web;

public class clsMELVIFEN_Cat_ServiciosAdicionales
{
    #region "Declaracion de variables para las propiedades"
    private int lIn_ID_ServicioAdicional;
    private int lIn_ID_PersonaUsuario;
    private string lSt_Sea_Descripcion;
    private bool lBol_Sea_IncluyeMonto;
    private bool lBol_Sea_IncluyePersona;
    private DateTime lDt_Sea_FechaRegistro;
    private string lSt_DataBase;
    #endregion
    #region "Propiedades"
    public int ID_ServicioAdicional { get { return lIn_ID_ServicioAdicional; } set { lIn_ID_ServicioAdicional = value; } }
    public int ID_PersonaUsuario { get { return lIn_ID_PersonaUsuario; } set { lIn_ID_PersonaUsuario = value; } }
    public string Sea_Descripcion { get { return lSt_Sea_Descripcion; } set { lSt_Sea_Descripcion = value; } }
    public bool Sea_IncluyeMonto { get { return lBol_Sea_IncluyeMonto; } set { lBol_Sea_IncluyeMonto = value; } }
    public bool Sea_IncluyePersona { get { return lBol_Sea_IncluyePersona; } set { lBol_Sea_IncluyePersona = value; } }
    public DateTime Sea_FechaRegistro { get { return lDt_Sea_FechaRegistro; } set { lDt_Sea_FechaRegistro = value; } }
    public string BasedeDatos { get { return lSt_DataBase; } set { lSt_DataBase = value; } }
    #endregion
    #region "Inicializacion"
    DataAccess oData = new DataAccess();
    DataSet lds_ServicioAdicional = new DataSet();
    #endregion
    #region "Constructor / Destructor"
    public clsMELVIFEN_Cat_ServiciosAdicionales()
    {

    }
    #endregion
    #region "Metodos"
    public DataSet CargaCombo()
    {
        oData.DataBase = this.BasedeDatos;
        oData.Sentencia = "Exec sp_MELVIFEN_ConsultaServiciosAdicionales 1";
        oData.GetData(ref lds_ServicioAdicional);
        return lds_ServicioAdicional;
    }

    /// <summary>
    /// Returns the whole table row so the caller can inspect its columns; an id with no match gives
    /// a table with no rows.
    /// </summary>
    public DataSet HabilitaCapturaServAd()
    {
        oData.DataBase = this.BasedeDatos;
        // WITH (NOLOCK) reads without taking shared locks, so it can see changes not yet
        // committed. The id is an int and goes in unquoted; an unset id looks up 0.
        oData.Sentencia = "select * from MELVIFEN_ServicioAdicional with (nolock) where id_servicioadicional=" + this.ID_ServicioAdicional.ToString();
        oData.GetData(ref lds_ServicioAdicional);
        return lds_ServicioAdicional;
    }
    #endregion

}
