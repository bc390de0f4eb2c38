/*
 * Loads document-behavior rows for a combo by running the procedure with arguments 0,0 against
 * BasedeDatos through DataAccess and returning the resulting DataSet.
 */
using System.Data;

public class clsMELVIFEN_Cat_DocumentoComportamiento
{


    private int lIn_ID_DocumentoComportamiento;
    private int lIn_ID_PersonaUsuario;
    private string lSt_DataBase;
    private string lSt_DocC_Descripcion;



    /// <summary>
    /// Has no initializer; it is passed to GetData by ref, which lets GetData assign the instance
    /// that CargaCombo then returns.
    /// </summary>
    private System.Data.DataSet lds_DocumentoComportamiento;
    /// <summary>
    /// Starts empty rather than null; CargaCombo does not send it.
    /// </summary>
    private string lSt_ID_Inicidencia = "";

    private DataAccess loData = new DataAccess();

    public DataSet CargaCombo()
    {

        loData.DataBase = BasedeDatos;

        // No property values feed the command; only BasedeDatos affects the call.
        loData.Sentencia = "Exec sp_MELVIFEN_DocumentoComportamiento 0,0";

        loData.GetData(ref lds_DocumentoComportamiento);

        return lds_DocumentoComportamiento;
    }

    #region "Propiedades"
    public int ID_DocumentoComportamiento
    {
        get { return lIn_ID_DocumentoComportamiento; }
        set { lIn_ID_DocumentoComportamiento = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lIn_ID_PersonaUsuario; }
        set { lIn_ID_PersonaUsuario = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
    public string Descripcion
    {
        get { return lSt_DocC_Descripcion; }
        set { lSt_DocC_Descripcion = value; }
    }

    public string ID_Inicidencia
    {
        get { return lSt_ID_Inicidencia; }
        set { lSt_ID_Inicidencia = value; }
    }

    #endregion


}
