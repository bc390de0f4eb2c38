/*
 * Reads business-entity types. CargaEntidadNegocioTipo copies BasedeDatos into its DataAccess,
 * calls sp_MELVIFEN_ConsultaCatEntidadNegocioTipo with values from the properties and returns the
 * filled DataSet.
 */
using System;
using System.Web;
using System.Data;

/// <summary>
/// Descripción breve de clsMELVIFEN_Cat_EntidadNegocioTipo
/// </summary>
public class clsMELVIFEN_Cat_EntidadNegocioTipo
{
    int lI_ID_EntidadNegocioTipo;
    int lI_ID_PersonaUsuario;

    string lSt_Ent_Nombre;
    DateTime lDt_Ent_FechaRegistro;

    int lI_TipoBusqueda;
    string lSt_BasedeDatos;

    private DataAccess loData = new DataAccess();
    private DataSet dsEntidadNegT = new DataSet();

    public clsMELVIFEN_Cat_EntidadNegocioTipo()
    {
    }

    private static string SqlTexto(string valor)
    {
        return valor == null ? valor : valor.Replace("'", "''");
    }

    /// <summary>
    /// Arguments go positionally as type id, name, TipoBusqueda and user id. Numbers are unquoted;
    /// the name is trimmed, escaped and quoted. Ent_Nombre must be non-null, because ToString is
    /// called on it directly. For example, id 0, name "A", TipoBusqueda 2 and user 7 produce
    /// arguments 0,'A',2,7.
    /// </summary>
    public DataSet CargaEntidadNegocioTipo()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "sp_MELVIFEN_ConsultaCatEntidadNegocioTipo " + ID_EntidadNegocioTipo.ToString().Trim() + ",'" + SqlTexto(Ent_Nombre.ToString().Trim()) + "'," + TipoBusqueda.ToString().Trim() + "," + ID_PersonaUsuario.ToString().Trim();
        loData.GetData(ref dsEntidadNegT);

        return dsEntidadNegT;
    }
    #region SETS Y GETS
    public int ID_EntidadNegocioTipo
    {
        get { return lI_ID_EntidadNegocioTipo; }
        set { lI_ID_EntidadNegocioTipo = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }

    public string Ent_Nombre
    {
        get { return lSt_Ent_Nombre; }
        set { lSt_Ent_Nombre = value; }
    }

    public DateTime Ent_FechaRegistro
    {
        get { return lDt_Ent_FechaRegistro; }
        set { lDt_Ent_FechaRegistro = value; }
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
    #endregion
}
