/*
 * Builds stored-procedure calls for person-event records from the values held in its properties,
 * runs them, and returns DataSets or a success flag. Each public method first copies BasedeDatos
 * into the data layer it uses, then builds a command string in which text values are trimmed and
 * have their single quotes doubled by EscapaTexto. TerminaTicket and GuardaPersonaEvento run their
 * call inside a transaction that is committed or rolled back by outcome, while the two load
 * methods run without one. The three DataSet methods all put their result in the ldsPersonaEvento
 * field and return it, so each call overwrites what the previous one stored there.
 */
using System;
using System.Data;

public class clsMELVIFEN_Cat_PersonaEvento : clsMELVIFEN_ClaseBase
{
    #region Attributes...

    private int lI_ID_PersonaEvento = 0;
    private int lI_ID_PersonaEmpleado = 0;
    private int lI_ID_EstatusEvento = 0;
    private int lI_ID_PersonaUsuario = 0;
    private int lI_ID_EstatusIncidencia = 0;
    private int lI_ID_PersonaFisica=0;
    private int lI_CantidadDias=0;
    private int lI_ID_Procedimiento = 0;
    private int lI_NumeroEmpleado = 0;
    private DateTime lDt_Pev_FechaRegistro;
    private DateTime lDt_Pev_FechaInicial;
    private DateTime lDt_Pev_FechaTermino;
    private string lSt_ID_Incidencia;
    private string lSt_Pev_Nota;
    private string lSt_DataBase;
    private string lSt_Pev_Referencia;
    private string lSt_Pev_Periodo;
    private string lSt_FechaInicio;
    private string lSt_FechaTermino;
    private string lSt_RazonSocial;
    private string lSt_Pev_GocedeSueldo;
    private string lSt_Pev_Motivo;
    
    #endregion 
    
    #region Methods...

    /// <summary>
    /// Separate data access object used only by CargaPersonaInfo; it gets its database name on each
    /// call instead of going through the base class.
    /// </summary>
    DataAccess loData = new DataAccess();
    

