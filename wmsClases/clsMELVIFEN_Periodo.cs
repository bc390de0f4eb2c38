/*
 * Loads period rows by running sp_MELVIFEN_Periodo against the database named in BasedeDatos,
 * which must be set before CargaPeriodo is called.
 */
using System.Data;
using System.Data.SqlClient;


public class clsMELVIFEN_Periodo
{
    private string lSt_DataBase;
    private DataAccess loData = new DataAccess();
    private DataSet ldsPeriodo = new DataSet();

    public clsMELVIFEN_Periodo() { }

    public DataSet CargaPeriodo()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Periodo ";
        loData.GetData(ref ldsPeriodo);
        return ldsPeriodo;
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

}
