/*
 * Fetches status-type rows for a combo through a DataAccess helper instead of the shared base
 * class. CargaCombo sends the type id and name to sp_MELVIFEN_ConsultaCatEstatusTipo on the
 * database named in BasedeDatos.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class clsMELVIFEN_Cat_EstatusTipo
{
    public clsMELVIFEN_Cat_EstatusTipo()
    {
    }

    int lI_ID_EstatusTipo;
    string lSt_Eti_Nombre;
    string lSt_DataBase;

    DataAccess loData = new DataAccess();
    /// <summary>
    /// A single DataSet is kept for the object's lifetime and passed by ref to GetData on every
    /// call.
    /// </summary>
    DataSet ldsEstatusTipo = new DataSet();


    public System.Data.DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        // Eti_Nombre must be set before calling, because a null name throws on ToString. Quotes in
        // the name are doubled.
        loData.Sentencia = "sp_MELVIFEN_ConsultaCatEstatusTipo " + ID_EstatusTipo.ToString().Trim() + ",'" + Eti_Nombre.ToString().Trim().Replace("'", "''") + "'"; ;
        loData.GetData(ref ldsEstatusTipo);
        return ldsEstatusTipo;
    }
    public int ID_EstatusTipo
    {
        set { lI_ID_EstatusTipo = value; }
        get { return lI_ID_EstatusTipo; }
    }
    public string Eti_Nombre
    {
        set { lSt_Eti_Nombre = value; }
        get { return lSt_Eti_Nombre; }
    }
    public string BasedeDatos
    {
        set { lSt_DataBase = value; }
        get { return lSt_DataBase; }
    }
}
