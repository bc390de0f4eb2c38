/*
 * Sends the assignment of a person at a production station to one stored procedure and picks the
 * operation through @tipo: GuardaEstacionProduccionPersona sends 0, CargaDatos sends 1 and
 * TranferirPersona sends 2. Each method copies BasedeDatos into the shared DataAccess, builds the
 * full argument list from the current property values, fills the shared ldsEPP and returns it.
 * Callers set the id properties and FechaAsignacion first. Only the save path rewrites the date
 * into a fixed format, and it does so by overwriting FechaAsignacion itself.
 */
using System;

using System.Data;


public class clsMELVIFEN_Cat_EstacionProduccionPersona
{
    #region variable local
    private int lI_Tipo;
    private string lSt_DataBase;
    private DataAccess loData = new DataAccess();
    private DataSet ldsEPP = new DataSet();
    private int lI_ID_Persona = 0;
    private int lI_ID_PersonaUsuario = 0;
    private int lI_Es_Tranferencia = 0;
    private int lI_ID_EstacionProduccion = 0;
    private int lI_ID_Estatus = 0;
    private int lI_ID_EstacionProduccionPersona = 0;
    private int lI_ID_EstacionProduccionPosicion = 0;
    /// <summary>
    /// The field starts empty, so the query gets '' for the date unless a value is assigned.
    /// Assigning null also yields '', because the ternary gives null and a null string concatenates
    /// as empty.
    /// </summary>
    private string lSt_FechaAsignacion = "";
    #endregion

    #region constructor
    public clsMELVIFEN_Cat_EstacionProduccionPersona()
    { }
    #endregion

    #region metodo
    public DataSet GuardaEstacionProduccionPersona()
    {
        DateTime ldtFechaAsignacion;
        // Text that parses under the current culture is rewritten as a four-digit year, two-digit
        // month and day, then 24-hour hours and minutes, using the invariant culture; text that
        // does not parse is sent unchanged. The property itself is overwritten, so later calls on
        // this instance see the reformatted value.
        if (DateTime.TryParse(FechaAsignacion, out ldtFechaAsignacion)) FechaAsignacion = ldtFechaAsignacion.ToString("yyyyMMdd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
        loData.DataBase = BasedeDatos;
        // Integer ids are concatenated as they are, giving 0 when unset. The date is the only
        // quoted argument and has its single quotes doubled.
        loData.Sentencia = @"execute sp_MELVIFEN_EstacionProduccionPersona @tipo = 0 , @ID_EstacionProduccionPersona = "
            + ID_EstacionProduccionPersona
            + ", @ID_EstacionProduccion = " + ID_EstacionProduccion
            + ", @ID_Persona = " + ID_Persona
            + ", @ID_PersonaUsuario = " + ID_PersonaUsuario
            + ", @ID_EstacionProduccionPosicion = " + lI_ID_EstacionProduccionPosicion
            + ", @ID_Estatus = " + ID_Estatus
            + ", @Epp_FechaAsignacion = '" + (FechaAsignacion == null ? null : FechaAsignacion.Replace("'", "''")) + "', @Es_Transferencia = 0";
        // The method returns the ldsEPP field, which is the same field CargaDatos and
        // TranferirPersona pass to GetData on this instance.
        loData.GetData(ref ldsEPP);
        return ldsEPP;
        
    }

    public DataSet CargaDatos()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = @"execute sp_MELVIFEN_EstacionProduccionPersona @tipo = 1 , @ID_EstacionProduccionPersona = "
            + ID_EstacionProduccionPersona
            + ", @ID_EstacionProduccion = " + ID_EstacionProduccion
            + ", @ID_Persona = " + ID_Persona
            + ", @ID_PersonaUsuario = " + ID_PersonaUsuario
            + ", @ID_EstacionProduccionPosicion = " + lI_ID_EstacionProduccionPosicion
            + ", @ID_Estatus = " + ID_Estatus
            + ", @Epp_FechaAsignacion = '" + (FechaAsignacion == null ? null : FechaAsignacion.Replace("'", "''")) + "', @Es_Transferencia = 0";
        loData.GetData(ref ldsEPP);
        return ldsEPP;
    }
    public DataSet TranferirPersona()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = @"execute sp_MELVIFEN_EstacionProduccionPersona @tipo = 2 , @ID_EstacionProduccionPersona = "
            + ID_EstacionProduccionPersona
            + ", @ID_EstacionProduccion = " + ID_EstacionProduccion
            + ", @ID_Persona = " + ID_Persona
            + ", @ID_PersonaUsuario = " + ID_PersonaUsuario
            + ", @ID_EstacionProduccionPosicion = " + lI_ID_EstacionProduccionPosicion
            + ", @ID_Estatus = " + ID_Estatus
            + ", @Epp_FechaAsignacion = '" + (FechaAsignacion == null ? null : FechaAsignacion.Replace("'", "''")) + "', @Es_Transferencia = 1";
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

    public int Es_Tranferencia
    {
        get
        {
            return lI_Es_Tranferencia;
        }
        set
        {
            lI_Es_Tranferencia = value;
        }
    }
    #endregion
}
