/*
 * Loads fuel-level options for a combo box from the database named in the session key sBase, so it
 * needs an active web session. DS starts as null and is passed by reference, so the method returns
 * whatever GetData leaves in it.
 */
using System.Data;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_NivelCombustible
/// </summary>
public class clsMELVIFEN_Cat_NivelCombustible
{
    
    DataAccess loData = new DataAccess();
    DataSet DS;

    public clsMELVIFEN_Cat_NivelCombustible()
    {
    }

    public DataSet CargaCombo()
    {
        loData.DataBase = System.Web.HttpContext.Current.Session["sBase"].ToString();
        loData.Sentencia = "EXEC sp_MELVIFEN_NivelCombustibleConsulta";
        loData.GetData(ref DS);
        return DS;
    }

}
