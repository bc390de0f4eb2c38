/*
 * Loads a catalog for a combo box by running the fixed stored procedure
 * sp_MELVIFEN_ConsultaCatGenero through a DataAccess instance and returning the DataSet it fills.
 * BasedeDatos must be set before CargaComboGenero runs, because each call copies it into the data
 * access object. Id_Genero and Gen_Descripcion only hold values and are not sent with the query.
 */
using System.Data;

public class clsMELVIFEN_Cat_Genero : clsMELVIFEN_ClaseBase
{
    #region variable local
    private int lI_Id_Genero;
    private string lSt_Gen_Descripcion;

    private string lSt_DataBase;
    private DataAccess loData = new DataAccess();

    /// <summary>
    /// Each call passes this field by ref to GetData and then returns it, so no new DataSet is
    /// created per call.
    /// </summary>
    private System.Data.DataSet dsGenero = new System.Data.DataSet();
    #endregion


    #region constructor
    public clsMELVIFEN_Cat_Genero()
    { }
    #endregion

    #region metodo
    public System.Data.DataSet CargaComboGenero()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ConsultaCatGenero";
        loData.GetData(ref dsGenero);
        return dsGenero;
    }
    #endregion


    #region propiedades
    public int Id_Genero
    {
        get
        {
            return lI_Id_Genero;
        }
        set
        {
            lI_Id_Genero = value;
        }
    }

    public string Gen_Descripcion
    {
        get
        {
            return lSt_Gen_Descripcion;
        }
        set
        {
            lSt_Gen_Descripcion = value;
        }
    }

    public string BasedeDatos
    {
        get
        {
            return lSt_DataBase;
        }
        set
        {
            lSt_DataBase = value;
        }
    }
    #endregion
}
