/*
 * Loads kinship options for a combo box by running a stored procedure with the argument 0 on the
 * database named in BasedeDatos, which must be set first. The same DataSet field is filled and
 * returned on each call.
 */
using System.Data;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_Parentesco
/// </summary>
public class clsMELVIFEN_Cat_Parentesco
{
    //Acceso a Base de datos.
    string lSt_DataBase;
    DataAccess loData = new DataAccess();
    DataSet ds = new DataSet();

    public clsMELVIFEN_Cat_Parentesco()
    { }

    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_Parentesco 0";
        loData.GetData(ref ds);
        return ds;
    }

    #region Properties
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
    #endregion
}
