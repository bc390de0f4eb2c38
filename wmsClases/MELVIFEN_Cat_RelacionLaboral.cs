/*
 * Loads the RelacionLaboral list for a combo box by calling sp_MELVIFEN_RelacionLaboral with
 * argument 0 against the database in BasedeDatos.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class clsMELVIFEN_Cat_RelacionLaboral
{
    public clsMELVIFEN_Cat_RelacionLaboral()
    {
    }

    
    /// <summary>
    /// These fields start as empty strings and zeros; ID_RelacionLaboral, Rlab_Descripcion and
    /// ID_PersonaUsuario are only held here, since CargaCombo sends none of them.
    /// </summary>
    private string lStRlab_Descripcion = "";
    private string lSt_DataBase = "";
    private int lIID_RelacionLaboral = 0;
    private int lIID_PersonaUsuario = 0;


    DataAccess loData = new DataAccess();
    DataSet ds = new DataSet();


    public DataSet CargaCombo()
    {
        loData.DataBase = this.BasedeDatos;
        loData.Sentencia = "Exec sp_MELVIFEN_RelacionLaboral 0";
        loData.GetData(ref ds);
        return ds;
    }
    public int ID_RelacionLaboral
    {
        get { return lIID_RelacionLaboral; }
        set { lIID_RelacionLaboral = value; }
    }

    public string Rlab_Descripcion
    {
        get { return lStRlab_Descripcion; }
        set { lStRlab_Descripcion = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return lIID_PersonaUsuario; }
        set { lIID_PersonaUsuario = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

}
