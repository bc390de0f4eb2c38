/*
 * Loads the list of production-station positions for a combo box by running
 * sp_MELVIFEN_EstacionProduccionPosicion with @tipo = 0 against the database named in BasedeDatos.
 * cargaCombo sends no other argument, so the id, status, user and date properties have no effect
 * on its result; they only hold values for callers. BasedeDatos must be set before cargaCombo
 * runs.
 */
using System.Data;


public class clsMELVIFEN_Cat_EstacionProduccionPosicion
{
    #region variable local
    private int lI_Tipo;
    private int lI_ID_PersonaEntidad;
    private int lI_ID_Persona;
    private int lI_ID_PersonaUsuario;
    private int lI_ID_EstacionProduccion;
    private int lI_ID_Estatus;
    private int lI_ID_EstacionProduccionPosicion;
    private string lSt_DataBase;
    private string lSt_FechaAsignacion;
    private DataAccess loData = new DataAccess();
    /// <summary>
    /// Passed by ref to GetData on every cargaCombo call and then returned, so successive calls on
    /// one instance go through this same field.
    /// </summary>
    private DataSet ldsEPP = new DataSet();
    private int lI_ID_EstacionProduccionPersona = 0;
    #endregion

    #region constructor
    public clsMELVIFEN_Cat_EstacionProduccionPosicion()
    { }
    #endregion

    #region metodo
    public DataSet cargaCombo()
    {
        // The database name is copied on each call, so changing BasedeDatos between calls switches
        // the target of the next query.
        loData.DataBase = BasedeDatos;
        // 0 is the only @tipo value this class sends.
        loData.Sentencia = @"execute sp_MELVIFEN_EstacionProduccionPosicion @tipo = 0 ";
        loData.GetData(ref ldsEPP);
        return ldsEPP;
    }
    #endregion

    #region propiedades
    public int ID_EstacionProduccionPersona
    {
        get
        {
            return lI_ID_EstacionProduccionPersona;
        }
        set
        {
            lI_ID_EstacionProduccionPersona = value;
        }
    }

    public int ID_EstacionProduccion
    {
        get
        {
            return lI_ID_EstacionProduccion;
        }
        set
        {
            lI_ID_EstacionProduccion = value;
        }
    }

    public int ID_EstacionProduccionPosicion
    {
        get
        {
            return lI_ID_EstacionProduccionPosicion;
        }
        set
        {
            lI_ID_EstacionProduccionPosicion = value;
        }
    }

    public int ID_Persona
    {
        get
        {
            return lI_ID_Persona;
        }
        set
        {
            lI_ID_Persona = value;
        }
    }

    public int ID_Estatus
    {
        get
        {
            return lI_ID_Estatus;
        }
        set
        {
            lI_ID_Estatus = value;
        }
    }

    public int ID_PersonaUsuario
    {
        get
        {
            return lI_ID_PersonaUsuario;
        }
        set
        {
            lI_ID_PersonaUsuario = value;
        }
    }

    public string FechaAsignacion
    {
        get
        {
            return lSt_FechaAsignacion;
        }
        set
        {
            lSt_FechaAsignacion = value;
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

    public int Tipo
    {
        get
        {
            return lI_Tipo;
        }
        set
        {
            lI_Tipo = value;
        }
    }
    #endregion
}
