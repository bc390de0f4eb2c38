/*
 * Loads the brand list for a combo box by running a stored procedure with the single argument 0
 * against the database named in BasedeDatos. CargaCombo reads only BasedeDatos; the other
 * properties just hold values.
 */
using System.Data;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_Marca
/// </summary>
public class clsMELVIFEN_Cat_Marca
{
    //Envio de Parámetros
    private int lI_ID_Marca;
    private int lI_ID_PersonaUsuario;
    private int lI_ID_Fabricante;
    private int lI_Tipo;
    private string lSt_Mar_Descripcion;
    private string lSt_BasedeDatos;
    //Acceso a Base de datos.
    private DataAccess loData = new DataAccess();
    //Manejadores del Dataset
    private DataSet dsMarca = new DataSet();
    public clsMELVIFEN_Cat_Marca()
    {
    }
    public DataSet CargaCombo()
    {
        // BasedeDatos must be set before the call, because the data access object is pointed at it
        // before the statement runs.
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Marca 0";
        loData.GetData(ref dsMarca);
        return dsMarca;
    }
    #region Properties
    public int ID_Marca
    {
        get { return lI_ID_Marca; }
        set { lI_ID_Marca = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }
    public int ID_Fabricante
    {
        get { return lI_ID_Fabricante; }
        set { lI_ID_Fabricante = value; }
    }
    public string Mar_Descripcion
    {
        get { return lSt_Mar_Descripcion; }
        set { lSt_Mar_Descripcion = value; }
    }
    public int Tipo
    {
        get { return lI_Tipo; }
        set { lI_Tipo = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_BasedeDatos; }
        set { lSt_BasedeDatos = value; }
    }
    #endregion
}
