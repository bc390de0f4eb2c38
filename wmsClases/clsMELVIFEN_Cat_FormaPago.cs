/*
 * Fills a payment-method combo: CargaCombo runs sp_MELVIFEN_ConsultaCatFormaPago without arguments
 * on the database in BasedeDatos and returns the DataSet that DataAccess.GetData fills by ref.
 */
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class clsMELVIFEN_Cat_FormaPago
{
    public clsMELVIFEN_Cat_FormaPago()
    {
    }
    int lI_ID_FormaPago;
    string lSt_Fop_Descripcion;
    /// <summary>
    /// Starts null; set it before calling CargaCombo, which copies it to the DataAccess helper on
    /// each call.
    /// </summary>
    string lSt_DataBase;

    DataAccess loData = new DataAccess();
    DataSet ldsFormaPago = new DataSet();


    public System.Data.DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        // Neither ID_FormaPago nor Fop_Descripcion reaches the query, so the result does not
        // depend on them.
        loData.Sentencia = "Exec sp_MELVIFEN_ConsultaCatFormaPago";
        loData.GetData(ref ldsFormaPago);
        return ldsFormaPago;
    }
    public int ID_FormaPago
    {
        set { lI_ID_FormaPago = value; }
        get { return lI_ID_FormaPago; }
    }
    public string BasedeDatos
    {
        set { lSt_DataBase = value; }
        get { return lSt_DataBase; }
    }
    public string Fop_Descripcion
    {
        set { lSt_Fop_Descripcion = value; }
        get { return lSt_Fop_Descripcion; }
    }
}