    /// <summary>
    /// Termina ticket
    /// </summary>
    /// <returns>se termina y cierra el ticket en la tabla personaevento</returns>
    public bool TerminaTicket()
    {
        bool lb = false;
        base.BaseDeDatos = BasedeDatos;
        base.BeginTransaction();
        // A null, empty or whitespace-only ID_Incidencia sends SQL NULL rather than a quoted empty
        // string; for example, " A1 " is sent as @ID_Incidencia = 'A1'.
        base.Sentencia = "EXEC sp_MELVIFEN_PersonaEventoTerminaTicket @ID_Incidencia = " +
                        (ID_Incidencia != null && ID_Incidencia.Trim().Length != 0 ? ("'" + EscapaTexto(ID_Incidencia.Trim()) + "'") : "NULL");
        try
        {
            // Any exception is caught and turned into false, so the caller sees only the flag and
            // the finally block rolls back.
            lb=base.ExecConResultadoStd();
        }
        catch
        {
            lb=false;
        }
        finally 
        {
            // Commit or rollback depends only on lb, so a false result from ExecConResultadoStd
            // with no exception also rolls back.
            if (lb)
            {
                base.Commit();
            }
            else 
            {
                base.Rollback();
            }
        }
        return lb;
    }
    /// <summary>
    /// carga de información
    /// </summary>
    /// <returns>carga de información de la tabla PersonaEvento en DataSet</returns>
    public DataSet CargaPersonaEvento()
    {
        base.BaseDeDatos = BasedeDatos;
        // A null text filter is sent as '' rather than NULL, and the numeric filters are also
        // quoted, so unset ones arrive as '0'. @ID_Estatus is appended only when
        // ID_EstatusIncidencia is above zero: 3 adds ",@ID_Estatus = 3", while 0 or a negative
        // value leaves the parameter out.
        base.Sentencia = "sp_MELVIFEN_PersonaEventoCab @ID_Incidencia = '" + EscapaTexto((ID_Incidencia ?? "").Trim()) + "'" + 
                                             ",@FechaInicio = '" + EscapaTexto((FechaInicio ?? "").Trim()) + "'" +
                                             ",@FechaTermino = '" + EscapaTexto((FechaTermino ?? "").Trim()) + "'" +
                                             ",@RazonSocial = '" + EscapaTexto((RazonSocial ?? "").Trim()) + "'" +
                                             ",@ID_EstatusEvento = '" + ID_EstatusEvento.ToString().Trim() + "'" +
                                             ",@ID_PersonaUsuario = '" + ID_PersonaUsuario.ToString().Trim() + "'" +
                                             ",@ID_NumeroEmpleado = '" + NumeroEmpleado.ToString().Trim() + "'" +
                                              (ID_EstatusIncidencia > 0 ? (",@ID_Estatus = " + ID_EstatusIncidencia.ToString() ) : ("") );
        // The result is kept in the shared field as well as returned.
        this.ldsPersonaEvento = GeneraSet();
        return ldsPersonaEvento;
    }
    /// <summary>
    /// guarda el evento
    /// </summary>
    /// <returns>Guarda la información en la tabla PersonaEvento</returns>
    public DataSet GuardaPersonaEvento()
    {
        base.BaseDeDatos = BasedeDatos;
        BeginTransaction();
        // Dates are written as yyyyMMdd HH:mm:ss inside quotes. An unset DateTime property is
        // still sent at its default value, not NULL. ID_EstatusIncidencia and ID_PersonaFisica are
        // quoted, and ID_Procedimiento goes unquoted.
        base.Sentencia =  "sp_MELVIFEN_PersonaEventoCabEdit @id_incidencia = '"+ EscapaTexto((ID_Incidencia ?? "").Trim()) +"'"+
                            ",@ID_PersonaEmpleado = " + ID_PersonaEmpleado.ToString().Trim() +
                            ",@ID_EstatusEvento = " + ID_EstatusEvento.ToString().Trim() +
                            ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() +
                            ",@Pev_FechaInicial = '" +  String.Format("{0:yyyyMMdd HH:mm:ss}", Pev_FechaInicial) + "'" +
                            ",@Pev_FechaTermino = '" + String.Format("{0:yyyyMMdd HH:mm:ss}", Pev_FechaTermino) + "'" +
                            ",@Pev_Nota = '" + EscapaTexto((Pev_Nota ?? "").Trim()) + "'" +
                            ",@Pev_GocedeSueldo = '" + EscapaTexto((Pev_GocedeSueldo ?? "").Trim()) + "'" +
                            ",@ID_EstatusIncidencia = '" + ID_EstatusIncidencia + "'" +
                            ",@Id_PersonaFisica = '" + ID_PersonaFisica + "'" +
                            ",@Pev_Motivo = '" + EscapaTexto((Pev_Motivo ?? "").Trim()) + "'" +
                            ",@Pev_CantidadDias = '" + Pev_CantidadDias.ToString().Trim() + "'" +
                            ",@Pev_Referencia = '" + EscapaTexto((Pev_Referencia ?? "").Trim()) + "'" +
                            ",@Id_Procedimiento = " + ID_Procedimiento.ToString().Trim() +
                            ",@Pev_periodo = '" + EscapaTexto((Pev_Periodo ?? "").Trim()) + "'";
        try
        {
            // GeneraSet runs inside the open transaction, and Commit is reached only if it throws
            // nothing.
            ldsPersonaEvento = GeneraSet();
            Commit();
        }
        catch (Exception ex)
        {
            // On failure the transaction is rolled back and an error result built from code 1 and
            // the exception message replaces the data. The caller therefore always receives a
            // DataSet and must inspect it to tell success from failure.
            Rollback();
            generaResultado(1, ex.Message);
            ldsPersonaEvento = Resultado;
        }
        return ldsPersonaEvento;
    }
    /// <summary>
    /// Carga los datos de PersonaEvento
    /// </summary>
    /// <returns>se cargan los datos de la tabla personaevento</returns>
    public DataSet CargaPersonaInfo()
    {
        // Goes through loData rather than the base class, so no transaction is involved here.
        loData.DataBase = BasedeDatos;
        // The employee id is the procedure's only argument, passed positionally as a quoted
        // string.
        loData.Sentencia = "sp_MELVIFEN_PersonaEventoCabEditPersona '" + ID_PersonaEmpleado.ToString().Trim() + "'";
        // GetData receives the shared field by reference, so what it leaves there is what this
        // method returns.
        loData.GetData(ref ldsPersonaEvento);

        return ldsPersonaEvento;
    }

