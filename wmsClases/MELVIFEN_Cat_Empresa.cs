/*
 * Looks up companies in two ways. CargaCombo uses this class's own DataAccess and BasedeDatos
 * field. CargaComboAx and CargaComboEmpresaIxbeno instead set the inherited BaseDeDatos and
 * Sentencia to fixed databases and run GeneraSet. Consulta_RFC_Empresa builds on CargaComboAx to
 * find one company's RFC.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class clsMELVIFEN_Cat_Empresa :clsMELVIFEN_ClaseBase
{
	
    string lSt_DataBase;

    DataAccess loData = new DataAccess();

	public clsMELVIFEN_Cat_Empresa()
	{
	}

	public DataSet CargaCombo()
	{
		loData.DataBase=BasedeDatos;		
		loData.Sentencia="Execute sp_MELVIFEN_Empresa @tipo = 0";
		loData.GetData(ref ldsEmpresa);
		return ldsEmpresa;
	}

    public DataSet CargaComboAx()
    {
        // This writes BaseDeDatos, not this class's BasedeDatos property, so the fixed database
        // name is used whatever the caller set.
        BaseDeDatos = "FH_ADS"; 
        Sentencia = "EXEC sp_MELVIFEN_Empresa  @Tipo = 1 ";
        return GeneraSet();
    }

    public string Consulta_RFC_Empresa()
    {
     
        Resultado = CargaComboAx();
        if (Resultado.Tables[0].Rows.Count > 0)
        {
            // Matching compares strings against the ID_PersonaEntidad1 column, so
            // ID_PersonaEntidad 12 matches "12" but not " 12". The loop returns the RFC of the
            // first match, and an empty string is returned when the table has no rows or no row
            // matches.
            var res = (from Prov in Resultado.Tables[0].AsEnumerable()
                       where Prov.Field<string>("ID_PersonaEntidad1") == ID_PersonaEntidad.ToString()
                       select Prov.Field<string>("RFC"));

            foreach (var sRes in res)
            {
                return sRes;
            }
        }
        return string.Empty;

    }




    public DataSet CargaComboEmpresaIxbeno() {
        BaseDeDatos = "FH_IXBENO";
        // Session["ID_Persona"] must be present, because ToString is called on it before trimming.
        Sentencia = "EXEC sp_MELVIFEN_Empresa  @Tipo = 1 ,@ID_PersonaUsuario =" + (System.Web.HttpContext.Current.Session["ID_Persona"]).ToString().Trim();
        return GeneraSet();
    }






    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    private int nx;
    public int ID_PersonaEntidad
    {
        get { return nx; }
        set { nx = value; }
    }


    private string ny;
    public string Pem_RFC
    {
        get { return ny; }
        set { ny = value; }
    }


    DataSet ldsEmpresa = new DataSet();

}
