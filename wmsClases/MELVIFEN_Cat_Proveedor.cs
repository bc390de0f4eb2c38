/*
 * Queries supplier records on top of the person fields it inherits, and checks whether a tax ID is
 * already registered. Each method picks its database differently: CargaRSProveedor uses
 * BasedeDatos, ConsultaProveedor uses the session's "sBase" through the inherited query helpers,
 * and VerificaRFC uses its own lS_BaseDeDatos, so callers must set the matching one.
 */
using System;
using System.Data;
using System.Web;

public class clsMELVIFEN_Cat_Proveedor : clsMELVIFEN_Cat_Persona
{
    #region "Instancias"
    DataAccess loData = new DataAccess();
    #endregion

    #region "Constructores y Destructor"
    public clsMELVIFEN_Cat_Proveedor()
    {

    }
    #endregion

    #region "Metodos Principales"
    public DataSet CargaRSProveedor()
    {
        lProv = new clsMELVIFEN_Cat_Proveedor();
        ldsProveedor = new DataSet();
        loData.Sentencia = "Execute sp_MELVIFEN_ConsultaPersona @ID_Persona = '" + this.ID_Persona + "'," +
        "@RazonSocial = '" + (this.Per_RazonSocial ?? "").Replace("'", "''") + "',@Sistemas = " + this.ID_PersonaUsuario;           
        loData.DataBase = this.BasedeDatos;       
        loData.GetData(ref ldsProveedor);
        return ldsProveedor;
    }

    /// <summary>
    /// Each parameter is built by the inherited validarParametro, whose last argument marks the
    /// text values, and the joined text passes through RemoverUltimaComa before GeneraSet runs it.
    /// </summary>
    public DataSet ConsultaProveedor()
    {
        this.BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();        
        Sentencia  = "Execute sp_MELVIFEN_Proveedor "+validarParametro("@ID_Persona",ID_Persona.ToString(),false)+
                      validarParametro("@RazonSocial",Per_RazonSocial,true)+
                      validarParametro("@NombreCompleto",Per_Nombre,true)+
                      validarParametro("@Clave",Per_NumeroEmpleado,true)+
                      validarParametro("@ID_Estatus",ID_Estatus.ToString(),false)+
                      validarParametro("@ID_EntidadNegocioTipo", ID_EntidadNegocioTipo.ToString(), false);

        Sentencia = RemoverUltimaComa(Sentencia);
        return GeneraSet();
    }

    /// <summary>
    /// Fills the same ldsProveedor field that CargaRSProveedor uses; a null RFC is sent as an empty
    /// string and its quotes are doubled.
    /// </summary>
    public DataSet VerificaRFC()
    {
        loData.DataBase = lS_BaseDeDatos;
        loData.Sentencia = "Execute sp_MELVIFEN_VerificaProveedor @RFC = '" + (Proveedor_RFC ?? "").Replace("'", "''") + "'";
        loData.GetData(ref ldsProveedor);
        return ldsProveedor;
    }
    #endregion

    #region "Propiedades"
    public string Proveedor_RFC
    {
        get { return _lS_proveedor_RFC; }
        set { _lS_proveedor_RFC = value; }
    }
    public string lS_BaseDeDatos
    {
        get { return _lS_BaseDeDatos; }
        set { _lS_BaseDeDatos = value; }
    }

    public int ID_EntidadNegocioTipo { get; set; }
    #endregion

    #region "Variables Globales de la Clase"
    DataSet ldsProveedor;
    clsMELVIFEN_Cat_Persona lProv;
    string _lS_proveedor_RFC;
    string _lS_BaseDeDatos;
    #endregion
}
