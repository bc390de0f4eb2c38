/*
 * Loads, saves and lists exams through sp_MELVIFEN_Examen via a DataAccess helper, and @tipo picks
 * the action: 0 reads, 1 saves and 2 fills a combo. The read and save calls send the same five
 * named arguments taken from the properties. All three calls share one DataSet field, which
 * GetData receives by ref and which is then returned. The caller must set BasedeDatos before any
 * call.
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
/// Descripción breve de clsMELVIFEN_Cat_Examen
/// </summary>
public class clsMELVIFEN_Cat_Examen
{
    string lSt_DataBase;

    DataAccess loData = new DataAccess();
    int lI_ID_Estatus = 0;
    int lI_ID_PersonaUsuario = 0;
    int lI_ID_Examen = 0;
    /// <summary>
    /// The text fields start empty rather than null, so ToString in the query builders does not
    /// throw unless a caller assigns null.
    /// </summary>
    string lSt_Exa_Descripcion = "";
    string lSt_Exa_Clave = "";

    DataSet dsExamen = new DataSet();

    public clsMELVIFEN_Cat_Examen()
    {
    }
    public DataSet CargaExamen()
    {
        loData.DataBase = BasedeDatos;
        // The id, user and status go in as bare numbers, while the key and description go in as
        // quoted text with single quotes doubled.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_Examen @tipo = 0 ,@ID_Examen = " + ID_Examen.ToString().Trim() + ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() + ",@ID_Estatus = " + ID_Estatus.ToString().Trim() + ",@Exa_Clave = '" + Exa_Clave.ToString().Trim().Replace("'", "''") + "',@Exa_Descripcion = '" + Exa_Descripcion.ToString().Trim().Replace("'", "''") + "'"; ;
        loData.GetData(ref dsExamen);
        return dsExamen;
    }
    public System.Data.DataSet GuardaExamen()
    {
        loData.DataBase = BasedeDatos;
        // Uses the same argument list as CargaExamen; only @tipo = 1 differs.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_Examen @tipo = 1 ,@ID_Examen = " + ID_Examen.ToString().Trim() + ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() + ",@ID_Estatus = " + ID_Estatus.ToString().Trim() + ",@Exa_Clave = '" + Exa_Clave.ToString().Trim().Replace("'", "''") + "',@Exa_Descripcion = '" + Exa_Descripcion.ToString().Trim().Replace("'", "''") + "'"; ;
        loData.GetData(ref dsExamen);
        return dsExamen;
    }

    #region combos
    public System.Data.DataSet CargaComboExamen()
    {
        loData.DataBase = BasedeDatos;
        // Sends no property value besides the database name.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_Examen @tipo = 2 "; ;
        loData.GetData(ref dsExamen);
        return dsExamen;
    }

    #endregion
    public int ID_Examen
    {
        set { lI_ID_Examen = value; }
        get { return lI_ID_Examen; }
    }
    public int ID_PersonaUsuario
    {
        set { lI_ID_PersonaUsuario = value; }
        get { return lI_ID_PersonaUsuario; }
    }
    public int ID_Estatus
    {
        set { lI_ID_Estatus = value; }
        get { return lI_ID_Estatus; }
    }
    public string Exa_Clave
    {
        set { lSt_Exa_Clave = value; }
        get { return lSt_Exa_Clave; }
    }
    public string Exa_Descripcion
    {
        set { lSt_Exa_Descripcion = value; }
        get { return lSt_Exa_Descripcion; }
    }

    public string BasedeDatos
    {
        set { lSt_DataBase = value; }
        get { return lSt_DataBase; }
    }

}
