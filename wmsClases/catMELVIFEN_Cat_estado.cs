/*
 * Fetches a list of states for a combo box by calling sp_MELVIFEN_Estados with a fixed first
 * argument of 0 and the country id as a quoted string. Set BasedeDatos and ID_Pais before
 * CargaCombo runs.
 */
using System;

using System.Data;
using System.Web.UI;


public class clsMELVIFEN_Cat_Estados
{
    private string lSt_DataBase;
    private string lst_ID_Pais = "";
    DataSet ds = new DataSet();
    private DataAccess loData = new DataAccess();

    public clsMELVIFEN_Cat_Estados()
    { }

    #region Funciones
    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;

        // The country id is trimmed and any single quotes are doubled so the value stays inside
        // its literal. An empty ID_Pais sends '', and a null one throws on ToString.
        loData.Sentencia = "exec sp_MELVIFEN_Estados 0,'" + ID_Pais.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref ds);
        return ds;
    }
    #endregion
    #region Propiedades

    public string ID_Pais
    {
        get
        {
            return lst_ID_Pais;
        }
        set
        {
            lst_ID_Pais = value;
        }
    }

    public string BasedeDatos
    {
        get
        {
            return lSt_DataBase;
        }
        set
        {
            lSt_DataBase = value;
        }
    }
    #endregion
}
