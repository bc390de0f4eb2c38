/*
 * Holds the header data of a shipping order and turns it into EXECUTE statements for stored
 * procedures, which run through a DataAccess instance against the database named in BasedeDatos. A
 * caller sets the properties, BasedeDatos included, and then calls one method. Each method builds
 * the SQL text by joining property values into one string, stores it in loData.Sentencia and fills
 * a DataSet through GetData. CargaOrdenEmbarque, GuardaOrdenEmbarque and CargaOrdenEmbarqueTodas
 * call the same header procedure with @Tipo 1, 2 and 3 and share the field ds. The two query
 * methods turn dd/MM/yyyy texts into quoted date-time literals or NULL, and each call fills a new
 * DataSet.
 */
using System;
using System.Data;


/// <summary>
/// Descripción breve de MELVIFEN_Prc_OrdenEmbarque
/// </summary>
public class cls_MELVIFEN_Prc_OrdenEmbarque
{
    private int m_Tipo;
    private int m_ID_OrdenEmbarque;
    private int m_ID_Procedimiento;
    private int m_ID_Estatus;
    /// <summary>
    /// GuardaOrdenEmbarque is the only method that sends this and the ID_PersonaResponsable,
    /// ID_PersonaMontacarguista and ID_VehiculoTipo values, and it sends SQL NULL for any of them
    /// that is zero or negative.
    /// </summary>
    private int m_ID_Puerta;
    /// <summary>
    /// Starting at 0 means that, unless a caller sets them, the two person ids reach the save
    /// statement as NULL.
    /// </summary>
    private int m_ID_PersonaResponsable = 0;
    private int m_ID_PersonaMontacarguista = 0;
    private int m_ID_VehiculoTipo;
    private int m_ID_PersonaUsuario;
    private int m_ID_Transportista;
    private int m_MostrarLog;
    /// <summary>
    /// Text fields start as empty strings because every method calls ToString() on them, and that
    /// call throws NullReferenceException if a caller sets one to null.
    /// </summary>
    private string m_ID_Incidencia = "";
    private string m_Operador = "";
    private string m_Referencia = "";
    private string m_FechaSalida = "";
    private string m_FechaEmbarque = "";
    private string m_NumECO = "";
    private string m_NumTractor = "";
    private string m_NumRemolque = "";
    private string m_NumPuerta = "";
    private string m_Observaciones = "";
    private string m_TipoTransporte = "";
    private string m_PlacasUnidad = "";
    private bool m_RevisionCheckList = false;
    private bool m_EquipoSeguridad = false;
    private bool m_RevisionExteriorUnidad = false;
    private bool m_RevisionInteriorUnidad = false;
    private string m_ResponsableInspeccion = "";

    /// <summary>
    /// Copied into loData.DataBase at the start of every method, so it must be set before any call.
    /// </summary>
    private string lSt_DataBase = "";

    /// <summary>
    /// Expected as dd/MM/yyyy text; an empty or blank value becomes SQL NULL in the two query
    /// methods.
    /// </summary>
    private string sFechaInicio = "";
    private string sFechaTermino = "";
    string lI_Color = "";


    /// <summary>
    /// Read only by OrdenEmbarqueDesasociar.
    /// </summary>
    private string m_ID_IncidenciaSalida = "";

    /// <summary>
    /// Shared by the three header methods and OrdenEmbarqueDesasociar. GetData receives it by
    /// reference, and whatever it holds afterwards is what those methods return.
    /// </summary>
    DataSet ds = new DataSet();
    /// <summary>
    /// A single DataAccess per instance; each method overwrites its DataBase and Sentencia before
    /// calling GetData.
    /// </summary>
    DataAccess loData = new DataAccess();

    public cls_MELVIFEN_Prc_OrdenEmbarque()
    {
    }



