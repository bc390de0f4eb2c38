/*
 * Builds two stored procedure calls from the instance's properties and returns the DataSet that
 * the DataAccess object fills. CargaPersonaVehiculo sends the record ID, the Vit_Descripcion and
 * Vit_VECO texts, the operator text and the user. GuardaPersonaVehiculo sends only integer IDs and
 * a status. Both reuse one DataAccess object and one DataSet field.
 */
using System;
using System.Data;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_PersonaVehiculo
/// </summary>
public class clsMELVIFEN_Cat_PersonaVehiculo
{
    #region Propiedades
    /// <summary>
    /// None of these fields has an initializer, so the integers default to 0 and the strings to
    /// null.
    /// </summary>
    int lI_ID_PersonaVehiculo;
    int lI_ID_PersonaOperador;
    int lI_ID_Vehiculo;
    int lI_ID_PersonaUsuario;
    DateTime lDt_Pve_FechaRegistro;

    string lSt_PersonaOperador;
    string lSt_PersonaUsuario;
    string lSt_Vit_Descripcion;
    string lSt_Vit_VECO;

    int lI_TipoBusqueda;
    string lSt_BasedeDatos;
    int lI_ID_Estatus;


    DataAccess loData = new DataAccess();
    DataSet ldsPersonaVehiculo = new DataSet();
    #endregion
    public clsMELVIFEN_Cat_PersonaVehiculo()
    {
    }
    public DataSet CargaPersonaVehiculo()
    {        
        loData.DataBase = BasedeDatos;
        // Vit_Descripcion, Vit_VECO and PersonaOperador must be set before this call, because a
        // null one throws NullReferenceException at ToString. Text values are quoted with their
        // quotes doubled. For example, ID 0, texts a, b and ab'c, and user 9 give:
        // sp_MELVIFEN_PersonaVehiculoCab 0,'a','b','ab''c',9.
        loData.Sentencia = "sp_MELVIFEN_PersonaVehiculoCab " + ID_PersonaVehiculo.ToString().Trim() +
            ",'" + Vit_Descripcion.ToString().Trim().Replace("'", "''") + "','" + Vit_VECO.ToString().Trim().Replace("'", "''") + "'," +
            "'" + PersonaOperador.ToString().Trim().Replace("'", "''") + "'," + ID_PersonaUsuario.ToString().Trim();
    
        loData.GetData(ref ldsPersonaVehiculo);
        return ldsPersonaVehiculo;
    }

    public DataSet GuardaPersonaVehiculo()
    {
        loData.DataBase = BasedeDatos;
        // Only integers are sent, in the order record, operator, vehicle, user, status, so nothing
        // needs quoting. For example, 4, 2, 7, 9 and 1 give: sp_MELVIFEN_PersonaVehiculoCabEdit
        // 4,2,7,9,1. Neither statement in this class starts with EXEC, which SQL Server allows
        // only while the call is the first statement of the batch.
        loData.Sentencia = "sp_MELVIFEN_PersonaVehiculoCabEdit " +ID_PersonaVehiculo.ToString().Trim() + "," +ID_PersonaOperador.ToString().Trim() +
            "," + ID_Vehiculo.ToString().Trim() + "," + ID_PersonaUsuario.ToString().Trim() + "," + ID_Estatus.ToString().Trim();
        loData.GetData(ref ldsPersonaVehiculo);
        return ldsPersonaVehiculo;
    }

    #region Propiedades
    public int ID_PersonaVehiculo
    {
        get { return lI_ID_PersonaVehiculo; }
        set { lI_ID_PersonaVehiculo = value; }
    }
    public int ID_PersonaOperador
    {
        get { return lI_ID_PersonaOperador; }
        set { lI_ID_PersonaOperador = value; }
    }
    public int ID_Vehiculo
    {
        get { return lI_ID_Vehiculo; }
        set { lI_ID_Vehiculo = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }
    public DateTime Pve_FechaRegistro
    {
        get { return lDt_Pve_FechaRegistro; }
        set { lDt_Pve_FechaRegistro = value; }
    }

    public string PersonaOperador
    {
        get { return lSt_PersonaOperador; }
        set { lSt_PersonaOperador = value; }
    }
    public string PersonaUsuario
    {
        get { return lSt_PersonaUsuario; }
        set { lSt_PersonaUsuario = value; }
    }
    public string Vit_Descripcion
    {
        get { return lSt_Vit_Descripcion; }
        set { lSt_Vit_Descripcion = value; }
    }
    public string Vit_VECO
    {
        get { return lSt_Vit_VECO; }
        set { lSt_Vit_VECO = value; }
    }

    public int TipoBusqueda
    {
        get { return lI_TipoBusqueda; }
        set { lI_TipoBusqueda = value; }
    }
    public int ID_Estatus
    {
        get { return lI_ID_Estatus; }
        set { lI_ID_Estatus = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_BasedeDatos; }
        set { lSt_BasedeDatos = value; }
    }
    #endregion
}
