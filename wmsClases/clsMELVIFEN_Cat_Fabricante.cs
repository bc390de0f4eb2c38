/*
 * Fills a manufacturer combo by calling sp_MELVIFEN_Fabricante with the fixed argument 0 on the
 * database named in BasedeDatos. It runs through a DataAccess helper and a DataSet field passed by
 * ref.
 */
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
/// <summary>
/// Descripción breve de clsMELVIFEN_Cat_Fabricante
/// </summary>
public class clsMELVIFEN_Cat_Fabricante
{
    int li_ID_PersonaUsuario;
    int li_ID_Fabricante;
    string lSt_Fab_Descripcion;
    string lSt_tipo = "";
    /// <summary>
    /// Starts as an empty string, so if a caller never sets BasedeDatos, GetData is handed an empty
    /// database name.
    /// </summary>
    string lSt_DataBase = "";

    DataAccess loData = new DataAccess();
    DataSet dsFabricante = new DataSet();
    public clsMELVIFEN_Cat_Fabricante()
    {
    }
    
    public System.Data.DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        // Only BasedeDatos feeds this call, so setting ID_Fabricante, Tipo or the other properties
        // leaves its result unchanged.
        loData.Sentencia = "sp_MELVIFEN_Fabricante 0"; ;
        loData.GetData(ref dsFabricante);
        return dsFabricante;
    }
    public int ID_Fabricante
    {
        set { li_ID_Fabricante = value; }
        get { return li_ID_Fabricante; }
    }
    public int ID_PersonaUsuario
    {
        set { li_ID_PersonaUsuario = value; }
        get { return li_ID_PersonaUsuario; }
    }
    public string Fab_Descripcion
    {
        set { lSt_Fab_Descripcion = value; }
        get { return lSt_Fab_Descripcion; }
    }
    public string Tipo
    {
        set { lSt_tipo = value; }
        get { return lSt_tipo; }
    }
    public string BasedeDatos
    {
        set { lSt_DataBase = value; }
        get { return lSt_DataBase; }
    }
}
