/*
 * Loads metric concept records by sending Tipo, Combo, the concept ID and the description as named
 * parameters to one stored procedure on the database in BasedeDatos. It returns the object's
 * DataSet. The integer parameters default to 0.
 */
using System;
using System.Data;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_MetricaConcepto
/// </summary>
public class clsMELVIFEN_Cat_MetricaConcepto
{

    #region Internals

    private int lI_Tipo = 0;
    private int lI_ID_MetricaConcepto = 0;
    private int lI_Combo = 0;
    private string lSt_DataBase;
    private string lSt_MetC_Descripcion;

    DataAccess loData = new DataAccess();
    /// <summary>
    /// The same DataSet is passed by reference on every call and returned to the caller.
    /// </summary>
    DataSet lds_Bases = new DataSet();

    #endregion


    public clsMELVIFEN_Cat_MetricaConcepto()
    {
    }
    public DataSet CargaDatos()
    {
        loData.DataBase = BasedeDatos;
        // With the defaults and a null description the statement ends "@Tipo = 0,@Combo =
        // 0,@ID_MetricaConcepto = 0,@MetC_Descripcion = ''". Single quotes in the description are
        // doubled.
        loData.Sentencia = "Execute sp_MELVIFEN_MetricaConcepto"
                            + " @Tipo = " + Tipo
                            + ",@Combo = " + Combo
                            + ",@ID_MetricaConcepto = " + ID_MetricaConcepto
                            + ",@MetC_Descripcion = '" + (MetC_Descripcion ?? "").Replace("'", "''") + "'";
        loData.GetData(ref lds_Bases);
        return lds_Bases;
    }
    #region Properties
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
    public int Tipo
    {
        get { return lI_Tipo; }
        set { lI_Tipo = value; }
    }
    public int Combo
    {
        get { return lI_Combo; }
        set { lI_Combo = value; }
    }
    public int ID_MetricaConcepto
    {
        get { return lI_ID_MetricaConcepto; }
        set { lI_ID_MetricaConcepto = value; }
    }
    public string MetC_Descripcion
    {
        get { return lSt_MetC_Descripcion; }
        set { lSt_MetC_Descripcion = value; }
    }
    #endregion
}
