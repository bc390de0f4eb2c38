/*
 * Loads metric type records by sending Tipo, Combo, the type ID and the name as named parameters
 * to one stored procedure on the database in BasedeDatos. It fills and returns one DataSet field
 * that is kept per object.
 */
using System;
using System.Data;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_MetricaTipo
/// </summary>
public class clsMELVIFEN_Cat_MetricaTipo
{
    #region Internals

    private int lI_Tipo = 0;
    private int lI_ID_MetricaTipo = 0;
    private int lI_Combo = 0;
    private string lSt_DataBase;
    private string lSt_MetT_Nombre;

    DataAccess loData = new DataAccess();
    DataSet lds_Bases = new DataSet();

    #endregion


    public clsMELVIFEN_Cat_MetricaTipo()
    {
    }
    public DataSet CargaDatos()
    {
        loData.DataBase = BasedeDatos;
        // The integers go out unquoted and the name is null-guarded with doubled quotes. For
        // example, Tipo 1, Combo 1, ID 3 and a null name give "@Tipo = 1,@Combo =
        // 1,@ID_MetricaTipo = 3,@MetT_Nombre = ''".
        loData.Sentencia = "Execute sp_MELVIFEN_MetricaTipo"
                            + " @Tipo = " + Tipo
                            + ",@Combo = " + Combo
                            + ",@ID_MetricaTipo = " + ID_MetricaTipo
                            + ",@MetT_Nombre = '" + (MetT_Nombre ?? "").Replace("'", "''") + "'";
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
    public int ID_MetricaTipo
    {
        get { return lI_ID_MetricaTipo; }
        set { lI_ID_MetricaTipo = value; }
    }
    public string MetT_Nombre
    {
        get { return lSt_MetT_Nombre; }
        set { lSt_MetT_Nombre = value; }
    }
    #endregion
}
