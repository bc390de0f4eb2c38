/*
 * Loads municipalities for a country and a state into a combo box by calling a stored procedure
 * with 0, then the country ID and the state ID as quoted strings, on the database in BasedeDatos.
 */
using System;
using System.Data;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_Municipio
/// </summary>
public class clsMELVIFEN_Cat_Municipio
{	

    private string lSt_DataBase;
    private int lst_ID_Estados = 0;
    private string lst_ID_Pais = "";
    
    DataSet ds = new DataSet();
    DataAccess loData = new DataAccess();
    public clsMELVIFEN_Cat_Municipio()
	{
	}
    public DataSet CargaCombo ()
    {
        loData.DataBase = BasedeDatos;
        //Enviar el muni id vacio desde aqui
        loData.Sentencia = "exec sp_MELVIFEN_Municipios 0,'" + this.ID_Pais.ToString().Trim().Replace("'", "''") + "','" + this.ID_Estados.ToString().Trim() + "'";
        loData.GetData(ref ds);
        return ds;
    }

    #region Properties
    public string ID_Pais
    {
        get { return lst_ID_Pais; }
        set { lst_ID_Pais = value; }
    }
    public int ID_Estados
    {
        get { return lst_ID_Estados; }
        set { lst_ID_Estados = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    #endregion
}
