/*
 * Reads and edits the status catalog on top of clsMELVIFEN_ClaseBase: each method writes one
 * stored-procedure call into Sentencia and returns what GeneraSet gives back. Callers fill the
 * properties first, because every query reads them at call time. The caller picks the database
 * through BasedeDatos, which writes straight to the inherited BaseDeDatos field. The read methods
 * cover the plain, global, per-procedure and door-status combos plus a lookup by id and name, and
 * GuardaEstatus sends the full edit set.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class clsMELVIFEN_Cat_Estatus : clsMELVIFEN_ClaseBase
{
    public clsMELVIFEN_Cat_Estatus()
    {
    }

    int lI_ID_Estatus;
    int lI_ID_PersonaEntidad;
    int lI_ID_PersonaUsuario;
    int lI_ID_Giro;
    int lI_ID_VehiculoTipo;
    int lI_ID_Procedimiento;
    int lI_ID_EstatusResponsable;
    /// <summary>
    /// Sent as the first positional argument by CargaCombo and CargaComboGlobal.
    /// </summary>
    int lI_Tipo;
    string lSt_Est_Nombre;
    string lSt_Est_Nombre_ES_US;
    string lSt_Est_CodigoCliente;
    string lSt_Est_Grupo;
    string lSt_Est_Grupo_ES_US;
    string lSt_Est_CodigoClienteA;
    string lSt_Est_Alias;
    string lSt_Est_Alias_ES_US;
    string lSt_Est_Detecta;
    string lSt_Est_Libera;
    int lI_ID_EstatusTipo;
    int lI_Est_DetieneAlerta;
    int lI_Est_DetieneAlertaTiempo;
    
    DateTime lDt_Est_FechaRegistro;


    public System.Data.DataSet CargaCombo()
    {
        // Positional call: Tipo comes first, then the fixed values -88888 and an empty string, the
        // same tail that CargaComboGlobal uses.
        Sentencia = "Exec sp_MELVIFEN_ConsultaCatEstatus " + Tipo + ",-88888,''"; 
        return GeneraSet();
    }
    public System.Data.DataSet CargaComboXProcedimiento()
    {
        // Uses named parameters, so only ID_Procedimiento varies; with ID_Procedimiento set to 7,
        // the text ends with "@ID_Procedimiento = 7".
        Sentencia = "Exec sp_MELVIFEN_ConsultaCatEstatus @ParaCombo = 4 ,@id_Estatus = null ,@Descripcion  = null ,@ID_Procedimiento = " + ID_Procedimiento;
        return GeneraSet();
    }
    public System.Data.DataSet CargaComboGlobal()
    {
        Sentencia = "Exec sp_MELVIFEN_ConsultaCatEstatusGlobal " + Tipo + ",-88888,''";
        return GeneraSet();
    }

    public System.Data.DataSet CargaEstatus()
    {
        // Est_Nombre must be set first, because a null string makes ToString throw. Single quotes
        // are doubled so the name stays inside its literal; for example, O'Neil becomes 'O''Neil'.
        Sentencia = "Exec sp_MELVIFEN_EstatusCab " + ID_Estatus.ToString().Trim() + ",'" + Est_Nombre.ToString().Trim().Replace("'", "''") + "'";
        return GeneraSet();
    }
    public System.Data.DataSet GuardaEstatus()
    {
        // Builds fifteen positional arguments, and their order must match the procedure:
        // ID_Estatus, ID_PersonaUsuario, ID_EstatusResponsable, Est_Nombre, ID_EstatusTipo,
        // Est_Nombre_ES_US, Est_CodigoCliente, Est_Grupo, Est_Grupo_ES_US, Est_CodigoClienteA,
        // Est_DetieneAlertaTiempo, Est_Alias, Est_Alias_ES_US, Est_Detecta, Est_Libera.
        Sentencia = "Exec sp_MELVIFEN_EstatusCabEdit " + ID_Estatus.ToString().Trim() + "," + ID_PersonaUsuario.ToString().Trim() + "," + ID_EstatusResponsable.ToString().Trim() + ",'";
        // Every string argument goes in quoted, with its single quotes doubled. Each string
        // property must be non-null before the call, because the backing fields start as null and
        // ToString on null throws.
        Sentencia = Sentencia + Est_Nombre.ToString().Trim().Replace("'", "''") + "'," + ID_EstatusTipo.ToString().Trim() + ",'" + Est_Nombre_ES_US.ToString().Trim().Replace("'", "''") + "','"+Est_CodigoCliente.ToString().Trim().Replace("'", "''") + "','";
        Sentencia = Sentencia + Est_Grupo.ToString().Trim().Replace("'", "''") + "','" + Est_Grupo_ES_US.ToString().Trim().Replace("'", "''") + "','" + Est_CodigoClienteA.ToString().Trim().Replace("'", "''") + "'," + Est_DetieneAlertaTiempo.ToString().Trim() + ",'";
        Sentencia = Sentencia + Est_Alias.ToString().Trim().Replace("'", "''") + "','" + Est_Alias_ES_US.ToString().Trim().Replace("'", "''") + "','" + Est_Detecta.ToString().Trim().Replace("'", "''") + "','" + Est_Libera.ToString().Trim().Replace("'", "''") + "'";
        
        return GeneraSet();
    }

    public System.Data.DataSet CargarComboEstatusPuertas()
    {
        Sentencia = "Exec sp_MELVIFEN_Puerta_ConsultaEstatus ";
        return GeneraSet();
    }
    public int ID_Estatus
    {
        set { lI_ID_Estatus = value; }
        get { return lI_ID_Estatus; }
    }
    public int ID_PersonaEntidad
    {
        set { lI_ID_PersonaEntidad = value; }
        get { return lI_ID_PersonaEntidad; }
    }
    public int ID_PersonaUsuario
    {
        set { lI_ID_PersonaUsuario = value; }
        get { return lI_ID_PersonaUsuario; }
    }
    public int ID_Giro
    {
        set { lI_ID_Giro = value; }
        get { return lI_ID_Giro;}
    }
    public int ID_Procedimiento {
        set { lI_ID_Procedimiento = value; }
        get { return lI_ID_Procedimiento; }
    }

    public int ID_VehiculoTipo {
        set { lI_ID_VehiculoTipo = value; }
        get { return lI_ID_VehiculoTipo; } 
    }
    public int ID_EstatusResponsable {
        set { lI_ID_EstatusResponsable = value; }
        get { return lI_ID_EstatusResponsable; }
    } 
    public string Est_Nombre
    {
        set { lSt_Est_Nombre = value; }
        get { return lSt_Est_Nombre; }
    }
    public int ID_EstatusTipo
    {
        set { lI_ID_EstatusTipo = value; }
        get { return lI_ID_EstatusTipo; }
    }
    public string Est_Nombre_ES_US
    {
        set { lSt_Est_Nombre_ES_US = value; }
        get { return lSt_Est_Nombre_ES_US; }
    }

    public string Est_CodigoCliente
    {
        set { lSt_Est_CodigoCliente = value; }
        get { return lSt_Est_CodigoCliente; }
    }
    public string Est_Grupo
    {
        set { lSt_Est_Grupo = value; }
        get { return lSt_Est_Grupo; }
    }
    public string Est_Grupo_ES_US
    {
        set { lSt_Est_Grupo_ES_US = value; }
        get { return lSt_Est_Grupo_ES_US; }
    }

    public string Est_CodigoClienteA
    {
        set { lSt_Est_CodigoClienteA = value; }
        get { return lSt_Est_CodigoClienteA; }
    }
    public int Est_DetieneAlerta
    {
        set { lI_Est_DetieneAlerta = value; }
        get { return lI_Est_DetieneAlerta; }
    }
    public int Est_DetieneAlertaTiempo
    {
        set { lI_Est_DetieneAlertaTiempo = value; }
        get { return lI_Est_DetieneAlertaTiempo; }
    }
    public string Est_Alias
    {
        set { lSt_Est_Alias = value; }
        get { return lSt_Est_Alias; }
    }
    public string Est_Alias_ES_US
    {
        set { lSt_Est_Alias_ES_US = value; }
        get { return lSt_Est_Alias_ES_US; }
    }
    public string Est_Detecta
    {
        set { lSt_Est_Detecta = value; }
        get { return lSt_Est_Detecta; }
    }
    public string Est_Libera
    {
        set { lSt_Est_Libera = value; }
        get { return lSt_Est_Libera; }
    }
    public DateTime Est_FechaRegistro
    {
        set { lDt_Est_FechaRegistro = value; }
        get { return lDt_Est_FechaRegistro; }
    }
    /// <summary>
    /// Exposes the inherited BaseDeDatos field under this name, so setting it here changes the
    /// database name held by the base class, which none of the query methods set themselves.
    /// </summary>
    public string BasedeDatos
    {
        set { BaseDeDatos = value; }
        get { return BaseDeDatos; }
    }
    public int Tipo
    {
        set { lI_Tipo = value; }
        get { return lI_Tipo; }
    }

}
