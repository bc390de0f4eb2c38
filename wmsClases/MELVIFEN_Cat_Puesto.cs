/*
 * Loads the Puesto list for a combo box by calling sp_MELVIFEN_Puesto with argument 0 against the
 * database in BasedeDatos, which the caller must set first; the same DataSet field is filled and
 * returned on every call.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class clsMELVIFEN_Cat_Puesto
{
    string lSt_DataBase;
    private DataSet ds = new DataSet();
    private DataAccess loData = new DataAccess();

    public clsMELVIFEN_Cat_Puesto()
	{
	}

   public DataSet CargaCombo()
    {
        loData.DataBase = this.BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_Puesto 0";
        loData.GetData(ref ds);
        return ds;
    }

   public string BasedeDatos
   {
       get { return lSt_DataBase; }
       set { lSt_DataBase = value; }
   }

}
