/*
 * Holds the filters for a planning status lookup and turns them into EXEC statements for three
 * stored procedures, which run through a DataAccess instance against the database named by
 * BasedeDatos. Callers set the properties first and then call a query method. Each method rebuilds
 * the statement text from the current field values, points loData at BasedeDatos, fills the shared
 * dsPlaneacion and returns it. Because loData and dsPlaneacion are instance fields, repeated calls
 * on one object hand back the same DataSet object.
 */
using System;
using System.Data;
using System.Web;

public class clsMELVIFEN_Prc_Planeacion
{

    /// <summary>
    /// Left at DateTime.MinValue, it means "no start date": the first two queries send NULL, and
    /// the grid query uses today.
    /// </summary>
    private DateTime vPla_FechaInicio;
    /// <summary>
    /// Both DateTime.MinValue and DateTime.MaxValue count as "no end date" in every query method.
    /// </summary>
    private DateTime vPla_FechaTermino;
    private DateTime vPla_FechaRegistro;
    private int vID_PlaneacionEstatus = 0;
    private int vID_Persona = 0;
    private int vID_Vehiculo = 0;
    private int vID_VehiculoTipo = 0;
    private int vID_Estatus = 0;
    private int vID_PersonaUsuario = 0;
    /// <summary>
    /// Zero or a negative value is sent as SQL NULL instead of a number.
    /// </summary>
    private int vID_PersonaSupervisor = 0;

    private string vID_Incidencia = "";
    private string m_BasedeDatos = "";
    private string vReferencia = "";

    /// <summary>
    /// Shared by all query methods, so each call overwrites the Sentencia and DataBase values left
    /// by the previous call.
    /// </summary>
    DataAccess loData = new DataAccess();
    DataSet dsPlaneacion = new DataSet();

    public clsMELVIFEN_Prc_Planeacion() { }

    /// <summary>
    /// Doubles every single quote so the value fits inside a quoted SQL literal, and turns null
    /// into an empty string; for example A'B becomes A''B.
    /// </summary>
    private static string EscapaSql(string valor)
    {
        return valor == null ? "" : valor.Replace("'", "''");
    }

