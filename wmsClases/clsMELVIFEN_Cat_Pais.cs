/*
 * Queries the country catalog through one stored procedure. CargaPais sends the ID, the
 * description, the search type and the user ID. CargaCombo sends an empty ID and description,
 * search type 0, and the user ID. Only these four values reach the database; the other properties
 * hold values that no query reads. Both methods point the shared DataAccess at BasedeDatos and
 * fill and return the same DataSet field.
 */
using System;
using System.Data;

/// <summary>
/// clsMELVIFEN_Cat_Pais
/// </summary>
public class clsMELVIFEN_Cat_Pais
{
    #region Declaración y definición de variables internas
    private string lSt_ID_Pais;
    private int lI_ID_EstadoCapital;
    private string lSt_Pai_Clave;
    private string lSt_Pai_Descripcion;
    private string lSt_Pai_DescripcionLocal;
    private string lSt_Pai_Continente;
    private string lSt_Pai_Region;
    /// <summary>
    /// TipoBusqueda and ID_PersonaUsuario default to 0 and are sent as bare numbers, while the
    /// string fields default to null, which the queries turn into ''.
    /// </summary>
    private int lI_TipoBusqueda;
    private int lI_ID_PersonaUsuario;
    private string lSt_DataBase;
    #endregion
    //Acceso a Base de datos.
    DataAccess loData = new DataAccess();
    //Manejadores de Dataset
    DataSet ldsCatPais = new DataSet();

    #region Declaración del constructor predeterminado
    public clsMELVIFEN_Cat_Pais()
	{
	}
    #endregion

    #region Declaración y desarrollo de métodos
    public DataSet CargaPais()
    {
        if (this.ID_PersonaUsuario == 1)
        {
            loData.DataBase = BasedeDatos;
            // The ID and description are null-guarded, trimmed and have their quotes doubled. With
            // ID_Pais "ab", Pai_Descripcion null, TipoBusqueda 2 and ID_PersonaUsuario 5, the
            // statement is "sp_MELVIFEN_PaisConsulta 'ab','',2,5".
            loData.Sentencia = "sp_MELVIFEN_PaisConsulta " + "'" + (this.ID_Pais ?? "").Trim().Replace("'", "''") + "'" + "," + "'" + (this.Pai_Descripcion ?? "").Trim().Replace("'", "''") + "'" + ","
                                + this.TipoBusqueda.ToString().Trim() + "," + this.ID_PersonaUsuario.ToString().Trim();
            loData.GetData(ref ldsCatPais);
        }
        else
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "sp_MELVIFEN_PaisConsulta " + "'" + (this.ID_Pais ?? "").Trim().Replace("'", "''") + "'" + "," + "'" + (this.Pai_Descripcion ?? "").Trim().Replace("'", "''") + "'" + ","
                                + this.TipoBusqueda.ToString().Trim() + "," + this.ID_PersonaUsuario.ToString().Trim();
            loData.GetData(ref ldsCatPais);
        }

        return ldsCatPais;

    }

    public DataSet CargaCombo()
    {
        if (this.ID_PersonaUsuario == 1)
        {
            loData.DataBase = BasedeDatos;
            // An empty ID and description with search type 0 leave only the user ID variable; user
            // 5 gives "sp_MELVIFEN_PaisConsulta '','',0,5".
            loData.Sentencia = "sp_MELVIFEN_PaisConsulta '','',0," + this.ID_PersonaUsuario.ToString().Trim();
            loData.GetData(ref ldsCatPais);
        }
        else
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "sp_MELVIFEN_PaisConsulta '','',0," + this.ID_PersonaUsuario.ToString().Trim();
            loData.GetData(ref ldsCatPais);
        }

        return ldsCatPais;
    }
    #endregion
    #region Declaración e implementación de propiedades
     public string ID_Pais
     {
        get { return lSt_ID_Pais; }
        set { lSt_ID_Pais = value; }
     }
     public int ID_EstadoCapital
     {
         get { return lI_ID_EstadoCapital; }
         set { lI_ID_EstadoCapital = value; }
     }
     public string Pai_Clave
     {
         get { return lSt_Pai_Clave; }
         set { lSt_Pai_Clave = value; }
     }
     public string Pai_Descripcion
     {
         get { return lSt_Pai_Descripcion; }
         set { lSt_Pai_Descripcion = value; }
     }
     public string Pai_DescripcionLocal
     {
         get { return lSt_Pai_DescripcionLocal; }
         set { lSt_Pai_DescripcionLocal = value; }
     }
     public string Pai_Continente
     {
         get { return lSt_Pai_Continente; }
         set { lSt_Pai_Continente = value; }
     }
     public string Pai_Region
     {
         get { return lSt_Pai_Region; }
         set { lSt_Pai_Region = value; }
     }
     public int TipoBusqueda
     {
         get { return lI_TipoBusqueda; }
         set { lI_TipoBusqueda = value; }
     }
     public int ID_PersonaUsuario
     {
         get { return lI_ID_PersonaUsuario; }
         set { lI_ID_PersonaUsuario = value; }
     }
     public string BasedeDatos
     {
         get { return lSt_DataBase; }
         set { lSt_DataBase = value; }
     }
    #endregion
}
