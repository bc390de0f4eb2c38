/*
 * Loads the department list for a combo by running the department procedure with argument 0
 * against BasedeDatos and returning the DataSet that GetData fills.
 */
using System.Data;

public class clsMELVIFEN_Cat_Departamento
{
    private string lSt_DataBase;

    private DataSet ds = new System.Data.DataSet();
    private DataAccess loData = new DataAccess();

    public System.Data.DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_DEPARTAMENTO 0";

        loData.GetData(ref ds);

        return ds;
    }
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
}
