/*
 * Loads the document-type list through one DataAccess instance. CargaCombo points it at the
 * database named in BasedeDatos, so that property must be set before the call, and then runs a
 * fixed stored-procedure call.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class clsMELVIFEN_Cat_DocumentoTipo
{
    DataAccess loData = new DataAccess();

	public clsMELVIFEN_Cat_DocumentoTipo()
	{   	}

	public DataSet CargaCombo()
	{
		loData.DataBase = BasedeDatos;
        // The argument is fixed at 0, and none of the class's properties are sent with the call.
        loData.Sentencia = "Exec sp_MELVIFEN_DocumentoTipo 0";
		loData.GetData(ref lds_DocumentoTipo);
		return lds_DocumentoTipo;
	}
	
	int lIn_ID_DocumentoTipo;
	public int ID_Empaque
	{
		get{return lIn_ID_DocumentoTipo;}
		set{lIn_ID_DocumentoTipo=value;}
	}  
	
	int lIn_ID_PersonaUsuario;
	public int ID_PersonaUsuario
	{
		get{return lIn_ID_PersonaUsuario;}
		set{lIn_ID_PersonaUsuario=value;}
	}  
	
	string lSt_DataBase;
	public string BasedeDatos
	{
		get{return lSt_DataBase; }
		set{lSt_DataBase = value; }
	}

    string lSt_DocT_Descripcion;
	public string Descripcion
	{
		get{return lSt_DocT_Descripcion; }
		set{lSt_DocT_Descripcion = value; }
	}

    /// <summary>
    /// This set is passed by reference to GetData and returned as CargaCombo's result.
    /// </summary>
    DataSet lds_DocumentoTipo;    
}
