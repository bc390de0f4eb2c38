/*
 * Queries roles: CargaRoll filters by several properties passed as positional stored-procedure
 * arguments, and CargaRollGlobal lists the roles of one entity. Both run against BasedeDatos and
 * share the ldsCatRoll DataSet.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class clsMELVIFEN_Cat_Roll
{
    private int lI_ID_Roll ;
    private int lI_ID_Jerarquia;
    private int lI_ID_Giro ;
    private int lI_Rol_Estatus ;
    private int lI_Persona;
    private int lI_TipoBusqueda;
    private int lI_ID_PersonaUsuario;
    private int lI_ID_PersonaEntidad;

    private string lSt_Rol_Nombre;
    private string lSt_Rol_Nombre_EN_US;    
    private string lSt_DataBase;

    private DataAccess loData = new DataAccess();
    private DataSet ldsCatRoll = new DataSet();

    public clsMELVIFEN_Cat_Roll()
    {
    }

    /// <summary>
    /// The seven arguments are positional, so their order must match the procedure: ID_Roll,
    /// Rol_Estatus, quoted Rol_Nombre, TipoBusqueda, Persona, ID_PersonaUsuario, ID_PersonaEntidad.
    /// With every int at 0 and Rol_Nombre "Admin's", the command ends in 0,0,'Admin''s',0,0,0,0.
    /// ID_Jerarquia, ID_Giro and Rol_Nombre_EN_US are not sent.
    /// </summary>
    public DataSet CargaRoll()
    {
        int lID_PersonaEntidad = this.ID_PersonaEntidad;

        loData.DataBase = this.BasedeDatos;

        loData.Sentencia = "sp_MELVIFEN_RollConsulta "+this.ID_Roll.ToString().Trim() 
        			+ "," + this.Rol_Estatus.ToString().Trim() 
        			+ ",'" + (this.Rol_Nombre ?? "").ToString().Trim().Replace("'", "''") 
        			+ "'," + this.TipoBusqueda.ToString().Trim()
                    + "," + this.Persona.ToString().Trim()
                    + "," + this.ID_PersonaUsuario.ToString().Trim()
                    + "," + lID_PersonaEntidad.ToString().Trim();

        loData.GetData(ref ldsCatRoll);
        return ldsCatRoll;
    }

    public DataSet CargaRollGlobal()
    {
        loData.DataBase = this.BasedeDatos;

        // Only ID_PersonaEntidad is sent here.
        loData.Sentencia = "sp_MELVIFEN_RollConsultaGlobal " + this.ID_PersonaEntidad.ToString();
        loData.GetData(ref ldsCatRoll);
        return ldsCatRoll;
    }
   
    public int ID_Roll
    {
        get{ return lI_ID_Roll;}
        set { lI_ID_Roll = value; }
    }
    public int ID_Jerarquia
    {
        get { return lI_ID_Jerarquia; }
        set { lI_ID_Jerarquia = value; }
    }
    public int ID_Giro
    {
        get { return lI_ID_Giro; }
        set { lI_ID_Giro = value; }
    }
    public int Rol_Estatus
    {
        get { return lI_Rol_Estatus; }
        set { lI_Rol_Estatus = value; }
    }
    public int TipoBusqueda
    {
        get { return lI_TipoBusqueda; }
        set { lI_TipoBusqueda = value; }
    }
    public int Persona
    {
        get { return lI_Persona; }
        set { lI_Persona = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }
    public int ID_PersonaEntidad
    {
        get { return lI_ID_PersonaEntidad; }
        set { lI_ID_PersonaEntidad = value; }
    }

    public string Rol_Nombre
    {
        get { return lSt_Rol_Nombre; }
        set { lSt_Rol_Nombre = value; }
    }

    public string Rol_Nombre_EN_US
    {
        get { return lSt_Rol_Nombre_EN_US; }
        set { lSt_Rol_Nombre_EN_US = value; }
    }
    
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }



}