    public DataSet CargaOrdenEmbarque()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenEmbarqueCab @Tipo  = 1 , @ID_OrdenEmbarque  = '"
        + ID_OrdenEmbarque.ToString().Trim() + "', @ID_Incidencia  = '"
        + ID_Incidencia.ToString().Trim().Replace("'", "''") + "', @ID_Procedimiento  = '"
        + ID_Procedimiento.ToString().Trim() + "', @ID_Estatus  = '"
        + ID_Estatus.ToString().Trim() + "', @ID_PersonaUsuario  = '"
        + ID_PersonaUsuario.ToString().Trim() + "', @ID_Transportista  = '"
        + ID_Transportista.ToString().Trim() + "', @Ore_Operador  = '"
        + Operador.ToString().Trim().Replace("'", "''") + "', @Ore_Referencia  = '"
        + Referencia.ToString().Trim().Replace("'", "''") + "', @Ore_FechaEmbarque  = '"
        + FechaEmbarque.ToString().Trim().Replace("'", "''") + "', @Ore_FechaSalida  = '"
        + FechaSalida.ToString().Trim().Replace("'", "''") + "', @Ore_NumECO  = '"
        + NumECO.ToString().Trim().Replace("'", "''") + "', @Ore_NumTractor  = '"
        + NumTractor.ToString().Trim().Replace("'", "''") + "', @Ore_NumRemolque  = '"
        + NumRemolque.ToString().Trim().Replace("'", "''") + "', @Ore_NumPuerta  = '"
        + NumPuerta.ToString().Trim().Replace("'", "''") + "', @Ore_Observaciones  = '"
        + Observaciones.ToString().Trim().Replace("'", "''") + "', @Ore_TipoTransporte  = '"
        + TipoTransporte.ToString().Trim().Replace("'", "''") + "', @Ore_PlacasUnidad  = '"
        + PlacasUnidad.ToString().Trim().Replace("'", "''") + "', @Ore_RevisionCheckList = '"
        + RevisionCheckList + "', @Ore_EquipoSeguridad  = '"
        + EquipoSeguridad + "', @Ore_RevisionExteriorUnidad  = '"
        + RevisionExteriorUnidad + "', @Ore_RevisionInteriorUnidad  = '"
        + RevisionInteriorUnidad + "', @Ore_ResponsableInspeccion  = '" + ResponsableInspeccion.ToString().Replace("'", "''") + "', @ID_Prioridad  = 0, @Error  = null, @ErrorDes = null, @MostrarLog = "
        + MostrarLog;

