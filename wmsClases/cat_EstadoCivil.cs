/*
 * Returns the EstadoCivil catalog for a combo box by executing sp_MELVIFEN_EstadoCivil with the
 * single argument 0 on the database named in BasedeDatos. The other properties only hold values,
 * and CargaCombo sends none of them.
 */
using System.Data;


public class clsMELVIFEN_Cat_EstadoCivil
{
    #region atributos
    private string lStEscv_Descripcion = "";
    /// <summary>
    /// Defaults to empty rather than null, so an instance used without setting BasedeDatos passes
    /// '' to DataAccess.
    /// </summary>
    private string lSt_DataBase = "";
    private int lIID_EstadoCivil = 0;
    private int lIID_PersonaUsuario = 0;

    private DataAccess loData = new DataAccess();

    private DataSet ds = new DataSet();
    #endregion

    #region constructor
    public clsMELVIFEN_Cat_EstadoCivil()
    { }
    #endregion

    #region propiedades
    public int ID_EstadoCivil
    {
        get
        {
            return lIID_EstadoCivil;
        }
        set
        {
            lIID_EstadoCivil = value;
        }
    }
    public string Escv_Descripcion
    {
        get
        {
            return lStEscv_Descripcion;
        }
        set
        {
            lStEscv_Descripcion = value;
        }
    }

    public int ID_PersonaUsuario
    {
        get
        {
            return lIID_PersonaUsuario;
        }
        set
        {
            lIID_PersonaUsuario = value;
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

    #region metodo
    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "Exec sp_MELVIFEN_EstadoCivil 0";
        loData.GetData(ref ds);
        return ds;
    }
    #endregion

}
