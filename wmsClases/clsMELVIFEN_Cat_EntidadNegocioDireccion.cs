/*
 * Builds stored-procedure calls for business-entity addresses as SQL text from the values held in
 * its properties, then runs them. Callers set the properties first and then call one method.
 * EntidadNegocioDireccion, the two Consulta methods and buscaPorReferencia hand the text to the
 * class's own DataAccess and return the shared DataSet. Guarda instead writes the text to the
 * inherited Sentencia and returns ExecConResultadoStd. Every text value passes through SqlTexto
 * before it is wrapped in quotes. The positional calls mostly send empty text and zero as they
 * are, while Guarda and buscaPorReferencia name each parameter and turn blanks and non-positive
 * numbers into NULL.
 */
using System;
using System.Web;
using System.Data;

/// <summary>
/// Descripción breve de clsMELVIFEN_Cat_EntidadNegocioDireccion
/// </summary>
public class clsMELVIFEN_Cat_EntidadNegocioDireccion : clsMELVIFEN_ClaseBase
{
    int lI_OptWeb;
    int lI_ID_EntidadNegocio;
    int lI_ID_EntidadNegocioDireccion;
    int lI_ID_EntidadNegocioPartner;
    int lI_ID_EntidadNegocioPartnerDireccion;
    int lI_ID_Estatus;
    int lI_ID_Zona;
    string lSt_ID_Pais;
    int lI_ID_Estado;
    int lI_ID_DelegacionMunicipio;
    int lI_ID_Colonia;
    int lI_ID_PersonaUsuario;
    DateTime lDt_End_FechaRegistro;
    int lI_End_Confirmado;
    
    string lSt_End_Pais;
    string lSt_End_Estado;
    string lSt_End_Ciudad;
    string lSt_End_Colonia;
    string lSt_End_Calle;
    string lSt_End_Numero;
    string lSt_End_CP;
    string lSt_End_Telefono;
    string lSt_End_Telefono2;
    string lSt_End_Telefono3;
    string lSt_End_NoCelular;
    string lSt_End_Fax;
    string lSt_End_Contacto;
    string lSt_End_Contacto2;
    string lSt_End_Contacto3;
    string lSt_End_ContactoTerciado;
    string lSt_End_Email;
    int lI_End_ForaneoLocal;
    string lSt_End_Referencia;
    string lSt_End_Area;
    string lSt_End_ZonaCliente;
    string lSt_End_InstruccionesEntrega;
    
    int lI_TipoBusqueda;
    
    string lSt_DataBase;
    /// <summary>
    /// This is the class's own database access object, used by every query method. Guarda does not
    /// use it and goes through the inherited Sentencia and ExecConResultadoStd instead.
    /// </summary>
    private DataAccess loData = new DataAccess();
    /// <summary>
    /// One DataSet is shared by all the query methods. Each passes it by ref to GetData and returns
    /// whatever this field holds afterwards, so keep or copy a result before running another query
    /// on the same instance.
    /// </summary>
    private DataSet ldsCatEN = new DataSet();

    /// <summary>
    /// It starts as an empty string. EntidadNegocioDireccion calls Trim on it with no null check,
    /// so setting End_ClaveAx to null makes that method throw.
    /// </summary>
    string vEnd_ClaveAx = "";
    /// <summary>
    /// It also starts empty. ConsultaEntidadNegocioDireccionClaveAx trims it directly and always
    /// sends it quoted, so an untouched instance sends ''.
    /// </summary>
    string vEne_RazonSocial = "";
    string lSt_Ene_Referencia;
    public clsMELVIFEN_Cat_EntidadNegocioDireccion()
    {
    }

    /// <summary>
    /// Doubles every single quote so the value can sit between the single quotes of a SQL string
    /// literal, e.g. x'y becomes x''y. Null comes back as null; the callers either replace it with
    /// an empty string first or let it concatenate as nothing.
    /// </summary>
    private static string SqlTexto(string valor)
    {
        return valor == null ? valor : valor.Replace("'", "''");
    }

