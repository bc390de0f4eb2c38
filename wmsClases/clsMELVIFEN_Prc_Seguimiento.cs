/*
 * Runs the ticket-tracking queries and updates for a shipment order by building EXEC strings for
 * stored procedures and sending them through one shared DataAccess object, and fills Excel
 * templates with FlexCel. Callers set properties such as BasedeDatos, Orden, Id_incidencia,
 * Plantilla and ArchivoDestino before calling the methods that read them. Most save methods read
 * the first row of the first result table, treat an "Error" value of "0" as success, and otherwise
 * copy a message into Error. Text values go through EscapaSql and numeric ids through NumeroSql
 * before being concatenated into the statement.
 */
using FlexCel.Core;
using FlexCel.Report;
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;

public class clsMELVIFEN_Prc_Seguimiento : clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// Backing fields for the public properties; the ones read by the query methods must be set
    /// before those methods run.
    /// </summary>
    string m_FechaInicio;
    string m_FechaTermino;
    string m_Fecha;
    /// <summary>
    /// Backs ID_Incidencia, which is a different field from m_Id_incidencia below; setting one
    /// leaves the other unchanged.
    /// </summary>
    string m_Id_Incidencia;
    int m_Id_Proceso;
    /// <summary>
    /// Shared by every method, so DataBase and Sentencia hold whatever the last call set.
    /// </summary>
    DataAccess oData = new DataAccess();
    /// <summary>
    /// Passed by ref to every GetData call, so query methods hand back the object held in this
    /// field after the call rather than a DataSet of their own.
    /// </summary>
    DataSet ds = new DataSet();
    /// <summary>
    /// Starts empty, and the methods only assign it on failure, so it keeps the last failure
    /// message even after later calls succeed.
    /// </summary>
    string m_Error = "";
    string m_Servidor;
    string m_Orden;
    string m_Plantilla = "";
    string m_Aerolinea = "";
    string m_DUI = "";
    string m_ReceivedBy = "";
    string m_ArchivoSalida;
    string m_Notas;
    string m_Contacto;
    /// <summary>
    /// Backs Id_incidencia, the id read by ConsultaTicket, GuardarNotas_Ticket,
    /// ActualizaSeguimiento and EnviaNotificacionSalida.
    /// </summary>
    string m_Id_incidencia;
 
    public clsMELVIFEN_Prc_Seguimiento()
    {
    }

    /// <summary>
    /// Doubles every single quote so the value can sit inside a quoted T-SQL literal; for example
    /// O'Brien becomes O''Brien. Null stays null, and string concatenation turns it into an empty
    /// literal ''.
    /// </summary>
    private static string EscapaSql(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    /// <summary>
    /// Parses the value as a whole number with the invariant culture and writes it back out, so
    /// only digits and an optional sign reach the statement; " 42 " becomes "42". Decimals, text,
    /// null or values beyond the range of long throw.
    /// </summary>
    private static string NumeroSql(string valor)
    {
        return long.Parse(valor, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Looks up the order held in Orden; Orden must be set first, because Trim on null throws.
    /// </summary>
    public DataSet BuscaIncidencia()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "exec sp_MELVIFEN_BuscaIncidencia '" + EscapaSql(Orden.Trim()) + "'";
        oData.GetData(ref ds);
        return ds;
    }

    /// <summary>
    /// Uses a fresh DataSet and a process-catalog object that always queries FH_GESTION, whatever
    /// BasedeDatos holds.
    /// </summary>
    public DataSet Obtieneprocesos(string id_incidencia, string Idioma)
    {
        ds = new DataSet();
        clsMELVIFEN_Cat_Proceso Clase = new clsMELVIFEN_Cat_Proceso();

        Clase.Idioma = Idioma;
        Clase.BasedeDatos = "FH_GESTION";
        Clase.ID_Incidencia = id_incidencia;
        ds = Clase.CargaProceso();
        Clase = null;
        return ds;
    }

    /// <summary>
    /// Parses Fecha with the current culture and sends it as an eight-digit yyyyMMdd literal. On
    /// failure it stores the "Error" column itself in Error, not a "Descripcion" column. A missing
    /// result row or an unparsable date throws to the caller.
    /// </summary>
    public bool GuardaMAWB(string id_Incidencia, string MAWB, string ClaveProducto, string Fecha)
    {
        bool lbSalida = false;

        oData.DataBase = "FH_CALRANEX";
        oData.Sentencia = "exec sp_MELVIFEN_GuardaMAWB @id_Incidencia='" + EscapaSql(id_Incidencia.Trim()) + "',@ClaveProducto='" + EscapaSql(ClaveProducto.Trim()) + "',@MAWB='" + EscapaSql(MAWB.Trim()) + "',@Fecha='" + string.Format("{0:yyyyMMdd}", DateTime.Parse(Fecha)) + "'";
        oData.GetData(ref ds);
        lbSalida = ds.Tables[0].Rows[0]["Error"].ToString() == "0";
        if (!lbSalida)
        {
            Error = ds.Tables[0].Rows[0]["Error"].ToString().Trim();
        }

        return lbSalida;
    }

    /// <summary>
    /// Sends the person id unquoted as an int and the trimmed incidence id quoted. An "Error" of
    /// "0" means success; otherwise "Descripcion" becomes Error.
    /// </summary>
    public bool GuardaTipoProducto3b18Cb(string ID_Incidencia, int ID_Persona, string TipoProducto)
    {
        bool lbSalida = false;

        oData.DataBase = "FH_CALRANEX";
        oData.Sentencia = "exec sp_MELVIFEN_GuardaTipoProducto3b18 @id_Incidencia='" + EscapaSql(ID_Incidencia.Trim()) + "',@ID_Persona=" + ID_Persona + ",@TipoProducto='" + EscapaSql(TipoProducto) + "'";
        oData.GetData(ref ds);
        lbSalida = ds.Tables[0].Rows[0]["Error"].ToString() == "0";
        if (!lbSalida)
        {
            Error = ds.Tables[0].Rows[0]["Descripcion"].ToString().Trim();
        }

        return lbSalida;
    }

    /// <summary>
    /// id_Proceso decides whether anything is saved at all. Only 125, 127 and 128 give msCampo a
    /// value; any other process returns true without calling the database. msCampo is used only for
    /// that check and is not sent. The procedure always receives every field.
    /// </summary>
    public bool GuardaDatos(string id_incidencia, string id_Proceso, string id_Persona, string Aerolinea, string DUI, string ReceivedBy, string MAWB, string HAWB, bool RollBack)
    {
        string msCampo = "";
        string msValor = "";
        string vsavance = id_Proceso.ToString();
        switch (vsavance)
        {
            case "125":
                msCampo = "C3B18_Aerolinea='" + Aerolinea + "'" + ",C3b18_MAWB='" + MAWB + "'" + ", C3b18_HAWB='" + HAWB + "'";
                break;
            case "127":
                msCampo = "C3b18_DUI";
                msValor = DUI;
                break;
            case "128":
                msCampo = "C3b18_ReceivedBy";
                msValor = ReceivedBy;
                break;
        }

        bool lbsalida = false;
        // For processes 125, 127 and 128 the call is made; database and parse failures are caught
        // and returned as false with the message in Error.
        if (msCampo.Trim().Length > 0)
        {
            oData.DataBase = BasedeDatos;
            try
            {

                // id_Proceso goes through NumeroSql, so a non-numeric value throws inside the try
                // and ends up in Error. RollBack is appended as the C# text of the bool.
                oData.Sentencia = "exec sp_Actualizab2b3b18Cab @id_incidencia='" + EscapaSql(id_incidencia) + "',@id_proceso=" + NumeroSql(id_Proceso) + ",@Aerolinea='" + EscapaSql(Aerolinea) + "', @MAWB ='" + EscapaSql(MAWB) + "', @HAWB='" + EscapaSql(HAWB) + "',@DUI='" + EscapaSql(DUI) + "', @Recibidopor ='" + EscapaSql(ReceivedBy) + "',@Rollback=" + RollBack;
                oData.GetData(ref ds);
                if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() != "0")
                {
                    Error = ds.Tables[0].Rows[0]["Descripcion"].ToString();
                    lbsalida = false;
                }
                else
                    lbsalida = true;
            }
            catch (Exception ex)
            {
                Error = ex.Message;
                lbsalida = false;
            }
        }
        else
        {
            lbsalida = true;
        }

        return lbsalida;
    }

    /// <summary>
    /// Takes the user id from the web session; outside a request, or with no ID_Persona in the
    /// session, the failure is caught and its message is stored in Error.
    /// </summary>
    public bool GuardaFraccionProducto(string ClaveProducto, string FraccionArancelaria, string DescripcionEspanol)
    {
        bool lbSalida = false;

        try
        {
            oData.DataBase = BasedeDatos;
            oData.Sentencia = "exec sp_MELVIFEN_ActualizaFracion @ClaveProducto='" + EscapaSql(ClaveProducto) + "',@Fraccion='" + EscapaSql(FraccionArancelaria) + "',@DescripcionEs='" + EscapaSql(DescripcionEspanol) + "', @id_PersonaUsuario=" + HttpContext.Current.Session["ID_Persona"].ToString();
            oData.GetData(ref ds);
            if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() != "0")
            {
                Error = ds.Tables[0].Rows[0]["Descripcion"].ToString();
                lbSalida = false;
            }
            else
                lbSalida = true;
        }
        catch (Exception ex)
        {
            Error = ex.Message;
            lbSalida = false;
        }

        return lbSalida;
    }

    /// <summary>
    /// Same pattern as GuardaTipoProducto3b18Cb: the call is not wrapped in try, so a missing
    /// result row throws to the caller instead of setting Error.
    /// </summary>
    public bool GuardaJobNumer3b18Cb(string ID_Incidencia, int ID_Persona, string jobNumber)
    {
        bool lbSalida = false;

        oData.DataBase = "FH_CALRANEX";
        oData.Sentencia = "exec sp_MELVIFEN_GuardarJobNumber3b18 @id_Incidencia='" + EscapaSql(ID_Incidencia.Trim()) + "',@ID_Persona=" + ID_Persona + ", @job='" + EscapaSql(jobNumber) + "'";
        oData.GetData(ref ds);
        lbSalida = ds.Tables[0].Rows[0]["Error"].ToString() == "0";
        if (!lbSalida)
        {
            Error = ds.Tables[0].Rows[0]["Descripcion"].ToString().Trim();
        }

        return lbSalida;
    }

    /// <summary>
    /// Returns the delay causes recorded for a ticket, from the database in BasedeDatos.
    /// </summary>
    public DataSet MostrarCausasDeRetraso(string ticket)
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "Exec sp_MELVIFEN_CausasRetrasoMostrar @ticket='" + EscapaSql(ticket) + "'";
        oData.GetData(ref ds);
        return ds;
    }

    /// <summary>
    /// Free-text search over delay causes; the text goes inside a quoted literal after escaping.
    /// </summary>
    public DataSet BuscarCausasDeRetraso(string texto)
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "Exec sp_MELVIFEN_CausasRetrasoBuscar @texto='" + EscapaSql(texto) + "'";
        oData.GetData(ref ds);
        return ds;
    }

    public DataSet ObtenerProcesosIncidenciaDetalle(string idIncidencia)
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "Exec sp_MELVIFEN_CausasRetrasoProcesos @ticket = '" + EscapaSql(idIncidencia) + "'";
        oData.GetData(ref ds);
        return ds;
    }

    /// <summary>
    /// Every id is sent as a quoted string. It returns false and fills Error from "Descripcion"
    /// when "Error" is not "0".
    /// </summary>
    public bool AgregarCausaDeRetraso(string idIncidencia, string IdIncidenciaDetalle, string idEstatus, string idPersonaUsuario)
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "Exec sp_MELVIFEN_CausasRetrasoAgregar @ID_Incidencia = '" + EscapaSql(idIncidencia) + "' ,@ID_IncidenciaDetalle = '" + EscapaSql(IdIncidenciaDetalle) + "' ,@ID_Estatus = '" + EscapaSql(idEstatus) + "' ,@ID_PersonaUsuario = '" + EscapaSql(idPersonaUsuario) + "'";
        oData.GetData(ref ds);
        if (ds.Tables[0].Rows[0]["Error"].ToString() != "0")
        {
            Error = ds.Tables[0].Rows[0]["Descripcion"].ToString().Trim();
            return false;
        }
        else
            return true;
    }

    /// <summary>
    /// Two steps. First a permission check for this process and person; an empty result means no
    /// permission. Only then is the status update run. Every failure, including parse errors from
    /// NumeroSql, is caught and ends as false with the message in Error.
    /// </summary>
    public bool AvanzaTicket(string id_incidencia, string id_Proceso, string id_Persona, string Fecha)
    {
        bool lbsalida = false;

        try
        {
            oData.DataBase = BasedeDatos;
            oData.Sentencia = "exec fh_Gestion..sp_FH_SeguridadProcesosBolivia  @id_entidad=173,@id_proceso =" + NumeroSql(id_Proceso) + ",@id_persona =" + NumeroSql(id_Persona);
            oData.GetData(ref ds);
            if (ds.Tables[0].Rows.Count > 0)
            {
                // Both queries reuse ds, so the permission result is gone once this call returns.
                oData.Sentencia = "exec FH_GESTION..Sp_ADS_ActualizaEstatusA @Id_Incidencia =" + NumeroSql(id_incidencia) + ",@Id_Proceso=" + NumeroSql(id_Proceso) + ",@Id_IncidenciaDetalle =-1,@Id_Persona=" + NumeroSql(id_Persona) + ",@Fecha='" + EscapaSql(Fecha) + "',@Condicion='T'";
                oData.GetData(ref ds);
                // The first cell of the result decides the outcome. 0 is success, 1 reports an
                // invalid progress date, and any other value reports that progress is not
                // complete.
                lbsalida = int.Parse(ds.Tables[0].Rows[0][0].ToString()) == 0;
                if (int.Parse(ds.Tables[0].Rows[0][0].ToString()) == 1)
                {
                    if (!lbsalida)
                        throw new InvalidProgramException("Invalid tracking progress Date");
                }
                else
                {
                    if (!lbsalida)
                        throw new InvalidProgramException("tracking progress no completed");
                }
            }
            else
            {
                throw new InvalidProgramException("You don´t have permission");
            }
        }
        catch (Exception ex)
        {
            Error = ex.Message;
            lbsalida = false;
        }

        return lbsalida;
    }

    /// <summary>
    /// ArchivoDestino must hold a folder prefix on entry, because it is overwritten with prefix +
    /// "ReporteSeguimiento" + a timestamp + ".xls"; a second call appends to the full path left by
    /// the first.
    /// </summary>
    public bool GeneraReporteSeguimiento(DataSet dsInfo)
    {
        bool lbSalida = false;
        ArchivoDestino = ArchivoDestino + "ReporteSeguimiento" + string.Format("{0:ddMMyyyy_HHmmss}", System.DateTime.Now) + ".xls";
        FlexCelReport oReporte = new FlexCelReport();
        try
        {
            // The template's "Fac" range is filled from the first table of the caller's DataSet;
            // the template file is opened read-only with shared read/write so it can stay open
            // elsewhere.
            oReporte.AddTable("Fac", dsInfo.Tables[0]);
            oReporte.SetValue("BookCount", 0);
            using (System.IO.FileStream Fuente = new System.IO.FileStream(Plantilla, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
            {
                using (System.IO.FileStream Destino = new System.IO.FileStream(ArchivoDestino, System.IO.FileMode.Create))
                {
                    oReporte.Run(Fuente, Destino);
                }

                Fuente.Close();
            }

            lbSalida = true;
        }
        catch (Exception ex)
        {
            Error = ex.Message;
            lbSalida = false;
        }

        return lbSalida;
    }

    /// <summary>
    /// Builds the path from Orden under c:\tmp\ with a date, hour and seconds stamp, then loads the
    /// header, detail and total tables the template expects. The procedure must return at least
    /// three tables.
    /// </summary>
    public bool GeneraArchivo()
    {
        ClsUtilities cUtilerias = new ClsUtilities();
        bool lbSalida = false;
        FlexCelReport oReporte;
        System.IO.FileStream Fuente, Destino;
        ArchivoDestino = @"c:\tmp\" + Orden + "_" + string.Format("{0:yyyyMMdd_HHss}", System.DateTime.Now) + ".xls";
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "exec sp_MELVIFEN_GeneraArchivoBolivia '" + EscapaSql(Orden.Trim()) + "'";
        oData.GetData(ref ds);
        // An empty header table throws outside the try, so that case reaches the caller as an
        // exception instead of a false result with Error set.
        if (ds.Tables[0].Rows.Count > 0)
        {
            try
            {
                oReporte = new FlexCelReport();
                oReporte.AddTable("b2bCab", ds.Tables[0]);
                oReporte.AddTable("b2bDet", ds.Tables[1]);
                oReporte.AddTable("b2bTotal", ds.Tables[2]);
                oReporte.SetValue("BookCount", 0);
                using (Fuente = new System.IO.FileStream(Plantilla, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                {
                    using (Destino = new System.IO.FileStream(ArchivoDestino, System.IO.FileMode.Create))
                    {
                        oReporte.Run(Fuente, Destino);
                    }
                    Fuente.Close();
                }

                lbSalida = true;
            }
            catch (Exception ex)
            {
                Error = ex.Message;
                lbSalida = false;
            }

        }
        else
        {
            throw new InvalidProgramException("Some items have incomplete information");
        }

        return lbSalida;
    }

    /// <summary>
    /// The placeholder row with id -1 goes through UNION, and ORDER BY sorts the combined result,
    /// so 'Select...' is placed by its text among the airline names.
    /// </summary>
    public DataSet CargaAerolineas()
    {
        oData.DataBase = "FH_CALRANEX";
        oData.Sentencia = "Select -1 ID_Aerolinea,'Select...' Aer_Descripcion union select id_Aerolinea, Aer_Descripcion from melvifen_aerolineas order by Aer_Descripcion";
        oData.GetData(ref ds);
        return ds;
    }

    /// <summary>
    /// Goes through the base class's Sentencia, ParamAdd and GeneraSet instead of oData, naming
    /// four parameters in this order.
    /// </summary>
    public DataSet Busca2b18()
    {
        Sentencia = "EXEC sp_MELVIFEN_b2b_3b18Cab_Consulta_IMPEXP ";
        ParamAdd("@FechaInicio");
        ParamAdd("@FechaTermino");
        ParamAdd("@ID_Incidencia");
        ParamAdd("@ID_Proceso");
        return GeneraSet();
    }

    /// <summary>
    /// Passes straight through to the base class's BaseDeDatos, which is the database used by the
    /// methods that do not name one themselves.
    /// </summary>
    public string BasedeDatos
    {
        get
        {
            return BaseDeDatos;
        }
        set
        {
            BaseDeDatos = value;
        }
    }

    public string FechaInicio
    {
        get
        {
            return m_FechaInicio;
        }
        set
        {
            m_FechaInicio = value;
        }
    }

    public string FechaTermino
    {
        get
        {
            return m_FechaTermino;
        }
        set
        {
            m_FechaTermino = value;
        }
    }

    public string Fecha
    {
        get
        {
            return m_Fecha;
        }
        set
        {
            m_Fecha = value;
        }
    }

    public string ID_Incidencia
    {
        get
        {
            return m_Id_Incidencia;
        }
        set
        {
            m_Id_Incidencia = value;
        }
    }

    public int ID_Proceso
    {
        get
        {
            return m_Id_Proceso;
        }
        set
        {
            m_Id_Proceso = value;
        }
    }

    /// <summary>
    /// Parses Fecha with the invariant culture and sends it as "yyyyMMdd HH:mm". It succeeds only
    /// when the first result cell is 0; a missing row or non-numeric cell throws.
    /// </summary>
    public bool GuardaSeguimientoAveritt(string Guia, string Proceso, string Fecha, string Lugar)
    {
        bool lb = false;

        System.Globalization.CultureInfo Cultura = System.Globalization.CultureInfo.InvariantCulture;

        oData.DataBase = "FH_CALRANEX";
        oData.Sentencia = "exec sp_MELVIFEN_SeguimientoServicios @RMA='" + EscapaSql(Guia) + "',@ID_Carrier =2,@tra_Mensaje ='" + EscapaSql(Proceso) + "',@tra_FechaMensaje ='" + string.Format("{0:yyyyMMdd HH:mm}", DateTime.Parse(Fecha, Cultura)) + "',@tra_Lugar='" + EscapaSql(Lugar) + "'";
        oData.GetData(ref ds);
        lb = int.Parse(ds.Tables[0].Rows[0][0].ToString()) == 0;
        return lb;
    }
    public DataSet ConsultaSTracking(string RMA)
    {
        oData.DataBase = "FH_CALRANEX";
        oData.Sentencia = "exec sp_MELVIFEN_SeguimientoConsultaRMA @RMA='" + EscapaSql(RMA) + "'";
        oData.GetData(ref ds);
        return ds;
    }


    /// <summary>
    /// Sent without EXEC, so it relies on the procedure call being the first statement of the
    /// batch. It returns the first column of the first row, and an empty string when there is no
    /// table or no row.
    /// </summary>
    public string BuscaGuia(string RMA)
    {
        string lbsalida = "";

        oData.DataBase = "FH_CALRANEX";

        oData.Sentencia = "sp_MELVIFEN_ConsultaGuia @Ticket='" + EscapaSql(RMA) + "'";
        oData.GetData(ref ds);

        if (ds.Tables.Count > 0)
        {
            if (ds.Tables[0].Rows.Count == 0)
                lbsalida = "";
            else
                lbsalida = ds.Tables[0].Rows[0][0].ToString();
        }
        else
            lbsalida = "";

        return lbsalida;
    }

    /// <summary>
    /// Freight and weight are sent as quoted strings, so their numeric format is left to the
    /// procedure.
    /// </summary>
    public bool GuardaFletePesoAduana(string idIncidencia, string flete, string peso)
    {
        bool lbSalida = false;

        oData.DataBase = "FH_CALRANEX";
        oData.Sentencia = "exec sp_MELVIFEN_GuardarFletePesoAduana @id_Incidencia='" + EscapaSql(idIncidencia) + "' , @flete ='" + EscapaSql(flete) + "', @peso ='" + EscapaSql(peso) + "'";
        oData.GetData(ref ds);
        lbSalida = ds.Tables[0].Rows[0]["Error"].ToString() == "0";
        if (!lbSalida)
        {
            Error = ds.Tables[0].Rows[0]["Descripcion"].ToString().Trim();
        }

        return lbSalida;
    }
    /// <summary>
    /// Same as GeneraArchivo() except the output path comes from the parameter, which hides the
    /// ArchivoDestino property, so the property is not changed.
    /// </summary>
    public bool GeneraArchivo(string ArchivoDestino)
    {
        ClsUtilities cUtilerias = new ClsUtilities();
        bool lbSalida = false;
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "exec sp_MELVIFEN_GeneraArchivoBolivia '" + EscapaSql(Orden.Trim()) + "'";
        oData.GetData(ref ds);
        if (ds.Tables[0].Rows.Count > 0)
        {
            try
            {
                FlexCelReport oReporte = new FlexCelReport();
                oReporte.AddTable("b2bCab", ds.Tables[0]);
                oReporte.AddTable("b2bDet", ds.Tables[1]);
                oReporte.AddTable("b2bTotal", ds.Tables[2]);
                oReporte.SetValue("BookCount", 0);
                using (System.IO.FileStream Fuente = new System.IO.FileStream(Plantilla, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                {
                    using (System.IO.FileStream Destino = new System.IO.FileStream(ArchivoDestino, System.IO.FileMode.Create))
                    {
                        oReporte.Run(Fuente, Destino);
                    }
                    Fuente.Close();
                }

                lbSalida = true;
            }
            catch (Exception ex)
            {
                Error = ex.Message;
                lbSalida = false;
            }
        }
        else
        {
            throw new InvalidProgramException("Some items have incomplete information");
        }

        return lbSalida;
    }
    public string Servidor
    {
        get
        {
            return m_Servidor;
        }
        set
        {
            m_Servidor = value;
        }
    }

    public string Orden
    {
        get
        {
            return m_Orden;
        }
        set
        {
            m_Orden = value;
        }
    }

    public string Error
    {
        get
        {
            return m_Error;
        }
        set
        {
            m_Error = value;
        }
    }

    public string Aerolinea
    {
        get
        {
            return m_Aerolinea;
        }
        set
        {
            m_Aerolinea = value;
        }
    }

    public string DUI
    {
        get
        {
            return m_DUI;
        }
        set
        {
            m_DUI = value;
        }
    }

    public string ReceivedBy
    {
        get
        {
            return m_ReceivedBy;
        }
        set
        {
            m_ReceivedBy = value;
        }
    }

    public string Plantilla
    {
        get
        {
            return m_Plantilla;
        }
        set
        {
            m_Plantilla = value;
        }
    }

    public string ArchivoDestino
    {
        get
        {
            return m_ArchivoSalida;
        }
        set
        {
            m_ArchivoSalida = value;
        }
    }

    public string Notas
    {
        get
        {
            return m_Notas;
        }
        set
        {
            m_Notas = value;
        }
    }

    public string Contacto
    {
        get
        {
            return m_Contacto;
        }
        set
        {
            m_Contacto = value;
        }
    }

    public string Id_incidencia
    {
        get
        {
            return m_Id_incidencia;
        }
        set
        {
            m_Id_incidencia = value;
        }
    }

    /// <summary>
    /// Reads Id_incidencia, not ID_Incidencia; Trim throws if it is null.
    /// </summary>
    public DataSet ConsultaTicket()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "exec sp_MELVIFEN_ConsultaTicket '" + EscapaSql(Id_incidencia.Trim()) + "'";
        oData.GetData(ref ds);
        return ds;
    }

    public DataSet cargaEstatusSeguimiento()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "execute sp_MELVIFEN_SeguimientoEstatus";
        oData.GetData(ref ds);
        return ds;

    }

    /// <summary>
    /// Reads ID_Persona from the base class together with Id_incidencia and Notas from this class.
    /// </summary>
    public DataSet GuardarNotas_Ticket()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "Exec sp_MELVIFEN_ActualizaNotaTicket @Id_Incidencia='" + EscapaSql(Id_incidencia)
            + "', @Id_Persona=" + ID_Persona
            + ", @inc_Nota='" + EscapaSql(Notas) + "'";
        oData.GetData(ref ds);
        return ds;
    }

    /// <summary>
    /// Positional arguments: ticket, process, person, date, contact, then status. ID_Persona and
    /// ID_Estatus come from the base class, and the numbers are appended unquoted.
    /// </summary>
    public DataSet ActualizaSeguimiento()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "Execute sp_MELVIFEN_Seguimiento '" + EscapaSql(Id_incidencia) + "'," + ID_Proceso + "," + ID_Persona + ",'" +
                    EscapaSql(Fecha) + "','" + EscapaSql(Contacto) + "'," + ID_Estatus;
        oData.GetData(ref ds);
        return ds;
    }
    public DataSet EnviaNotificacionSalida()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "Execute sp_MELVIFEN_EnviaNotificacionSalida '" + EscapaSql(Id_incidencia) + "';";
        oData.GetData(ref ds);
        return ds;
    }

    /// <summary>
    /// Returns a one-column DataSet with the trimmed value of the named parameter, which is empty
    /// when no row matches.
    /// </summary>
    public DataSet GestionParametro(string Parametro)
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "select ltrim(rtrim(Pag_Valor)) from MELVIFEN_GestionParametro where Pag_Parametro='" + EscapaSql(Parametro) + "'";
        oData.GetData(ref ds);
        return ds;
    }

    public DataSet ParametrosCorreo()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "Exec sp_MELVIFEN_ParametrosCorreo";
        oData.GetData(ref ds);
        return ds;
    }
    

    public DataSet CargaMotivosRetraso()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "EXEC sp_MELVIFEN_MotivosRetrasoLista";
        oData.GetData(ref ds);
        return ds;
    }
}
