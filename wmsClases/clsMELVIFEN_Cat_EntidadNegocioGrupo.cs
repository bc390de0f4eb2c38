/*
 * Wraps the business-entity group procedures. Each method copies BasedeDatos into its DataAccess,
 * builds an execute statement from its argument or the properties, fills a DataSet and returns it.
 * The database name lives in a field of this class, since there is no base class.
 */
using System;
using System.Web;
using System.Data;

/// <summary>
/// Descripción breve de clsMELVIFEN_Cat_EntidadNegocioGrupo
/// </summary>
public class clsMELVIFEN_Cat_EntidadNegocioGrupo
{
    int lI_ID_EntidadNegocioGrupo;
    int lI_ID_EntidadNegocio;
    int lI_ID_PersonaUsuario;

    string lSt_Eng_Descripcion;
    DateTime lDt_Eng_FechaRegistro;

    int lI_TipoBusqueda;
    
    string lSt_BasedeDatos;

    string lSt_Eng_Nombre;

    private DataAccess loData = new DataAccess();
    /// <summary>
    /// Only CargaEntidadNegocioGrupo uses this DataSet; the other four methods fill and return
    /// ldsEntidadNegocioGrupo.
    /// </summary>
    private DataSet dsEntidadNegG = new DataSet();
    private DataSet ldsEntidadNegocioGrupo = new DataSet();

    public clsMELVIFEN_Cat_EntidadNegocioGrupo()
    {
    }

    private static string SqlTexto(string valor)
    {
        return valor == null ? valor : valor.Replace("'", "''");
    }

    /// <summary>
    /// Sends the search text, trimmed, escaped and quoted, as the only argument. Busqueda must not
    /// be null, because Trim is called on it directly.
    /// </summary>
    public DataSet CargaGrid(string Busqueda)
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_MELVIFEN_CargaGridEntidadNegocioGrupo " + "'" + SqlTexto(Busqueda.Trim()) + "'";
        loData.GetData(ref ldsEntidadNegocioGrupo);
        return ldsEntidadNegocioGrupo;
    }
    /// <summary>
    /// Calls sp_MELVIFEN_GuardaEntidadNegocioGrupo with the group id, the user id and Eng_Nombre.
    /// The ids are concatenated as plain numbers. The name is escaped but not trimmed, and a null
    /// name concatenates as nothing, giving ''.
    /// </summary>
    public DataSet GuardaMaterialPeligroso()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_MELVIFEN_GuardaEntidadNegocioGrupo " + ID_EntidadNegocioGrupo + "," + ID_PersonaUsuario + ",'" + SqlTexto(Eng_Nombre) + "'";
        loData.GetData(ref ldsEntidadNegocioGrupo);
        return ldsEntidadNegocioGrupo;
    }
    public DataSet CargaDatos()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_MELVIFEN_EntidadNegocioGrupoCargaDatos " + ID_EntidadNegocioGrupo;
        loData.GetData(ref ldsEntidadNegocioGrupo);
        return ldsEntidadNegocioGrupo;
    }
    /// <summary>
    /// Runs the same procedure as CargaEntidadNegocioGrupo with fixed values. This matches that
    /// method called with both ids and the user id at 0, an empty description and TipoBusqueda 1.
    /// </summary>
    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "execute sp_MELVIFEN_ConsultaCatEntidadNegocioGrupo 0,0,'',1,0";
        loData.GetData(ref ldsEntidadNegocioGrupo);
        return ldsEntidadNegocioGrupo;
    }

    /// <summary>
    /// Passes the group id, entity id, description, TipoBusqueda and user id in that positional
    /// order. Eng_Descripcion must be set first, since ToString and Trim are called on it with no
    /// null check.
    /// </summary>
    public DataSet CargaEntidadNegocioGrupo()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "sp_MELVIFEN_ConsultaCatEntidadNegocioGrupo " + ID_EntidadNegocioGrupo.ToString().Trim() + "," + ID_EntidadNegocio.ToString().Trim() + ",'" + SqlTexto(Eng_Descripcion.ToString().Trim()) + "'," + TipoBusqueda.ToString().Trim() + "," + ID_PersonaUsuario.ToString().Trim();
        loData.GetData(ref dsEntidadNegG);

        return dsEntidadNegG;
    }
    #region SETS Y GETS
    public int ID_EntidadNegocioGrupo
    {
        get { return lI_ID_EntidadNegocioGrupo; }
        set { lI_ID_EntidadNegocioGrupo = value; }
    }

    public int ID_EntidadNegocio
    {
        get { return lI_ID_EntidadNegocio; }
        set { lI_ID_EntidadNegocio = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }

    public string Eng_Descripcion
    {
        get { return lSt_Eng_Descripcion; }
        set { lSt_Eng_Descripcion = value; }
    }

    public DateTime Eng_FechaRegistro
    {
        get { return lDt_Eng_FechaRegistro; }
        set { lDt_Eng_FechaRegistro = value; }
    }

    public int TipoBusqueda
    {
        get { return lI_TipoBusqueda; }
        set { lI_TipoBusqueda = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_BasedeDatos; }
        set { lSt_BasedeDatos = value; }
    }

    public string Eng_Nombre
    {
        get { return lSt_Eng_Nombre; }
        set { lSt_Eng_Nombre = value; }
    }
    #endregion
}
