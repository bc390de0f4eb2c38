
/// <summary>
/// Runs the fixed stored procedure sp_MELVIFEN_ConsultaCatTejido against the database named in
/// BasedeDatos and returns the DataSet it fills, so BasedeDatos must be set before
/// CargaComboTejido. Id_Tejido and Gen_Tejido are plain holders that the query does not use.
/// </summary>
public class clsMELVIFEN_Cat_Prenda : clsMELVIFEN_ClaseBase
{
    #region variable local
    private int lI_Id_Tejido;
    private string lSt_Gen_Tejido;

    private string lSt_DataBase;
    private DataAccess loData = new DataAccess();

    private System.Data.DataSet dsPrenda = new System.Data.DataSet();
    #endregion


    #region constructor
    public clsMELVIFEN_Cat_Prenda()
    { }
    #endregion

    #region metodo
    public System.Data.DataSet CargaComboTejido()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_ConsultaCatTejido";
        // Repeated calls on one instance pass the same field to GetData; no new DataSet is made
        // per call.
        loData.GetData(ref dsPrenda);
        return dsPrenda;
    }
    #endregion


    #region propiedades
    public int Id_Tejido
    {
        get
        {
            return lI_Id_Tejido;
        }
        set
        {
            lI_Id_Tejido = value;
        }
    }

    public string Gen_Tejido
    {
        get
        {
            return lSt_Gen_Tejido;
        }
        set
        {
            lSt_Gen_Tejido = value;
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
