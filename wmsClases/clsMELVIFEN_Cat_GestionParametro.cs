/*
 * Reads one configuration value from the MELVIFEN_GestionParametro table by its parameter name.
 * The instance ObtieneParametro builds the select and runs it through DataAccess on BasedeDatos.
 * ObtieneParametroString and the static overload take the first column of the first row, trim it,
 * and fall back to empty text on any exception inside their try. The static form needs an HTTP
 * session holding "sBase", while the two-argument constructor sets the database and the name up
 * front.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
/// <summary>
/// Summary description for clsMELVIFEN_Cat_GestionParametro
/// </summary>
public class clsMELVIFEN_Cat_GestionParametro
{
    int lIn_Id_GestionParametro;
    int lIn_Id_PersonaEntidad;
    int lIn_Id_Estatus;
    string lSt_Pag_Parametro;
    string lSt_Pag_Valor;
    string lSt_Pag_Descripcion;
    DateTime lDt_Pag_Fecha;

    /// <summary>
    /// Starts null and is passed by ref to GetData; whatever comes back is returned unchanged.
    /// </summary>
    DataSet lds_GestionParametro;

    string lSt_DataBase = "";
    DataAccess loData = new DataAccess();
	
	public clsMELVIFEN_Cat_GestionParametro()
	{
		
	}

    public clsMELVIFEN_Cat_GestionParametro(string _BasedeDatos, string _Parametro)
    {
        BasedeDatos = _BasedeDatos;
        Pag_Parametro = _Parametro;
    }
    public string ObtieneParametroString()
    {
        try
        {
            // A missing row, an empty table or a null DataSet all throw here and end as "".
            // Callers therefore cannot tell an absent parameter from a stored empty value.
            return this.ObtieneParametro().Tables[0].Rows[0][0].ToString().Trim();
        }
        catch (Exception)
        {
            return "";
        }
    }
    public DataSet ObtieneParametro()
    {
        loData.DataBase = BasedeDatos;
        // A null name is sent as ''. Single quotes are doubled, so the name A'B is searched as
        // 'A''B'.
        loData.Sentencia = "select pag_valor from MELVIFEN_GestionParametro where pag_parametro='"+(Pag_Parametro ?? "").Replace("'", "''")+"'";
        loData.GetData(ref lds_GestionParametro);
        return lds_GestionParametro;
    }
    
    public static string ObtieneParametro(string Pag_Parametro)
    {
        clsMELVIFEN_Cat_GestionParametro GP = new clsMELVIFEN_Cat_GestionParametro();
        // This line sits outside the try, so a missing session or "sBase" key throws to the caller
        // instead of returning "".
        GP.BasedeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
        GP.Pag_Parametro = Pag_Parametro;
        try
        {
            return GP.ObtieneParametro().Tables[0].Rows[0][0].ToString().Trim();
        }
        catch (Exception)
        {
            return "";
        }
    }
    public int Id_GestionParametro
    {
        set { lIn_Id_GestionParametro = value; }
        get { return lIn_Id_GestionParametro; }
    }
    public int Id_PersonaEntidad
    {
        set { lIn_Id_PersonaEntidad = value; }
        get { return lIn_Id_PersonaEntidad; }
    }
    public int Id_Estatus
    {
        set { lIn_Id_Estatus = value; }
        get { return lIn_Id_Estatus; }
    }
    public string Pag_Parametro
    {
        set { lSt_Pag_Parametro = value; }
        get { return lSt_Pag_Parametro; }
    }
    public string Pag_Valor
    {
        set { lSt_Pag_Valor = value; }
        get { return lSt_Pag_Valor; }
    }
    public string Pag_Descripcion
    {
        set { lSt_Pag_Descripcion = value; }
        get { return lSt_Pag_Descripcion; }
    }
    public DateTime Pag_Fecha
    {
        set { lDt_Pag_Fecha = value; }
        get { return lDt_Pag_Fecha; }
    }

    public string BasedeDatos
    {
        set { lSt_DataBase = value; }
        get { return lSt_DataBase; }
    }
}