    /// <summary>
    /// Runs sp_MELVIFEN_EntidadNegocioDireccion with positional arguments, so the order of the
    /// concatenated values must match the procedure's parameter order exactly. OptWeb comes from
    /// the property. Numbers go in unquoted, zero included. Every text value is trimmed, escaped
    /// and quoted, and null is sent as ''.
    /// </summary>
    public DataSet EntidadNegocioDireccion()
    {
        // The last argument calls ToString on End_InstruccionesEntrega with no null fallback, so
        // null is replaced by an empty string here first. The replacement stays on the property
        // after the call.
        if (End_InstruccionesEntrega == null) End_InstruccionesEntrega = "";
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "sp_MELVIFEN_EntidadNegocioDireccion " + OptWeb.ToString().Trim() + "," + ID_EntidadNegocio.ToString().Trim() + "," + ID_EntidadNegocioDireccion.ToString().Trim() + "," + ID_Estatus.ToString().Trim() + ",'" + SqlTexto((ID_Pais ?? "").Trim())
            + "'," + ID_Estado.ToString().Trim() + "," + ID_PersonaUsuario.ToString().Trim() + ",'" + SqlTexto((End_Calle ?? "").Trim()) + "','" + SqlTexto((End_CP ?? "").Trim()) + "','" + SqlTexto((End_Telefono ?? "").Trim()) + "','" + SqlTexto((End_Telefono2 ?? "").Trim()) + "',"
            + "'" + SqlTexto((End_Telefono3 ?? "").Trim()) + "','" + SqlTexto((End_NoCelular ?? "").Trim()) + "','" + SqlTexto((End_Fax ?? "").Trim()) + "','" + SqlTexto((End_Contacto ?? "").Trim()) + "','" + SqlTexto((End_Contacto2 ?? "").Trim()) + "','" + SqlTexto((End_Contacto3 ?? "").Trim()) + "',"
            + "'" + SqlTexto((End_Email ?? "").Trim()) + "','" + SqlTexto((End_Referencia ?? "").Trim()) + "'," + ID_EntidadNegocioPartner.ToString().Trim() + "," + ID_EntidadNegocioPartnerDireccion.ToString().Trim() + "," + ID_Zona.ToString().Trim() + ","
            + ID_DelegacionMunicipio.ToString().Trim() + "," + ID_Colonia.ToString().Trim() + "," + End_Confirmado.ToString().Trim() + ",'" + SqlTexto((End_Pais ?? "").Trim()) + "','" + SqlTexto((End_Estado ?? "").Trim()) + "','" + SqlTexto((End_Ciudad ?? "").Trim()) + "',"
            + "'" + SqlTexto((End_Colonia ?? "").Trim()) + "','" + SqlTexto((End_Numero ?? "").Trim()) + "','" + SqlTexto((End_ContactoTerciado ?? "").Trim()) + "'," + End_ForaneoLocal.ToString().Trim() + ",'" + SqlTexto((End_Area ?? "").Trim()) + "','" + SqlTexto((End_ZonaCliente ?? "").Trim()) + "'"
            + ",'" + SqlTexto(End_InstruccionesEntrega.ToString().Trim()) + "'";

        // End_ClaveAx is appended as one extra trailing argument only when it is non-blank. With
        // the default empty value the call ends after the End_InstruccionesEntrega argument;
        // End_ClaveAx = " C1 " adds ,'C1'.
        loData.Sentencia += (vEnd_ClaveAx.Trim().Length == 0 ? "" : ",'" + SqlTexto(vEnd_ClaveAx.Trim()) + "'");
                
        loData.GetData(ref ldsCatEN);
        return ldsCatEN;
    }

