/*
 * Loads a value-group list into a DataSet through its own DataAccess and sends Tipo and
 * ID_ValorGrupo as two quoted positional arguments. It holds its own database name rather than
 * inheriting one from a base class.
 */
using System;
using System.Web;

/// <summary>
/// Descripción breve de clsMELVIFEN_Cat_ValorGrupo
/// </summary>
public class clsMELVIFEN_Cat_ValorGrupo
{

    private int lIID_ValorGrupo = 0;

    private string lSt_DataBase;
    private string lSt_Tipo;

    private DataAccess loData = new DataAccess();
    System.Data.DataSet ds = new System.Data.DataSet();

    public clsMELVIFEN_Cat_ValorGrupo()
	{
	}

    public System.Data.DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        // Tipo must be set first, because ToString on a null Tipo throws. With Tipo X and the
        // default ID 0, the call is Exec sp_MELVIFEN_ValorGrupo 'X','0'.
        loData.Sentencia = "Exec sp_MELVIFEN_ValorGrupo '" + Tipo.ToString().Trim().Replace("'", "''") + "','" + lIID_ValorGrupo.ToString().Trim() + "'";
        loData.GetData(ref ds);
        return ds;
    }

    public int ID_ValorGrupo
    {
        get { return lIID_ValorGrupo; }
        set { lIID_ValorGrupo = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    public string Tipo
    {
        set { lSt_Tipo = value; }
        get { return lSt_Tipo; }
    }
}
