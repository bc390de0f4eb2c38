/*
 * Holds one overtime request and turns its properties into calls to four stored procedures: save,
 * query, authorize and reactivate. Each method sets the DataAccess database from BasedeDatos and
 * builds the statement text from the current property values. It runs the statement through the
 * shared DataAccess and returns the shared dsHorasExtras set. Dates are sent as yyyyMMdd and
 * single quotes in text are doubled. Unset values go out as their defaults: zeros, "00:00" and the
 * 1900 date.
 */
using System;
using System.Data;
using System.Data.SqlClient;
/// <summary>
/// Summary description for cls_MELVIFEN_HorasExtras
/// </summary>

public class cls_MELVIFEN_HorasExtras
    {
    //aplicacion
    int lInt_ID_Persona;
    int lInt_ID_Estatus;
    int lInt_ID_PersonaUsuario;
    /// <summary>
    /// Starts null and is passed by reference to every GetData call, so all four methods share and
    /// return it.
    /// </summary>
    DataSet dsHorasExtras;
    //autorizacion
    int lInt_Autorizacion;

    private long lLo_ID_HorasExtras=0;
    private int lInt_ID_PersonaSupervisor=0;
    private int lInt_ID_PersonaGerente=0;
    private int lInt_ID_EstatusSupervisor=0;
    private int lInt_ID_EstatusGerente=0;

    /// <summary>
    /// Day and month are both 01, so parsing gives the same value under day-first or month-first
    /// cultures.
    /// </summary>
    private DateTime lDt_hrsx_FechaInicio=DateTime.Parse("01/01/1900");
    private DateTime lDt_hrsx_FechaTermino=DateTime.Parse("01/01/1900");
    private DateTime lDt_hrsx_FechaSupervisor=DateTime.Parse("01/01/1900");
    private DateTime lDt_hrsx_FechaGerente=DateTime.Parse("01/01/1900");
    /// <summary>
    /// Appended after the start date with a space, so it must be a time text the procedure accepts.
    /// </summary>
    private string lSt_horaInicio = "00:00";
    private string lSt_horaTermino = "00:00";
    /// <summary>
    /// Appended to the statement with the current culture's number formatting.
    /// </summary>
    private float lfl_hrsx_HorasTriples=0;
    private float lfl_hrsx_HorasDobles=0;
    private string lSt_hrsx_ComentarioSupervisor="";
    private string lSt_hrsx_ComentarioGerente="";

    string lSt_DataBase="";

    /// <summary>
    /// One DataAccess per instance; each method overwrites its DataBase and Sentencia before
    /// running.
    /// </summary>
    DataAccess oData=new DataAccess();
    string lSt_tipoPersona = "";
    string lSt_Comentario = "";

	public cls_MELVIFEN_HorasExtras()
	{
          
	}

    /// <summary>
    /// Arguments go in this order: request id, person, supervisor, manager, supervisor status,
    /// manager status, status and user. They are followed by the start and end date-times, the
    /// supervisor and manager dates, double and triple hours, and the two comments. For example, a
    /// start time of "08:30" is sent as the eight-digit start date, a space and 08:30 inside one
    /// quoted argument.
    /// </summary>
    public DataSet HorasExtraGuarda()
    {
        oData.DataBase = BasedeDatos;
        //crea el sp de guardado
        oData.Sentencia = "sp_MELVIFEN_HorasExtras " + ID_HorasExtras.ToString() + "," +
                                                        ID_Persona + "," +
                                                        ID_PersonaSupervisor + "," +
                                                        ID_PersonaGerente + "," +
                                                        ID_EstatusSupervisor + "," +
                                                        ID_EstatusGerente + "," +
                                                        ID_Estatus + "," +
                                                        ID_PersonaUsuario + ",'";

        //fecha inicio
        oData.Sentencia = oData.Sentencia + string.Format(@"{0:yyyyMMdd}", hrsx_FechaInicio) + " " + hrsx_HoraInicio.Trim().Replace("'", "''") + "','";

        //fecha fin
        oData.Sentencia = oData.Sentencia + string.Format(@"{0:yyyyMMdd}", hrsx_FechaTermino) + " " + hrsx_HoraTermino.Trim().Replace("'", "''") + "','";

        //fecha supervisor
        oData.Sentencia = oData.Sentencia + string.Format(@"{0:yyyyMMdd}", hrsx_FechaSupervisor) + "','";

        //fecha gerente
        oData.Sentencia = oData.Sentencia + string.Format(@"{0:yyyyMMdd}", hrsx_FechaGerente) + "'," +

                                                        hrsx_HorasDobles + "," +
                                                        hrsx_HorasTriples + ",'" +
                                                        EscapaComilla(hrsx_ComentarioSupervisor) + "','" +
                                                        EscapaComilla(hrsx_ComentarioGerente) + "'";

        //ejecucion
        oData.GetData(ref dsHorasExtras);


        return dsHorasExtras;
    }

    /// <summary>
    /// Sends the person, the start and end dates without their times, the status and the request
    /// id.
    /// </summary>
    public DataSet HorasExtrasConsulta()
    {
        oData.DataBase = BasedeDatos;
        //crea el sp->consulta el extras
        oData.Sentencia = "exec sp_MELVIFEN_HorasExtrasConsulta " + ID_Persona.ToString() + ",'" +

        //fecha inicio
                            string.Format(@"{0:yyyyMMdd}", hrsx_FechaInicio) + "','" +
        //fecha final
                            string.Format(@"{0:yyyyMMdd}", hrsx_FechaTermino) + "'," +

                            ID_Estatus.ToString() + "," +
                            ID_HorasExtras.ToString();

        //ejecuta el consulta
        oData.GetData(ref dsHorasExtras);

        //retorna el data set
        return dsHorasExtras;
    }

    /// <summary>
    /// TipoPersona is trimmed and upper-cased, so " gerente " is sent as 'GERENTE'; a null
    /// TipoPersona throws NullReferenceException. The comment sent is Comentario, not either hrsx_
    /// comment.
    /// </summary>
    public DataSet HorasExtraAutoriza()
    {
        oData.DataBase = BasedeDatos;

        //crea la ejecución
        oData.Sentencia = "exec sp_MELVIFEN_HorasExtrasAutorizacion " + ID_HorasExtras.ToString() + ",'" +
                                                                    TipoPersona.ToString().Trim().ToUpper().Replace("'", "''") + "'," +
                                                                    Autorizacion.ToString() + "," +
                                                                    ID_PersonaUsuario.ToString() + ",'" +
                                                                    EscapaComilla(Comentario) + "'";


        //ejecuta
        oData.GetData(ref dsHorasExtras);

        //retorna resultados
        return dsHorasExtras;
    }

    /// <summary>
    /// Sends three numeric arguments: request id, person and user.
    /// </summary>
    public DataSet HoraExtraReactiva()
    {
        oData.DataBase = BasedeDatos;

        //sp
        oData.Sentencia = "exec sp_MELVIFEN_HorasExtrasReactiva " + ID_HorasExtras.ToString() + ",";

        //parametros
        oData.Sentencia = oData.Sentencia +ID_Persona.ToString() + "," + ID_PersonaUsuario.ToString();
        
        //retorna tabla
        oData.GetData(ref dsHorasExtras);

        
        return dsHorasExtras;
    }

    /// <summary>
    /// Doubles single quotes, so "it's" becomes "it''s". Null stays null, and string concatenation
    /// turns it into an empty quoted argument.
    /// </summary>
    private static string EscapaComilla(string texto)
    {
        return texto == null ? null : texto.Replace("'", "''");
    }
    
    //COMENTARIO PARA AUTORIZACION
    public String Comentario
    {
        // Read only by HorasExtraAutoriza.
        get
        {
            return lSt_Comentario;
        }

        set
        {
            lSt_Comentario = value;
        }
    }

    //AUTORIZACION
    public Int32 Autorizacion
    {
        // Sent as a bare integer in the authorization call.
        get
        {
            return lInt_Autorizacion;
        }

        set
        {
            lInt_Autorizacion = value;
        }
    }

    //GETTER Y SETTER
    public long ID_HorasExtras
    {
        // Starts at 0 and is the first argument of the save, authorize and reactivate calls, and
        // the last of the query.
        get
        {
            return lLo_ID_HorasExtras;
        }

        set
        {
            lLo_ID_HorasExtras = value;
        }
    }
    public int ID_Persona
    {
        get
        {
            return lInt_ID_Persona;
        }

        set
        {
            lInt_ID_Persona = value;
        }
    }

    public int ID_PersonaSupervisor
    {
        get
        {
            return lInt_ID_PersonaSupervisor;
        }

        set
        {
            lInt_ID_PersonaSupervisor = value;
        }
    }

    public int ID_PersonaGerente
    {
        get
        {
            return lInt_ID_PersonaGerente;
        }

        set
        {
            lInt_ID_PersonaGerente = value;
        }
    }

    public int ID_EstatusSupervisor
    {
        get
        {
            return lInt_ID_EstatusSupervisor;
        }

        set
        {
            lInt_ID_EstatusSupervisor = value;
        }
    }

    public int ID_EstatusGerente
    {
        get
        {
            return lInt_ID_EstatusGerente;
        }

        set
        {
            lInt_ID_EstatusGerente = value;
        }
    }

    public int ID_Estatus
    {
        get
        {
            return lInt_ID_Estatus;
        }

        set
        {
            lInt_ID_Estatus = value;
        }
    }

    public int ID_PersonaUsuario
    {
        get
        {
            return lInt_ID_PersonaUsuario;
        }

        set
        {
            lInt_ID_PersonaUsuario = value;
        }
    }

    /// <summary>
    /// Only the date part is sent; the start time comes from hrsx_HoraInicio in the save call.
    /// </summary>
    public DateTime hrsx_FechaInicio
    {
        get
        {
            return lDt_hrsx_FechaInicio;
        }

        set
        {
            lDt_hrsx_FechaInicio = value;
        }
    }

    public DateTime hrsx_FechaTermino
    {
        get
        {
            return lDt_hrsx_FechaTermino;
        }

        set
        {
            lDt_hrsx_FechaTermino = value;
        }
    }

    public DateTime hrsx_FechaSupervisor
    {
        get
        {
            return lDt_hrsx_FechaSupervisor;
        }

        set
        {
            lDt_hrsx_FechaSupervisor = value;
        }
    }

    public DateTime hrsx_FechaGerente
    {
        get
        {
            return lDt_hrsx_FechaGerente;
        }

        set
        {
            lDt_hrsx_FechaGerente = value;
        }
    }
    public string hrsx_HoraInicio
    {

        get
        { return lSt_horaInicio; }

        set
        { lSt_horaInicio = value; }
    }
    public string hrsx_HoraTermino
    {

        get { return lSt_horaTermino; }
        set { lSt_horaTermino = value; }
    }

    /// <summary>
    /// Sent after the manager date, ahead of triple hours.
    /// </summary>
    public float hrsx_HorasDobles
    {
        get { return lfl_hrsx_HorasDobles; }
        set { lfl_hrsx_HorasDobles = value; }
    }

    public float hrsx_HorasTriples
    {
        get { return lfl_hrsx_HorasTriples; }
        set { lfl_hrsx_HorasTriples = value; }
    }

    public string hrsx_ComentarioSupervisor
    {
        get { return lSt_hrsx_ComentarioSupervisor; }
        set { lSt_hrsx_ComentarioSupervisor = value; }
    }

    public string hrsx_ComentarioGerente
    {
        get { return lSt_hrsx_ComentarioGerente; }
        set { lSt_hrsx_ComentarioGerente = value; }
    }

    public String BasedeDatos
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

    /// <summary>
    /// Read only by HorasExtraAutoriza, which trims and upper-cases it.
    /// </summary>
    public String TipoPersona
    {
        get {
            return lSt_tipoPersona;
        }

        set {

            lSt_tipoPersona = value;
        }
    }
}