    public bool Guarda()
    {
        // End_ClaveAx and Ene_Referencia are left out of the call entirely when blank, rather than
        // sent as NULL. Every text test here checks for null before trimming, so null is accepted
        // in all of them.
        Sentencia = "sp_MELVIFEN_EntidadNegocioDireccion @OptWeb = 1"
            + ",@ID_EntidadNegocio = " + (ID_EntidadNegocio <= 0 ? "NULL" : ID_EntidadNegocio.ToString())
            + ",@ID_EntidadNegocioDireccion = " + (ID_EntidadNegocioDireccion <= 0 ? "NULL" : ID_EntidadNegocioDireccion.ToString())
            + ",@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString())
            + ",@ID_Pais = " + (ID_Pais == null || ID_Pais.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(ID_Pais.Trim()) + "'")
            + ",@ID_Estado = " + (ID_Estado <= 0 ? "NULL" : ID_Estado.ToString())
            + ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString())
            + ",@End_Calle = " + (End_Calle == null || End_Calle.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_Calle.Trim()) + "'")
            + ",@End_CP = " + (End_CP == null || End_CP.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_CP.Trim()) + "'")
            + ",@End_Telefono = " + (End_Telefono == null || End_Telefono.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_Telefono.Trim()) + "'")
            + ",@End_Telefono2 = " + (End_Telefono2 == null || End_Telefono2.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_Telefono2.Trim()) + "'")
            + ",@End_Telefono3 = " + (End_Telefono3 == null || End_Telefono3.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_Telefono3.Trim()) + "'")
            + ",@End_NoCelular = " + (End_NoCelular == null || End_NoCelular.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_NoCelular.Trim()) + "'")
            + ",@End_Fax = " + (End_Fax == null || End_Fax.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_Fax.Trim()) + "'")
            + ",@End_Contacto = " + (End_Contacto == null || End_Contacto.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_Contacto.Trim()) + "'")
            + ",@End_Contacto2 = " + (End_Contacto2 == null || End_Contacto2.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_Contacto2.Trim()) + "'")
            + ",@End_Contacto3 = " + (End_Contacto3 == null || End_Contacto3.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_Contacto3.Trim()) + "'")
            + ",@End_Email = " + (End_Email == null || End_Email.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_Email.Trim()) + "'")
            + ",@End_Referencia = " + (End_Referencia == null || End_Referencia.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_Referencia.Trim()) + "'")
            + ",@ID_EntidadNegocioPartner = " + (ID_EntidadNegocioPartner <= 0 ? "NULL" : ID_EntidadNegocioPartner.ToString())
            + ",@ID_EntidadNegocioPartnerDireccion = " + (ID_EntidadNegocioPartnerDireccion <= 0 ? "NULL" : ID_EntidadNegocioPartnerDireccion.ToString())
            + ",@ID_Zona = " + (ID_Zona <= 0 ? "NULL" : ID_Zona.ToString())
            + ",@ID_DelegacionMunicipio = " + (ID_DelegacionMunicipio <= 0 ? "NULL" : ID_DelegacionMunicipio.ToString())
            + ",@ID_Colonia = " + (ID_Colonia <= 0 ? "NULL" : ID_Colonia.ToString())
            + ",@End_Confirmado = " + (End_Confirmado <= 0 ? "NULL" : End_Confirmado.ToString())
            + ",@End_Pais = " + (End_Pais == null || End_Pais.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_Pais.Trim()) + "'")
            + ",@End_Estado = " + (End_Estado == null || End_Estado.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_Estado.Trim()) + "'")
            + ",@End_Ciudad = " + (End_Ciudad == null || End_Ciudad.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_Ciudad.Trim()) + "'")
            + ",@End_Colonia = " + (End_Colonia == null || End_Colonia.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_Colonia.Trim()) + "'")
            + ",@End_Numero = " + (End_Numero == null || End_Numero.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_Numero.Trim()) + "'")
            + ",@End_ContactoTerciado = " + (End_ContactoTerciado == null || End_ContactoTerciado.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_ContactoTerciado.Trim()) + "'")
            + ",@End_Area = " + (End_Area == null || End_Area.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_Area.Trim()) + "'")
            + ",@End_ZonaCliente = " + (End_ZonaCliente == null || End_ZonaCliente.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_ZonaCliente.Trim()) + "'")
            + ",@End_ForaneoLocal = " + (End_ForaneoLocal <= 0 ? "NULL" : End_ForaneoLocal.ToString())
            + ",@End_InstruccionesEntrega = " + (End_InstruccionesEntrega == null || End_InstruccionesEntrega.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_InstruccionesEntrega.Trim()) + "'")
            + (End_ClaveAx == null || End_ClaveAx.Trim().Length == 0 ? "" : ",@End_ClaveAx = '" + SqlTexto(End_ClaveAx.Trim()) + "'")
            + ((Ene_Referencia == null || Ene_Referencia.Trim().Length == 0 ? "" : ",@Ene_Referencia = '" + SqlTexto(Ene_Referencia.Trim())  + "'"));

        return ExecConResultadoStd();
    }

    /// <summary>
    /// Queries sp_MELVIFEN_ConsultaCatEntidadNegocioDireccion positionally with the address id, the
    /// entity id, the trimmed and escaped End_Calle (null sent as '') and TipoBusqueda. Zero ids
    /// are sent as 0.
    /// </summary>
    public DataSet ConsultaEntidadNegocioDireccion()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "sp_MELVIFEN_ConsultaCatEntidadNegocioDireccion " + ID_EntidadNegocioDireccion.ToString().Trim() + "," + ID_EntidadNegocio.ToString().Trim() + ",'" + SqlTexto((End_Calle ?? "").Trim()) + "'," + TipoBusqueda.ToString().Trim();
        loData.GetData(ref ldsCatEN);
        return ldsCatEN;                
    }

    /// <summary>
    /// Looks up by Ene_RazonSocial, always sent quoted, and End_ClaveAx, sent as NULL when blank.
    /// An untouched instance therefore sends '' and NULL. Neither value is null-checked, so null in
    /// either throws before the query runs.
    /// </summary>
    public DataSet ConsultaEntidadNegocioDireccionClaveAx()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "sp_MELVIFEN_ConsultaCatEntidadNegocioDireccionAx '" + SqlTexto(Ene_RazonSocial.Trim()) + "'," + (End_ClaveAx.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_ClaveAx.Trim()) + "'");
        loData.GetData(ref ldsCatEN);
        return ldsCatEN;        
    }

    public DataSet buscaPorReferencia()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_ConsultaCatEntidadNegocioDireccion "
            + "@ID_EntidadNegocio = " + (ID_EntidadNegocio <= 0 ? "NULL" : ID_EntidadNegocio.ToString())
            + ",@End_Referencia = " + (End_Referencia == null || End_Referencia.Trim().Length == 0 ? "NULL" : "'" + SqlTexto(End_Referencia.Trim()) + "'");
        loData.GetData(ref ldsCatEN);
        return ldsCatEN;        
    }

    #region SETS Y GETS

    /// <summary>
    /// Only EntidadNegocioDireccion reads this, as its first argument. Guarda ignores it and always
    /// sends 1.
    /// </summary>
    public int OptWeb
    {
        get { return lI_OptWeb; }
        set { lI_OptWeb = value; }
    }

    public int ID_EntidadNegocio
    {
        get { return lI_ID_EntidadNegocio; }
        set { lI_ID_EntidadNegocio = value; }
    }

    public int ID_EntidadNegocioDireccion
    {
        get { return lI_ID_EntidadNegocioDireccion; }
        set { lI_ID_EntidadNegocioDireccion = value; }
    }

    public int ID_EntidadNegocioPartner
    {
        get { return lI_ID_EntidadNegocioPartner; }
        set { lI_ID_EntidadNegocioPartner = value; }
    }

    public int ID_EntidadNegocioPartnerDireccion
    {
        get { return lI_ID_EntidadNegocioPartnerDireccion; }
        set { lI_ID_EntidadNegocioPartnerDireccion = value; }
    }

    public int ID_Estatus
    {
        get { return lI_ID_Estatus; }
        set { lI_ID_Estatus = value; }
    }

    public int ID_Zona
    {
        get { return lI_ID_Zona; }
        set { lI_ID_Zona = value; }
    }

    public string ID_Pais
    {
        get { return lSt_ID_Pais; }
        set { lSt_ID_Pais = value; }
    }

    public int ID_Estado
    {
        get { return lI_ID_Estado; }
        set { lI_ID_Estado = value; }
    }

    public int ID_DelegacionMunicipio
    {
        get { return lI_ID_DelegacionMunicipio; }
        set { lI_ID_DelegacionMunicipio = value; }
    }

    public int ID_Colonia
    {
        get { return lI_ID_Colonia; }
        set { lI_ID_Colonia = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }

    public DateTime End_FechaRegistro
    {
        get { return lDt_End_FechaRegistro; }
        set { lDt_End_FechaRegistro = value; }
    }

    /// <summary>
    /// EntidadNegocioDireccion sends it unchanged, while Guarda sends NULL when it is zero or less.
    /// </summary>
    public int End_Confirmado
    {
        get { return lI_End_Confirmado; }
        set { lI_End_Confirmado = value; }
    }

    public string End_Pais
    {
        get { return lSt_End_Pais; }
        set { lSt_End_Pais = value; }
    }

    public string End_Estado
    {
        get { return lSt_End_Estado; }
        set { lSt_End_Estado = value; }
    }

    public string End_Ciudad
    {
        get { return lSt_End_Ciudad; }
        set { lSt_End_Ciudad = value; }
    }

    public string End_Colonia
    {
        get { return lSt_End_Colonia; }
        set { lSt_End_Colonia = value; }
    }

    public string End_Calle
    {
        get { return lSt_End_Calle; }
        set { lSt_End_Calle = value; }
    }

    public string End_Numero
    {
        get { return lSt_End_Numero; }
        set { lSt_End_Numero = value; }
    }

    public string End_CP
    {
        get { return lSt_End_CP; }
        set { lSt_End_CP = value; }
    }

    public string End_Telefono
    {
        get { return lSt_End_Telefono; }
        set { lSt_End_Telefono = value; }
    }

    public string End_Telefono2
    {
        get { return lSt_End_Telefono2; }
        set { lSt_End_Telefono2 = value; }
    }

    public string End_Telefono3
    {
        get { return lSt_End_Telefono3; }
        set { lSt_End_Telefono3 = value; }
    }

    public string End_NoCelular
    {
        get { return lSt_End_NoCelular; }
        set { lSt_End_NoCelular = value; }
    }

    public string End_Fax
    {
        get { return lSt_End_Fax; }
        set { lSt_End_Fax = value; }
    }

    public string End_Contacto
    {
        get { return lSt_End_Contacto; }
        set { lSt_End_Contacto = value; }
    }

    public string End_Contacto2
    {
        get { return lSt_End_Contacto2; }
        set { lSt_End_Contacto2 = value; }
    }

    public string End_Contacto3
    {
        get { return lSt_End_Contacto3; }
        set { lSt_End_Contacto3 = value; }
    }

    public string End_ContactoTerciado
    {
        get { return lSt_End_ContactoTerciado; }
        set { lSt_End_ContactoTerciado = value; }
    }

    public string End_Email
    {
        get { return lSt_End_Email; }
        set { lSt_End_Email = value; }
    }

    /// <summary>
    /// Same handling as End_Confirmado: sent as is positionally, and as NULL by Guarda when zero or
    /// less.
    /// </summary>
    public int End_ForaneoLocal
    {
        get { return lI_End_ForaneoLocal; }
        set { lI_End_ForaneoLocal = value; }
    }

    public string End_Referencia
    {
        get { return lSt_End_Referencia; }
        set { lSt_End_Referencia = value; }
    }

    public string End_Area 
    {
        get { return lSt_End_Area; }
        set { lSt_End_Area = value; }
    }

    public string End_ZonaCliente 
    {
        get { return lSt_End_ZonaCliente; }
        set { lSt_End_ZonaCliente = value; }
    }

    public string End_InstruccionesEntrega
    {
        get { return lSt_End_InstruccionesEntrega; }
        set { lSt_End_InstruccionesEntrega = value; }
    }

    /// <summary>
    /// Backed by a field that starts as an empty string. When blank, it leaves off the trailing
    /// argument in EntidadNegocioDireccion and the named parameter in Guarda, and it sends NULL in
    /// ConsultaEntidadNegocioDireccionClaveAx.
    /// </summary>
    public string End_ClaveAx
    {
        get { return vEnd_ClaveAx; }
        set { vEnd_ClaveAx = value; }
    }

    public string Ene_RazonSocial
    {
        get { return vEne_RazonSocial; }
        set { vEne_RazonSocial = value; }
    }

    /// <summary>
    /// Used only as the last argument of ConsultaEntidadNegocioDireccion.
    /// </summary>
    public int TipoBusqueda
    {
        get { return lI_TipoBusqueda; }
        set { lI_TipoBusqueda = value; }
    }

    /// <summary>
    /// Reads and writes the inherited BaseDeDatos rather than a field of its own. The value the
    /// query methods copy into loData.DataBase is therefore the one the base class holds.
    /// </summary>
    public string BasedeDatos
    {
        get { return BaseDeDatos; }
        set { BaseDeDatos = value; }
    }

    public string Ene_Referencia
    {
        get { return this.lSt_Ene_Referencia; }
        set { this.lSt_Ene_Referencia = value; }
    }
    #endregion
}
