/*
 * Builds and runs stored-procedure calls for work orders. Values the caller sets on the properties
 * are written as literal T-SQL into the inherited Sentencia, and the inherited GeneraSet or
 * ExecConResultadoStd runs that text. The query and save methods send only filled-in values: ints
 * above zero, non-blank strings, and dates other than DateTime.MinValue. Properties keep their
 * values between calls, so any value not wanted in the next call must be reset first. Text values
 * pass through Escapa before they are quoted, and the lookup loaders send fixed statements that
 * read no properties.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;

public class clsMELVIFEN_OrdenTrabajo: clsMELVIFEN_ClaseBase
{

    public SqlTransaction stranValidaPaso;
    public SqlConnection oConnectionValidaPaso;


    #region campos

    private int _ID_PersonaSolicitaServicio;
    private int _ID_PrioridadDepartamento;
    private int _Id_UnidadMedida;
    private int _ID_PersonaEntidad;


    private int _ID_OrdenTrabajo;
    private int _ID_PrioridadDepto;
    private int _ID_PrioridadUsuario;
    private int _ID_Estatus;
    private int _ID_Procedimiento;
    private int _ID_PersonaUsuario;
    private int _ID_PersonaResponsable;
    private int _ID_PersonaAsigna;
    private string _ID_Incidencia;
    private string _Otr_Referencia;
    private string _Otr_Notas;
    private string _Otr_MotivoSolicitud;
    private string _Otr_CantidadPrevio;
    private DateTime _Otr_FechaSolicitaEntrega;
    private DateTime _Otr_FechaCompromisoEntrega;

    #endregion

    #region propiedades

    public int ID_PersonaSolicitaServicio
    {
        get { return _ID_PersonaSolicitaServicio; }
        set { _ID_PersonaSolicitaServicio = value; }
    }



    public int ID_PrioridadDepartamento
    {
        get { return _ID_PrioridadDepartamento; }
        set { _ID_PrioridadDepartamento = value; }
    }


     public int Id_UnidadMedida
    {
        get { return _Id_UnidadMedida; }
        set { _Id_UnidadMedida = value; }
    }

     public int ID_PersonaEntidad
    {
        get { return _ID_PersonaEntidad; }
        set { _ID_PersonaEntidad = value; }
    }



    public int ID_OrdenTrabajo
    {
        get { return _ID_OrdenTrabajo; }
        set { _ID_OrdenTrabajo = value; }
    }


    public int ID_PrioridadDepto
    {
        get { return _ID_PrioridadDepto; }
        set { _ID_PrioridadDepto = value; }
    }




    public int ID_PrioridadUsuario
    {
        get { return _ID_PrioridadUsuario; }
        set { _ID_PrioridadUsuario = value; }
    }


    public int ID_Estatus
    {
        get { return _ID_Estatus; }
        set { _ID_Estatus = value; }
    }


    public int ID_Procedimiento
    {
        get { return _ID_Procedimiento; }
        set { _ID_Procedimiento = value; }
    }


    public int ID_PersonaUsuario
    {
        get { return _ID_PersonaUsuario; }
        set { _ID_PersonaUsuario = value; }
    }


    public int ID_PersonaResponsable
    {
        get { return _ID_PersonaResponsable; }
        set { _ID_PersonaResponsable = value; }
    }


    public int ID_PersonaAsigna
    {
        get { return _ID_PersonaAsigna; }
        set { _ID_PersonaAsigna = value; }
    }


    public string ID_Incidencia
    {
        get { return _ID_Incidencia; }
        set { _ID_Incidencia = value; }
    }


    public string Otr_Referencia
    {
        get { return _Otr_Referencia; }
        set { _Otr_Referencia = value; }
    }


    public string Otr_Notas
    {
        get { return _Otr_Notas; }
        set { _Otr_Notas = value; }
    }


    public string Otr_MotivoSolicitud
    {
        get { return _Otr_MotivoSolicitud; }
        set { _Otr_MotivoSolicitud = value; }
    }



    public string Otr_CantidadPrevio
    {
        get { return _Otr_CantidadPrevio; }
        set { _Otr_CantidadPrevio = value; }
    }


    public DateTime Otr_FechaSolicitaEntrega
    {
        get { return _Otr_FechaSolicitaEntrega; }
        set { _Otr_FechaSolicitaEntrega = value; }
    }



    public DateTime Otr_FechaCompromisoEntrega
    {
        get { return _Otr_FechaCompromisoEntrega; }
        set { _Otr_FechaCompromisoEntrega = value; }
    }

    #endregion

    #region  funciones 

    /// <summary>
    /// Trims the value and doubles each single quote so it can sit inside a '...' literal; for
    /// example, "O'Neil " becomes "O''Neil". The value must not be null, and the query and save
    /// methods check for null before they call it.
    /// </summary>
    private static string Escapa(string valor)
    {
        return valor.Trim().Replace("'", "''");
    }

    public DataSet CargaOrdenTrabajo()
    {
        // ID_OrdenTrabajo is always written first, as NULL when it is zero or less, so each later
        // optional parameter can begin with a comma. Example: ID_OrdenTrabajo 0 and ID_Estatus 3,
        // with everything else unset, gives "EXEC Sp_MELVIFEN_OrdenTrabajoConsulta
        // @ID_OrdenTrabajo = NULL,@ID_Estatus = 3". Otr_CantidadPrevio is sent here under the name
        // @Otr_Cantidad.
        Sentencia = "EXEC Sp_MELVIFEN_OrdenTrabajoConsulta " +
            (ID_OrdenTrabajo <= 0 ? "@ID_OrdenTrabajo = NULL" : "@ID_OrdenTrabajo = " + ID_OrdenTrabajo.ToString()) +
            (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + Escapa(ID_Incidencia) + "'") +
            (ID_Procedimiento <= 0 ? "" : ",@ID_Procedimiento = " + ID_Procedimiento.ToString()) +
            (ID_Estatus <= 0 ? "" : ",@ID_Estatus = " + ID_Estatus.ToString()) +
            (ID_PersonaSolicitaServicio <= 0 ? "" : ",@ID_PersonaSolicitaServicio = " + ID_PersonaSolicitaServicio.ToString()) +
            (ID_PersonaAsigna <= 0 ? "" : ",@ID_PersonaAsigna = " + ID_PersonaAsigna.ToString()) +
            (ID_PersonaResponsable <= 0 ? "" : ",@ID_PersonaResponsable = " + ID_PersonaResponsable.ToString()) +
            (ID_PrioridadUsuario <= 0 ? "" : ",@ID_PrioridadUsuario = " + ID_PrioridadUsuario.ToString()) +
            (ID_PrioridadDepartamento <= 0 ? "" : ",@ID_PrioridadDepartamento = " + ID_PrioridadDepartamento.ToString()) +
            (ID_PersonaEntidad<= 0 ? "" : ",@ID_PersonaEntidad = " + ID_PersonaEntidad.ToString()) +
            (Id_UnidadMedida <= 0 ? "" : ",@ID_UnidadMedida = " + Id_UnidadMedida.ToString()) +
            (ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString()) +
            (Otr_CantidadPrevio == null || Otr_CantidadPrevio.Trim().Length == 0 ? "" : ",@Otr_Cantidad = '" + Escapa(Otr_CantidadPrevio) + "'") +
            (Otr_Referencia == null || Otr_Referencia.Trim().Length == 0 ? "" : ",@Otr_Referencia = '" + Escapa(Otr_Referencia) + "'");

        return GeneraSet();

    }


    public bool SolicitaPrevio()
    {
        Sentencia = "EXEC [Sp_MELVIFEN_SolicitaPrevio] ";
        // Unlike the other calls, the incidence parameter is registered through the base-class
        // ParamAdd and is not written into the statement text.
        ParamAdd("@ID_Incidencia");
        return ExecConResultadoStd();
    }


    public DataSet CargaProcedimiento()
    {
        // Calls the procedure that the save methods use, with 3 as its first positional argument,
        // and reads no properties.
        Sentencia = "Sp_MELVIFEN_OrdenTrabajo 3 ";
        return GeneraSet();
    }


    public DataSet CargaPrioridad()
    {
        Sentencia = "EXEC sp_MELVIFEN_PrioridadConsulta";
        return GeneraSet();
    }

    public DataSet CargaResponsable()
    {

        Sentencia = "sp_MELVIFEN_PersonaResponsable ";
        return GeneraSet();
    }

    public DataSet CargaUnidadMedida()
    {
        Sentencia = "sp_MELVIFEN_ComboUnidadMedida ";
        return GeneraSet();
    }


    public bool GuardaOrdenTrabajo()
    {
        // Uses the same omit-if-unset rules as the query. It also sends both dates, the reason and
        // the notes, but not ID_PersonaUsuario, and Otr_CantidadPrevio goes as
        // @Otr_CantidadPrevio. Example: ID_OrdenTrabajo 12 with Otr_Notas "  " sends
        // "@ID_OrdenTrabajo = 12" and skips the blank notes.
        Sentencia = "EXEC [Sp_MELVIFEN_OrdenTrabajo] " +
            (ID_OrdenTrabajo <= 0 ? "@ID_OrdenTrabajo = NULL" : "@ID_OrdenTrabajo = " + ID_OrdenTrabajo.ToString()) +
            (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + Escapa(ID_Incidencia) + "'") +
            (ID_Procedimiento <= 0 ? "" : ",@ID_Procedimiento = " + ID_Procedimiento.ToString()) +
            (ID_Estatus <= 0 ? "" : ",@ID_Estatus = " + ID_Estatus.ToString()) +
            (ID_PersonaSolicitaServicio <= 0 ? "" : ",@ID_PersonaSolicitaServicio = " + ID_PersonaSolicitaServicio.ToString()) +
            (ID_PersonaAsigna <= 0 ? "" : ",@ID_PersonaAsigna = " + ID_PersonaAsigna.ToString()) +
            (ID_PersonaResponsable <= 0 ? "" : ",@ID_PersonaResponsable = " + ID_PersonaResponsable.ToString()) +
            (ID_PrioridadUsuario <= 0 ? "" : ",@ID_PrioridadUsuario = " + ID_PrioridadUsuario.ToString()) +
            (ID_PrioridadDepartamento <= 0 ? "" : ",@ID_PrioridadDepartamento = " + ID_PrioridadDepartamento.ToString()) +
            (ID_PersonaEntidad <= 0 ? "" : ",@ID_PersonaEntidad = " + ID_PersonaEntidad.ToString()) +
            (Id_UnidadMedida <= 0 ? "" : ",@ID_UnidadMedida = " + Id_UnidadMedida.ToString()) +
            (Otr_Referencia == null || Otr_Referencia.Trim().Length == 0 ? "" : ",@Otr_Referencia = '" + Escapa(Otr_Referencia) + "'") +
            (Otr_CantidadPrevio == null || Otr_CantidadPrevio.Trim().Length == 0 ? "" : ",@Otr_CantidadPrevio = '" + Escapa(Otr_CantidadPrevio) + "'") +
            (Otr_FechaSolicitaEntrega == DateTime.MinValue ? "" : ",@Otr_FechaSolicitaEntrega = '" + Otr_FechaSolicitaEntrega.ToString("yyyMMdd HH:mm:ss") + "'") +
            (Otr_FechaCompromisoEntrega == DateTime.MinValue ? "" : ",@Otr_FechaCompromisoEntrega = '" + Otr_FechaCompromisoEntrega.ToString("yyyMMdd HH:mm:ss") + "'") +
            (Otr_MotivoSolicitud == null || Otr_MotivoSolicitud.Trim().Length == 0 ? "" : ",@Otr_MotivoSolicitud = '" + Escapa(Otr_MotivoSolicitud) + "'") +
            (Otr_Notas == null || Otr_Notas.Trim().Length == 0 ? "" : ",@Otr_Notas = '" + Escapa(Otr_Notas) + "'") ;
        // The success value is whatever ExecConResultadoStd reports for this statement.
        return ExecConResultadoStd();
    }

    public DataSet GuardaOrdenTrabajoAsignacion()
    {
        string fechaCompromiso;
        // DateTime.MinValue is the default of an unset DateTime field, so it means "no date" and
        // is sent as an empty string literal.
        if (Otr_FechaCompromisoEntrega == DateTime.MinValue)
        {
            fechaCompromiso = "";
        }
        else {
            fechaCompromiso = String.Format("{0:yyyyMMdd}", Otr_FechaCompromisoEntrega);
        }
        
        // Arguments are positional with option 7, and the ints are sent even when zero. Example:
        // incidence "A1", assigner 5, responsible 8, department priority 2 and no date give
        // "Sp_MELVIFEN_OrdenTrabajo 7,'A1',0,0,0  ,5,8,0,2,'','',''  ". ID_Incidencia must be set,
        // because Escapa throws on null.
        Sentencia = "Sp_MELVIFEN_OrdenTrabajo 7,'" +
        Escapa(ID_Incidencia) + "',0,0,0  ," +
        ID_PersonaAsigna.ToString() + "," +
        ID_PersonaResponsable.ToString() + ",0," +
        ID_PrioridadDepto.ToString() +
        ",'','','" + fechaCompromiso.ToString() + "'  ";

        return GeneraSet();
    }

    #endregion
}
