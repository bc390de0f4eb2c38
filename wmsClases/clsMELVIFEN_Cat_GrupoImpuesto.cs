/*
 * Fills a tax-group combo by running sp_MELVIFEN_GrupoImpuestoConsulta through a DataAccess
 * helper, and returns a new DataSet on each call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
/// <summary>
/// Descripción breve de clsMELVIFEN_Cat_GrupoImpuesto
/// </summary>
public class clsMELVIFEN_Cat_GrupoImpuesto
{
    DataAccess oData = new DataAccess();
    string vBaseDatos = "";

	public clsMELVIFEN_Cat_GrupoImpuesto()
	{
		
	}

    #region Metodos
    public DataSet CargaCombo()
    {
        oData.DataBase = vBaseDatos;
        // Because a fresh DataSet is created on each call, results from earlier calls are not
        // shared.
        DataSet ldsGrupoImpuesto = new DataSet();
        // The database comes from the session key "sBase", which replaces the value taken from
        // BaseDatos on the line before. A missing key throws NullReferenceException.
        oData.DataBase = HttpContext.Current.Session["sBase"].ToString().Trim();
        oData.Sentencia = "sp_MELVIFEN_GrupoImpuestoConsulta ";
        oData.GetData(ref ldsGrupoImpuesto);
        return ldsGrupoImpuesto;

    }
    #endregion

    #region Propiedades
    public string BaseDatos
    {
        get { return vBaseDatos; }
        set { vBaseDatos = value; }
    }
    #endregion
}