        // The statement runs only here; building Sentencia has no effect on the database.
        loData.GetData(ref this.ds);
        return ds;
    }

    public DataSet GuardaOrdenEmbarque()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenEmbarqueCab @Tipo = 2, @ID_OrdenEmbarque  = '"
        + ID_OrdenEmbarque.ToString().Trim() + "', @ID_Incidencia  = '"
        + ID_Incidencia.ToString().Trim().Replace("'", "''") + "', @ID_Procedimiento  = '"
        + ID_Procedimiento.ToString().Trim() + "', @ID_Estatus  = '"
        + ID_Estatus.ToString().Trim() + "', @ID_Puerta  = "
        + (ID_Puerta <= 0 ? "NULL" : ID_Puerta.ToString())
        + ", @ID_PersonaResponsable  = " 
        + (ID_PersonaResponsable <= 0 ? "NULL" : ID_PersonaResponsable.ToString())
        + ", @ID_PersonaMontacarguista  = " 
        + (ID_PersonaMontacarguista <= 0 ? "NULL" : ID_PersonaMontacarguista.ToString())
        + ", @ID_VehiculoTipo  = " 
        + (ID_VehiculoTipo <= 0 ? "NULL" : ID_VehiculoTipo.ToString())
        + ", @ID_PersonaUsuario  = '"
        + ID_PersonaUsuario.ToString().Trim() + "', @ID_Transportista  = '"
        + ID_Transportista.ToString().Trim() + "', @Ore_Operador  = '"
        + Operador.ToString().Trim().Replace("'", "''") + "', @Ore_Referencia  = '"
        + Referencia.ToString().Trim().Replace("'", "''") + "', @Ore_FechaEmbarque  = '"
        + FechaEmbarque.ToString().Trim().Replace("'", "''") + "', @Ore_FechaSalida  = '"
        + FechaSalida.ToString().Trim().Replace("'", "''") + "', @Ore_NumECO  = '"
        + NumECO.ToString().Trim().Replace("'", "''") + "', @Ore_NumTractor  = '"
        + NumTractor.ToString().Trim().Replace("'", "''") + "', @Ore_NumRemolque  = '"
        + NumRemolque.ToString().Trim().Replace("'", "''") + "', @Ore_NumPuerta  = '"
        + NumPuerta.ToString().Trim().Replace("'", "''") + "', @Ore_Observaciones  = '"
        + Observaciones.ToString().Trim().Replace("'", "''") + "', @Ore_TipoTransporte  = '"
        + TipoTransporte.ToString().Trim().Replace("'", "''") + "', @Ore_PlacasUnidad  = '"
        + PlacasUnidad.ToString().Trim().Replace("'", "''") + "', @Ore_RevisionCheckList = '"
        + RevisionCheckList + "', @Ore_EquipoSeguridad  = '"
        + EquipoSeguridad + "', @Ore_RevisionExteriorUnidad  = '"
        + RevisionExteriorUnidad + "', @Ore_RevisionInteriorUnidad  = '"
        + RevisionInteriorUnidad + "', @Ore_ResponsableInspeccion  = '"
        + ResponsableInspeccion.ToString().Replace("'", "''") + "', @ID_Prioridad  = 0, @Error  = null, @ErrorDes = null, @MostrarLog = "
        + MostrarLog;

        loData.GetData(ref this.ds);
        return ds;
    }



    public DataSet CargaOrdenEmbarqueTodas()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenEmbarqueCab @Tipo = 3 , @ID_OrdenEmbarque = '"
        + ID_OrdenEmbarque.ToString().Trim() + "', @ID_Incidencia = '"
        + ID_Incidencia.ToString().Trim().Replace("'", "''") + "', @ID_Procedimiento = '"
        + ID_Procedimiento.ToString().Trim() + "', @ID_Estatus = '"
        + ID_Estatus.ToString().Trim() + "', @ID_PersonaUsuario = '"
        + ID_PersonaUsuario.ToString().Trim() + "', @ID_Transportista = '"
        + ID_Transportista.ToString().Trim() + "', @Ore_Operador = '"
        + Operador.ToString().Trim().Replace("'", "''") + "', @Ore_Referencia = '"
        + Referencia.ToString().Trim().Replace("'", "''") + "', @Ore_FechaEmbarque = '"
        + FechaEmbarque.ToString().Trim().Replace("'", "''") + "', @Ore_FechaSalida = '"
        + FechaSalida.ToString().Trim().Replace("'", "''") + "', @Ore_NumECO = '"
        + NumECO.ToString().Trim().Replace("'", "''") + "', @Ore_NumTractor = '"
        + NumTractor.ToString().Trim().Replace("'", "''") + "', @Ore_NumRemolque = '"
        + NumRemolque.ToString().Trim().Replace("'", "''") + "', @Ore_NumPuerta = '"
        + NumPuerta.ToString().Trim().Replace("'", "''") + "', @Ore_Observaciones = '"
        + Observaciones.ToString().Trim().Replace("'", "''") + "', @Ore_TipoTransporte = '"
        + TipoTransporte.ToString().Trim().Replace("'", "''") + "', @Ore_PlacasUnidad = '"
        + PlacasUnidad.ToString().Trim().Replace("'", "''") + "', @Ore_RevisionCheckList = '"
        + RevisionCheckList + "', @Ore_EquipoSeguridad = '"
        + EquipoSeguridad + "', @Ore_RevisionExteriorUnidad = '"
        + RevisionExteriorUnidad + "', @Ore_RevisionInteriorUnidad = '"
        + RevisionInteriorUnidad + "', @Ore_ResponsableInspeccion = '" + ResponsableInspeccion.ToString().Replace("'", "''") + "', @ID_Prioridad = 0, @Error = null, @ErrorDes = null, @MostrarLog = 0";

        loData.GetData(ref this.ds);
        return ds;
    }

    public DataSet OrdenEmbarqueDesasociar()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenEmbarqueDesaciar @Tipo  = 1 , @ID_IncidenciaSalida = '"
        + ID_IncidenciaSalida.ToString().Trim().Replace("'", "''") + "', @Error  = null, @ErrorDesc = null, @MostrarLog = 1";

        loData.GetData(ref this.ds);
        return ds;
    }

    /// <summary>
    /// Muestra los estatus de los embarques
    ///  
    /// </summary> 
    public DataSet ConsultaMntEmbarqueCarga()
    {
        // These start as texts because each ends up as either a quoted literal or the bare word
        // NULL inside the statement.
        string idFechaInicio = "";
        string idFechaTermino = "";
        DataSet hhh = new DataSet();
        
            if (this.FechaInicio.ToString().Trim() != "")
            {
                // Attaches 00:00 so the range starts at the beginning of the start day. A valid
                // dd/MM/yyyy text becomes 'yyyyMMdd 00:00' with the same digits. Text that does
                // not parse becomes DateTime.MinValue and is sent as '00010101 00:00'.
                idFechaInicio = EvaluaFecha(this.FechaInicio, "00:00").ToString("yyyyMMdd HH:mm");
                idFechaInicio = "'" + idFechaInicio + "'";
            }
            else
            {
                // Left unquoted so the procedure receives SQL NULL and not the text NULL.
                idFechaInicio = "NULL";
            }
            if (this.FechaTermino.ToString().Trim() != "")
            {
                // Attaches 23:59 so rows from the end day are included up to its last minute.
                idFechaTermino = EvaluaFecha(this.FechaTermino, "23:59").ToString("yyyyMMdd HH:mm");
                idFechaTermino = "'" + idFechaTermino + "'";
            }
            else
            {
                idFechaTermino = "NULL";
            }

        loData.DataBase = BasedeDatos;
        // The parameter list is the joined fragments from validarParametro, passed through
        // RemoverUltimaComa. The order of the fragments here sets their order in the statement.
        loData.Sentencia =
       "Execute sp_MELVIFEN_Mnt_OrdenEmbarque "            
                    + clsMELVIFEN_ClaseBase.RemoverUltimaComa(clsMELVIFEN_ClaseBase.validarParametro("@Tipo", Tipo.ToString(), false)                
                    + clsMELVIFEN_ClaseBase.validarParametro("@FechaInicio", idFechaInicio.ToString().Trim(), false)
                    + clsMELVIFEN_ClaseBase.validarParametro("@FechaTermino", idFechaTermino.ToString().Trim(), false)
                    + clsMELVIFEN_ClaseBase.validarParametro("@ID_Estatus", ID_Estatus.ToString().Trim().Replace("'",""), false)
                    + clsMELVIFEN_ClaseBase.validarParametro("@Color", Color.ToString(), true)
                    + clsMELVIFEN_ClaseBase.validarParametro("@ID_PersonaUsuario", ID_PersonaUsuario.ToString(), false));

        // Fills a new DataSet and not the shared ds, so this query's result stays separate from
        // the header methods' results.
        loData.GetData(ref hhh);
        return hhh;
    }

    /// <summary>
    /// Carga el grid de Seguimiento de Operaciones
    ///  
    /// </summary> 
    public DataSet CargaGrigSeguimientoOperacion()
    {
        // Uses the same date handling as ConsultaMntEmbarqueCarga, but the statement carries no
        // @Tipo or @Color.
        string idFechaInicio = "";

        string idFechaTermino = "";
        DataSet lsDs = new DataSet();


        if (this.FechaInicio.ToString().Trim() != "")
        {
            idFechaInicio = EvaluaFecha(this.FechaInicio, "00:00").ToString("yyyyMMdd HH:mm");
            idFechaInicio = "'" + idFechaInicio + "'";
        }
        else
        {
            idFechaInicio = "NULL";
        }
        if (this.FechaTermino.ToString().Trim() != "")
        {
            idFechaTermino = EvaluaFecha(this.FechaTermino, "23:59").ToString("yyyyMMdd HH:mm");
            idFechaTermino = "'" + idFechaTermino + "'";
        }
        else
        {
            idFechaTermino = "NULL";
        }

        loData.DataBase = BasedeDatos;
        loData.Sentencia =
       "Execute sp_MELVIFEN_Mnt_SeguimientoOperaciones "
                    + clsMELVIFEN_ClaseBase.RemoverUltimaComa(clsMELVIFEN_ClaseBase.validarParametro("@FechaInicio", idFechaInicio.ToString().Trim(), false)
                    + clsMELVIFEN_ClaseBase.validarParametro("@FechaTermino", idFechaTermino.ToString().Trim(), false)
                    + clsMELVIFEN_ClaseBase.validarParametro("@ID_Estatus",ID_Estatus.ToString().Trim().Replace("'",""), false)
        + clsMELVIFEN_ClaseBase.validarParametro("@ID_PersonaUsuario", ID_PersonaUsuario.ToString(), false));

        // The result goes into the local DataSet created above, so repeated calls do not share a
        // result object.
        loData.GetData(ref lsDs);

        return lsDs;
    }


    /// <summary>
    /// Joins date and time with a space and parses them with the exact pattern dd/MM/yyyy HH:mm. In
    /// that pattern the slash stands for the current culture's date separator, so input must use
    /// that separator. Any exception returns DateTime.MinValue in place of throwing.
    /// </summary>
    private DateTime EvaluaFecha(string _Fecha, string _Hora)
    {
        DateTime value;
        try
        {
            value = DateTime.ParseExact(_Fecha.Trim() + " " + _Hora.Trim(), "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.CurrentCulture);
        }
        catch
        {
            // Callers do not check for this value; they format it like any other date.
            return DateTime.MinValue;
        }

        return value;
    }

    /// <summary>
    /// Has an effect only through ConsultaMntEmbarqueCarga.
    /// </summary>
    public int Tipo
    {
        get { return m_Tipo; }
        set { m_Tipo = value; }
    }

    /// <summary>
    /// Read only by CargaOrdenEmbarque and GuardaOrdenEmbarque.
    /// </summary>
    public int MostrarLog
    {
        get { return m_MostrarLog; }
        set { m_MostrarLog = value; }
    }

    public int ID_OrdenEmbarque
    {
        get { return m_ID_OrdenEmbarque; }
        set { m_ID_OrdenEmbarque = value; }
    }

    public int ID_Procedimiento
    {
        get { return m_ID_Procedimiento; }
        set { m_ID_Procedimiento = value; }
    }

    public int ID_Estatus
    {
        get { return m_ID_Estatus; }
        set { m_ID_Estatus = value; }
    }

    /// <summary>
    /// Zero or negative means NULL to GuardaOrdenEmbarque; the other methods ignore it.
    /// </summary>
    public int ID_Puerta
    {
        get { return m_ID_Puerta; }
        set { m_ID_Puerta = value; }
    }

    public int ID_PersonaMontacarguista
    {
        get { return m_ID_PersonaMontacarguista; }
        set { m_ID_PersonaMontacarguista = value; }
    }

    public int ID_PersonaResponsable
    {
        get { return m_ID_PersonaResponsable; }
        set { m_ID_PersonaResponsable = value; }
    }

    public int ID_VehiculoTipo
    {
        get { return m_ID_VehiculoTipo; }
        set { m_ID_VehiculoTipo = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return m_ID_PersonaUsuario; }
        set { m_ID_PersonaUsuario = value; }
    }

    public int ID_Transportista
    {
        get { return m_ID_Transportista; }
        set { m_ID_Transportista = value; }
    }

    public string ID_Incidencia
    {
        get { return m_ID_Incidencia; }
        set { m_ID_Incidencia = value; }
    }

    /// <summary>
    /// Used only by OrdenEmbarqueDesasociar.
    /// </summary>
    public string ID_IncidenciaSalida
    {
        get { return m_ID_IncidenciaSalida; }
        set { m_ID_IncidenciaSalida = value; }
    }

    public string Operador
    {
        get { return m_Operador; }
        set { m_Operador = value; }
    }

    public string Referencia
    {
        get { return m_Referencia; }
        set { m_Referencia = value; }
    }

    public string FechaSalida
    {
        get { return m_FechaSalida; }
        set { m_FechaSalida = value; }
    }

    public string FechaEmbarque
    {
        get { return m_FechaEmbarque; }
        set { m_FechaEmbarque = value; }
    }

    public string NumECO
    {
        get { return m_NumECO; }
        set { m_NumECO = value; }
    }

    public string NumTractor
    {
        get { return m_NumTractor; }
        set { m_NumTractor = value; }
    }

    public string NumRemolque
    {
        get { return m_NumRemolque; }
        set { m_NumRemolque = value; }
    }

    public string NumPuerta
    {
        get { return m_NumPuerta; }
        set { m_NumPuerta = value; }
    }

    public string Observaciones
    {
        get { return m_Observaciones; }
        set { m_Observaciones = value; }
    }

    public string TipoTransporte
    {
        get { return m_TipoTransporte; }
        set { m_TipoTransporte = value; }
    }

    public string PlacasUnidad
    {
        get { return m_PlacasUnidad; }
        set { m_PlacasUnidad = value; }
    }

    public string ResponsableInspeccion
    {
        get { return m_ResponsableInspeccion; }
        set { m_ResponsableInspeccion = value; }
    }

    /// <summary>
    /// Like the other three inspection flags, it reaches the header procedure as the quoted text
    /// 'True' or 'False'.
    /// </summary>
    public bool RevisionCheckList
    {
        get { return m_RevisionCheckList; }
        set { m_RevisionCheckList = value; }
    }

    public bool EquipoSeguridad
    {
        get { return m_EquipoSeguridad; }
        set { m_EquipoSeguridad = value; }
    }

    public bool RevisionExteriorUnidad
    {
        get { return m_RevisionExteriorUnidad; }
        set { m_RevisionExteriorUnidad = value; }
    }

    public bool RevisionInteriorUnidad
    {
        get { return m_RevisionInteriorUnidad; }
        set { m_RevisionInteriorUnidad = value; }
    }

    /// <summary>
    /// Must name the target database before any method runs, because every method copies it into
    /// loData.DataBase.
    /// </summary>
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    /// <summary>
    /// Read only by the two query methods, which expect dd/MM/yyyy and send NULL when it is blank.
    /// </summary>
    public string FechaInicio 
    {
        get{ return sFechaInicio;}
        set{ sFechaInicio = value;}
    }

    public string FechaTermino
    {
        get { return sFechaTermino; }
        set { sFechaTermino = value; }
    }

    public string Color
    {
        get
        {
            return lI_Color;
        }

        set
        {
            lI_Color = value;
        }
    }
}