    private static string EscapaTexto(string valor)
    {
        // Null passes through unchanged. Otherwise each single quote is doubled, so a'b becomes
        // a''b, which keeps the quote inside the surrounding SQL string literal.
        return valor == null ? valor : valor.Replace("'", "''");
    }
    #endregion 

    #region Properties...

    public int ID_PersonaEvento
    {
        get { return lI_ID_PersonaEvento; }
        set { lI_ID_PersonaEvento = value; }
    }
    public int ID_PersonaEmpleado
    {
        get { return lI_ID_PersonaEmpleado; }
        set { lI_ID_PersonaEmpleado = value; }
    }
    public int ID_PersonaFisica
    {
        get { return lI_ID_PersonaFisica; }
        set { lI_ID_PersonaFisica = value; }
    }
    public int ID_EstatusEvento
    {
        get { return lI_ID_EstatusEvento; }
        set { lI_ID_EstatusEvento = value; }
    }
    public int ID_EstatusIncidencia
    {
        get { return lI_ID_EstatusIncidencia; }
        set { lI_ID_EstatusIncidencia = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }
    public int ID_Procedimiento
    {
        get { return lI_ID_Procedimiento; }
        set { lI_ID_Procedimiento = value; }
    }
    public int NumeroEmpleado
    {
        get { return lI_NumeroEmpleado; }
        set { lI_NumeroEmpleado = value; }
    }
    public DateTime Pev_FechaRegistro
    {
        get { return lDt_Pev_FechaRegistro; }
        set { lDt_Pev_FechaRegistro = value; }
    }
    public DateTime Pev_FechaInicial
    {
        get { return lDt_Pev_FechaInicial; }
        set { lDt_Pev_FechaInicial = value; }
    }
    public DateTime Pev_FechaTermino
    {
        get { return lDt_Pev_FechaTermino; }
        set { lDt_Pev_FechaTermino = value; }
    }
    public string ID_Incidencia
    {
        get { return lSt_ID_Incidencia; }
        set { lSt_ID_Incidencia = value; }
    }
    public string Pev_Nota
    {
        get { return lSt_Pev_Nota; }
        set { lSt_Pev_Nota = value; }
    }
    /// <summary>
    /// Plain strings used only as filters by CargaPersonaEvento; they are separate from the
    /// DateTime Pev_FechaInicial and Pev_FechaTermino that GuardaPersonaEvento saves.
    /// </summary>
    public string FechaInicio
    {
        get { return lSt_FechaInicio; }
        set { lSt_FechaInicio = value; }
    }
    public string FechaTermino
    {
        get { return lSt_FechaTermino; }
        set { lSt_FechaTermino = value; }
    }
    public string RazonSocial
    {
        get { return lSt_RazonSocial; }
        set { lSt_RazonSocial = value; }
    }
    public string Pev_GocedeSueldo
    {
        get { return lSt_Pev_GocedeSueldo; }
        set { lSt_Pev_GocedeSueldo = value; }
    }
    public string Pev_Motivo
    {
        get { return lSt_Pev_Motivo; }
        set { lSt_Pev_Motivo = value; }
    }


    public string Pev_Referencia
    {
        get { return lSt_Pev_Referencia; }
        set { lSt_Pev_Referencia = value; }
    }
    public string Pev_Periodo
    {
        get { return lSt_Pev_Periodo; }
        set { lSt_Pev_Periodo = value; }
    }
    public int Pev_CantidadDias
    {
        get { return lI_CantidadDias; }
        set { lI_CantidadDias = value; }
    }
    /// <summary>
    /// Read at the start of every public method and copied into base.BaseDeDatos or
    /// loData.DataBase, so it must be set before any of them is called.
    /// </summary>
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
    #endregion
    #region DataAccssResult


    /// <summary>
    /// Starts as an empty DataSet, so the first by-reference call in CargaPersonaInfo receives an
    /// existing object rather than null.
    /// </summary>
    DataSet ldsPersonaEvento = new DataSet();

    #endregion

}
