/*
 * Reads and edits vehicle-event catalog entries through its own DataAccess, without a base class.
 * Both methods point loData at BasedeDatos, build a statement from id_VeEvento and veENombre, then
 * fill the one shared DataSet field and return it. The edit call therefore hands back whatever
 * rows its procedure returns.
 */
using System;
using System.Web;
using System.Data;


/// <summary>
/// Descripción breve de clsMELVIFEN_Cat_VehiculoEvento
/// </summary>
public class clsMELVIFEN_Cat_VehiculoEvento
{
    private int lIid_VeEvento;
    private int lIID_PersonaUsuario;
  
    private string lSt_veENombre;
    private string lSt_DataBase;

    private DataAccess loData = new DataAccess();
    private System.Data.DataSet ldsVehiculoEvento = new System.Data.DataSet();

    public clsMELVIFEN_Cat_VehiculoEvento()
    {
    }

    public System.Data.DataSet CargaVehiculoEvento()
    {
        loData.DataBase = BasedeDatos;
        // veENombre must be set, because Trim on null throws. Id 0 and name Llanta give EXECUTE
        // sp_MELVIFEN_VehiculoEventoCabConsulta 0,'Llanta'.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_VehiculoEventoCabConsulta " + 
            id_VeEvento.ToString() +
            ",'" + veENombre.Trim().Replace("'", "''") + "'";

        loData.GetData(ref ldsVehiculoEvento);
        return ldsVehiculoEvento;
    }

    public System.Data.DataSet GuardaVehiculoEvento()
    {
        loData.DataBase = BasedeDatos;
        // Sends the same two arguments as the lookup, plus the user ID unquoted as a third.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_VehiculoEventoCabEdit " +
            id_VeEvento.ToString() +
            ",'" + veENombre.Trim().Replace("'", "''") +
            "'," + ID_PersonaUsuario.ToString().Trim();

        loData.GetData(ref ldsVehiculoEvento);
        return ldsVehiculoEvento;
    }
   

    public int id_VeEvento
    {
        get { return lIid_VeEvento; }
        set { lIid_VeEvento = value; }
    }

    public int ID_PersonaUsuario
    {
        set { lIID_PersonaUsuario = value; }
        get { return lIID_PersonaUsuario; }
    }

   
    public string veENombre
    {
        get { return lSt_veENombre; }
        set { lSt_veENombre = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

   
}
