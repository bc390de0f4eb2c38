/*
 * Loads the permission grid and the menu option lists for security screens from a set of stored
 * procedures, each given its arguments positionally from the class's properties. All methods run
 * against BasedeDatos and use the same ldsCatSeguridad DataSet, so a returned DataSet is the same
 * object passed to the next call.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class clsMELVIFEN_Cat_Seguridad
{
    private int lI_ID_Permiso ;
    private int lI_ID_Roll;
    private int lI_ID_Persona;
    private int lI_ID_Menu ;
    private int lI_ID_PersonaUsuario;
    private int lI_ID_PersonaEntidad;

    private string lSt_Per_Lectura;
    private string lSt_Per_Escritura;
    private string lSt_Per_Visible;
    private string lI_Opt;
    private string lSt_DataBase;

    private int lI_ID_Aplicacion;
    private int lI_ID_Modulo;
    private int lI_TipoBusqueda;

    private DataAccess loData = new DataAccess();
    private DataSet ldsCatSeguridad = new DataSet();

    public clsMELVIFEN_Cat_Seguridad()
    {
    }

    /// <summary>
    /// Sends ID_Persona, ID_Roll, ID_Aplicacion and ID_Modulo in that order; ids that were never
    /// set go as 0.
    /// </summary>
    public DataSet CargaSeguridadCab()
    {
        loData.DataBase = this.BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_SeguridadCab " + ID_Persona.ToString().Trim() + "," + ID_Roll.ToString().Trim() + "," + ID_Aplicacion.ToString().Trim() + "," + ID_Modulo.ToString().Trim();
        loData.GetData(ref ldsCatSeguridad);
        return ldsCatSeguridad;
    }

    /// <summary>
    /// Sends five ids and then four quoted texts, in the order ID_Persona, ID_Roll, ID_Aplicacion,
    /// ID_Modulo, ID_Menu, Per_Lectura, Per_Escritura, Per_Visible, Opt. The four strings must be
    /// set first, because calling ToString on a null string throws NullReferenceException; each is
    /// trimmed and has its quotes doubled, so " S " goes as 'S'.
    /// </summary>
    public DataSet CargaSeguridadCabEdit()
    {
        loData.DataBase = this.BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_SeguridadCabEdit " + this.ID_Persona.ToString().Trim() + "," +
        this.ID_Roll.ToString().Trim() + "," + this.ID_Aplicacion.ToString().Trim() + "," + this.ID_Modulo.ToString().Trim()
        + "," + this.ID_Menu.ToString().Trim() + ",'" + this.Per_Lectura.ToString().Trim().Replace("'", "''") + "','" + this.Per_Escritura.ToString().Trim().Replace("'", "''")
        + "','" + this.Per_Visible.ToString().Trim().Replace("'", "''") + "','" + this.Opt.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref ldsCatSeguridad);
        return ldsCatSeguridad;
    }


    /// <summary>
    /// Takes no arguments, so no property affects the result; the same holds for
    /// CargaSeguridadMenuPersona and CargaSeguridadMenuAplicacion.
    /// </summary>
    public DataSet CargaSeguridadMenuOpcion()
    {
        loData.DataBase = this.BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_SeguridadMenuOpcion";
        loData.GetData(ref ldsCatSeguridad);
        return ldsCatSeguridad;
    }


    public DataSet CargaSeguridadMenuPersona()
    {
        loData.DataBase = this.BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_SeguridadMenuPersona";
        loData.GetData(ref ldsCatSeguridad);
        return ldsCatSeguridad;
    }

    /// <summary>
    /// Argument order is ID_Roll, TipoBusqueda, ID_Persona, ID_PersonaUsuario, ID_PersonaEntidad;
    /// for example role 3, search type 1 and the rest unset give "3,1,0,0,0".
    /// </summary>
    public DataSet CargaSeguridadMenuPersonaRoll()
    {
        loData.DataBase = this.BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_SeguridadMenuPersonaRoll " + this.ID_Roll.ToString().Trim() + "," + this.TipoBusqueda.ToString().Trim()
                    + "," + this.ID_Persona.ToString().Trim() 
                    + "," + this.ID_PersonaUsuario.ToString().Trim() 
                    + "," + this.ID_PersonaEntidad.ToString().Trim();
        loData.GetData(ref ldsCatSeguridad);
        return ldsCatSeguridad;
    }

    public DataSet CargaSeguridadMenuAplicacion()
    {
        loData.DataBase = this.BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_SeguridadMenuAplicacion ";
        loData.GetData(ref ldsCatSeguridad);
        return ldsCatSeguridad;
    }

    /// <summary>
    /// Lists the modules of the application in ID_Aplicacion, so that property must be set before
    /// the call.
    /// </summary>
    public DataSet CargaSeguridadMenuModulo()
    {
        loData.DataBase = this.BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_SeguridadMenuModulo " + ID_Aplicacion.ToString();
        loData.GetData(ref ldsCatSeguridad);
        return ldsCatSeguridad;
    }

    /// <summary>
    /// ID_Permiso is held here but no method sends it.
    /// </summary>
    public int ID_Permiso
    {
        get{ return lI_ID_Permiso;}
        set { lI_ID_Permiso = value; }
    }
    public int ID_Roll
    {
        get { return lI_ID_Roll; }
        set { lI_ID_Roll = value; }
    }
    public int ID_Persona
    {
        get { return lI_ID_Persona; }
        set { lI_ID_Persona = value; }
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

    public int ID_Menu
    {
        get { return lI_ID_Menu; }
        set { lI_ID_Menu = value; }
    }
    public string Per_Lectura
    {
        get { return lSt_Per_Lectura; }
        set { lSt_Per_Lectura = value; }
    }
    public string Per_Escritura
    {
        get { return lSt_Per_Escritura; }
        set { lSt_Per_Escritura = value; }
    }
    public string Per_Visible
    {
        get { return lSt_Per_Visible; }
        set { lSt_Per_Visible = value; }
    }
    public string Opt
    {
        get { return lI_Opt; }
        set { lI_Opt = value; }
    }
    public int ID_Aplicacion
    {
        get{ return lI_ID_Aplicacion;}
        set { lI_ID_Aplicacion = value; }
    }
    public int ID_Modulo
    {
        get { return lI_ID_Modulo; }
        set { lI_ID_Modulo = value; }
    }
    public int TipoBusqueda
    {
        get { return lI_TipoBusqueda; }
        set { lI_TipoBusqueda = value; }
    }


    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }


} 
