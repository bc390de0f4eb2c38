/*
 * Fills a business-line combo through a DataAccess helper. It sends Tipo, ID_Giro, Gir_Nombre and
 * ID_PersonaUsuario positionally to sp_MELVIFEN_ConsultaCatGiro and returns the DataSet that
 * GetData fills by ref.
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
/// Descripción breve de clsMELVIFEN_Cat_Giro
/// </summary>
public class clsMELVIFEN_Cat_Giro
{
    int lI_ID_Giro;
    int lI_Tipo;
    int lI_ID_PersonaUsuario;
    DataAccess loData = new DataAccess();
    string lSt_Gir_Nombre = "";
    string lSt_DataBase = "";
    DataSet ldsCatGiro = new DataSet();

    public clsMELVIFEN_Cat_Giro()
    {
    }

    public System.Data.DataSet CargaComboGiro()
    {
        loData.DataBase = BasedeDatos;
        // The fh_ads.. prefix resolves the procedure in the fh_ads database. Gir_Nombre defaults
        // to empty text and has its quotes doubled; for example, Tipo 1, ID_Giro 0, an empty name
        // and user 5 give the arguments 1,0,'',5.
        loData.Sentencia = "fh_ads..sp_MELVIFEN_ConsultaCatGiro " + Tipo.ToString().Trim() + "," + ID_Giro.ToString().Trim() + ",'" + Gir_Nombre.ToString().Trim().Replace("'", "''") + "'," + ID_PersonaUsuario; ;
        loData.GetData(ref ldsCatGiro);
        return ldsCatGiro;
    }
    public int ID_Giro
    {
        set { lI_ID_Giro = value; }
        get { return lI_ID_Giro; }
    }
    public int Tipo
    {
        set { lI_Tipo = value; }
        get { return lI_Tipo; }
    }
    public int ID_PersonaUsuario
    {
        set { lI_ID_PersonaUsuario = value; }
        get { return lI_ID_PersonaUsuario; }
    }
    public string Gir_Nombre
    {
        set { lSt_Gir_Nombre = value; }
        get { return lSt_Gir_Nombre; }
    }
    public string BasedeDatos
    {
        set { lSt_DataBase = value; }
        get { return lSt_DataBase; }
    }
}