    public DataSet PlaneacionEstatusConsulta()
    {
        // BasedeDatos defaults to an empty string, so it has to be set before any query method is
        // called.
        loData.DataBase = BasedeDatos;

        // The arguments are positional: persona, vehiculo, vehicle type, quoted incidencia, quoted
        // referencia, start, end, supervisor. For example, ID_Persona 5 with everything else unset
        // gives EXEC sp_MELVIFEN_PlaneacionEstatusConsulta 5,0,0,'','',NULL,NULL,NULL.
        loData.Sentencia = "EXEC sp_MELVIFEN_PlaneacionEstatusConsulta " +
        vID_Persona.ToString() + "," +
        vID_Vehiculo.ToString() + "," +
        vID_VehiculoTipo.ToString() + ",'" +
        EscapaSql(vID_Incidencia) + "','" +
        EscapaSql(vReferencia) + "'," +
        (vPla_FechaInicio == System.DateTime.MinValue ? "NULL" : "'" + vPla_FechaInicio.ToString("yyyyMMdd") + " 00:00:01'") + "," +
        (vPla_FechaTermino == System.DateTime.MaxValue || vPla_FechaTermino == System.DateTime.MinValue ? "NULL" : "'" + vPla_FechaTermino.ToString("yyyyMMdd") + " 23:59:59'") + "," +
        (vID_PersonaSupervisor <= 0 ? "NULL" : vID_PersonaSupervisor.ToString());
        // Fills the instance DataSet, which is also the return value, so callers get a reference
        // to shared state and not a fresh copy.
        loData.GetData(ref dsPlaneacion);

        return dsPlaneacion;
    }
    public DataSet PlaneacionEstatusConsultaDia()
    {
        loData.DataBase = BasedeDatos;

        // Same eight positional arguments and the same NULL rules as PlaneacionEstatusConsulta;
        // only the procedure name differs.
        loData.Sentencia = "EXEC sp_MELVIFEN_PlaneacionEstatusConsultaDia " +
        vID_Persona.ToString() + "," +
        vID_Vehiculo.ToString() + "," +
        vID_VehiculoTipo.ToString() + ",'" +
        EscapaSql(vID_Incidencia) + "','" +
        EscapaSql(vReferencia) + "'," +
        (vPla_FechaInicio == System.DateTime.MinValue ? "NULL" : "'" + vPla_FechaInicio.ToString("yyyyMMdd") + " 00:00:01'") + "," +
        (vPla_FechaTermino == System.DateTime.MaxValue || vPla_FechaTermino == System.DateTime.MinValue ? "NULL" : "'" + vPla_FechaTermino.ToString("yyyyMMdd") + " 23:59:59'") + "," +
        (vID_PersonaSupervisor <= 0 ? "NULL" : vID_PersonaSupervisor.ToString());
        loData.GetData(ref dsPlaneacion);

        return dsPlaneacion;
    }
    public DataSet PlaneacionEstatusConsultaDíaGrid()
    {
        loData.DataBase = BasedeDatos;

        // Sends only the date window and the supervisor. Unset dates fall back to today, so an
        // untouched object queries today from 00:00:01 to 23:59:59 with a NULL supervisor.
        loData.Sentencia = "EXEC sp_MELVIFEN_PlaneacionEstatusConsultaDiaGrid " +
        (vPla_FechaInicio == System.DateTime.MinValue ? "'" + System.DateTime.Today.ToString("yyyyMMdd") + " 00:00:01'" : "'" + vPla_FechaInicio.ToString("yyyyMMdd") + " 00:00:01'") + "," +
        (vPla_FechaTermino == System.DateTime.MaxValue || vPla_FechaTermino == System.DateTime.MinValue ? "'" + System.DateTime.Today.ToString("yyyyMMdd") + " 23:59:59'" : "'" + vPla_FechaTermino.ToString("yyyyMMdd") + " 23:59:59'") + "," +
        (vID_PersonaSupervisor <= 0 ? "NULL" : vID_PersonaSupervisor.ToString());
        loData.GetData(ref dsPlaneacion);

        return dsPlaneacion;
    }

    /// <summary>
    /// The database name handed to DataAccess on every query.
    /// </summary>
    public string BasedeDatos { get { return m_BasedeDatos; } set { m_BasedeDatos = value; } }

    public int ID_PlaneacionEstatus { get { return vID_PlaneacionEstatus; } set { vID_PlaneacionEstatus = value; } }
    public int ID_Persona { get { return vID_Persona; } set { vID_Persona = value; } }
    public int ID_Vehiculo { get { return vID_Vehiculo; } set { vID_Vehiculo = value; } }
    public int ID_VehiculoTipo { get { return vID_VehiculoTipo; } set { vID_VehiculoTipo = value; } }
    public int ID_Estatus { get { return vID_Estatus; } set { vID_Estatus = value; } }
    public int ID_PersonaUsuario { get { return vID_PersonaUsuario; } set { vID_PersonaUsuario = value; } }
    public int ID_PersonaSupervisor { get { return vID_PersonaSupervisor; } set { vID_PersonaSupervisor = value; } }
    public DateTime Pla_FechaInicio { get { return vPla_FechaInicio; } set { vPla_FechaInicio = value; } }
    public DateTime Pla_FechaTermino { get { return vPla_FechaTermino; } set { vPla_FechaTermino = value; } }
    public DateTime Pla_FechaRegistro { get { return vPla_FechaRegistro; } set { vPla_FechaRegistro = value; } }
    public string ID_Incidencia { get { return vID_Incidencia; } set { vID_Incidencia = value; } }
    public string Referencia { get { return vReferencia; } set { vReferencia = value; } }

}
