/*
 * Supplies two combo lists for inventory counts: CargaCombo passes Id_Estatus as its only
 * positional argument, and CargaComboUsuario takes no arguments. Both run against BaseDatos and
 * use the same ldsCatRegConteo field, so the DataSet returned by one call is the same object
 * handed to the next.
 */
using System.Data;
using System.Web;

public class clsMELVIFEN_Cat_RegConteo
{
    private int lSt_Estatus;
    private string lSt_DataBase;

    DataAccess loData = new DataAccess();
    DataSet ldsCatRegConteo = new DataSet();

	public clsMELVIFEN_Cat_RegConteo()
	{
	}

    public DataSet CargaCombo()
    {
        loData.DataBase = this.BaseDatos;
        loData.Sentencia = "sp_MELVIFEN_ConsultaCatInventarioConteo " + Id_Estatus;
        loData.GetData(ref ldsCatRegConteo);
        return ldsCatRegConteo;
    }

    public DataSet CargaComboUsuario()
    {
        loData.DataBase = this.BaseDatos;
        loData.Sentencia = "sp_MELVIFEN_ConsultaPersonaConteo";
        loData.GetData(ref ldsCatRegConteo);
        return ldsCatRegConteo;
    }

    public string BaseDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
    public int Id_Estatus
    {
        get { return lSt_Estatus; }
        set { lSt_Estatus = value; }
    }
}
