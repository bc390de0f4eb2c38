/*
 * Takes a two-table DataSet of exit orders, with header rows in table 0 and detail rows in table
 * 1, checks its shape, stores each header and each detail row through stored procedures, then runs
 * a per-order procedure and records each success in a clsMELVIFEN_Wst_03 response. Procesa runs
 * the steps in a fixed order: structure check, adding an ID_Wst_02_Consumo column to the header
 * table, saving headers (which fills that column with the returned ids), saving details (which
 * find their header id by OrdenSalidaReferencia), and generating the exit. Any failed step after
 * the structure check calls inhabilitaConsumo on the saved header records. All methods share the
 * DataSet held in dsOsa, and the inherited Sentencia and BaseDeDatos are set before each
 * ExecConResultadoStd call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

/// <summary>
/// Summary description for clsMELVIFEN_Wst_02
/// </summary>
public class clsMELVIFEN_Wst_02 : clsMELVIFEN_Wst_ClaseBase
{
    private int bAi_ID_WST_02;

    /// <summary>
    /// Variables para proceso
    /// </summary>
    #region Parámetros de WS_02 - Salida

    private DataSet bAi_dsOsa;

    private int ID_WST_02
    {
        get { return bAi_ID_WST_02; }
        set { bAi_ID_WST_02 = value; }
    }

    private DataSet dsOsa
    {
        get { return bAi_dsOsa; }
        set { bAi_dsOsa = value; }
    }

    /// <summary>
    /// Header table, fixed at position 0 of the incoming DataSet; validaEstructuraDataSet checks
    /// that two tables exist before this is used.
    /// </summary>
    private DataTable dtOrdenSalida
    {
        get { return dsOsa.Tables[0]; }
    }

    /// <summary>
    /// Detail table, fixed at position 1; its rows are tied to headers only through the
    /// OrdenSalidaReferencia text, not by position.
    /// </summary>
    private DataTable dtAduanaIncidencia
    {
        get { return dsOsa.Tables[1]; }
    }

    /// <summary>
    /// Pipe-separated column names that validaColumnas requires in the header table. Rows are later
    /// read by name, so a column used elsewhere but missing from the table would make dr["..."]
    /// throw ArgumentException; keeping this list in step with the reads avoids that.
    /// </summary>
    private string camposOrdenSalida
    {
        get
        {
            String campos = "UUID|ClaveEntidadConsumeWS|ClaveEntidadNegocioImportador|ID_ProcedimientoDistribucion|ClaveTransportista|ID_CEDIS" +
                            "|ClavePersonaUsuario|ID_Transportacion|ClaveEntidadEmbarcador|ClaveEntidadEmbarcadorDireccion|ClaveEntidadConsignatario" +
                            "|ClaveEntidadConsignatarioDireccion|OrdenSalidaReferencia|FacturaTransportista|EntregaDocumentacionOriginal" +
                            "|FechaRegistroCliente|FechaCompromisoInicio|FechaCompromisoTermino|InstruccionesEspecialesEntrega|ContenedorNumero";
            return campos;
        }
    }

    /// <summary>
    /// Pipe-separated column names required in the detail table, checked the same way before
    /// guardaConsumoControl and validaCamposControl read these columns by name.
    /// </summary>
    private string camposAduanaIncidencia
    {
        get
        {
            string campos = "ClaveUnidadMedidaBulto|ClaveUnidadMedidaPeso|ClaveUnidadMedidaVolumen|ClaveMaterialpeligrosoUN" +
                            "|OrdenSalidaReferencia|Control|AduanaClave|BultoCantidad|Pedimento|Peso|Volumen|Alto|Largo|Ancho" +
                            "|GUIAMaster|GUIAHouse|Contenido|Estibar|CondicionesMercancia|Reexpedicion|ReexpedicionInstrucciones";
            return campos;
        }
    }

    #endregion parámetros de WS_02 - Salida

    #region constructor
    /// <summary>
    /// Prepares the shared response before any row is processed: UUID and Referencia start as empty
    /// strings, and FechaRecepcion is taken once here, so every response row from one instance
    /// carries the same reception time. BaseDeDatos starts as FH_ADS.
    /// </summary>
    public clsMELVIFEN_Wst_02()
    {
        Wst_03_Respuesta = new clsMELVIFEN_Wst_03();
        Wst_03_Respuesta.UUID = "";
        Wst_03_Respuesta.Referencia = "";
        Wst_03_Respuesta.Transaccion = "WsT_02"; //TPE_01:app:Integración de consumo de Orden de Salida(sustitución de WST_02)
        Wst_03_Respuesta.FechaRecepcion = DateTime.Now;
        BaseDeDatos = "FH_ADS";
    }
    #endregion constructor

    #region métodos
    /// <summary>
    /// Adds the column that guardaConsumoOrdenSalida fills with saved ids. Columns.Add throws
    /// DuplicateNameException if the table already has that column, so passing the same DataSet to
    /// Procesa a second time returns false here.
    /// </summary>
    private Boolean inicializaWst_02_ConsumoProcesa()
    {
        try
        {
            dtOrdenSalida.Columns.Add("ID_Wst_02_Consumo", System.Type.GetType("System.Int32"));
            return true;
        }
        catch
        {
            return false;
        }
    }

    #region Procesa
    /// <summary>
    /// Returns true only when every step succeeds. A structure failure returns before anything is
    /// saved, so it skips inhabilitaConsumo. The saving steps keep going over the remaining rows
    /// after one row fails, so a false result can still leave some rows stored; inhabilitaConsumo
    /// then acts on every header row that received an id.
    /// </summary>
    public Boolean Procesa(DataSet _dsOsa)
    {
        Boolean bRes = false;
        dsOsa = _dsOsa;

        if (!validaEstructuraDataSet())
            return bRes;

        if (!inicializaWst_02_ConsumoProcesa())
        {
            inhabilitaConsumo();
            return bRes;
        }

        // Must run before guardaConsumoControl, which reads the ids this step writes into the
        // header rows through agregaWst_02_ConsumoProcesa.
        if (!guardaConsumoOrdenSalida())
        {
            inhabilitaConsumo();
            return bRes;
        }

        if (!guardaConsumoControl())
        {
            inhabilitaConsumo();
            return bRes;
        }

        // Runs last because each row's EXEC needs the ID_Wst_02_Consumo stored by the header save.
        if (!generaSalida())
        {
            inhabilitaConsumo();
            return bRes;
        }

        bRes = true;
        return bRes;
    }

    /// <summary>
    /// Writes id p1 onto every header row whose OrdenSalidaReferencia equals p2 exactly
    /// (case-sensitive). With duplicate references, each save overwrites the earlier one: two rows
    /// with reference A get 10 after the first save and then both get 11 after the second.
    /// </summary>
    private void agregaWst_02_ConsumoProcesa(int p1, string p2)
    {
        foreach (DataRow dr in dtOrdenSalida.Rows)
        {
            if (dr["OrdenSalidaReferencia"].ToString() == p2)
            {
                dr["ID_Wst_02_Consumo"] = p1;
            }
        }
    }

    /// <summary>
    /// Scans all header rows and keeps the id of the last one whose reference matches. The result
    /// is 0 when nothing matches. If that row's id is DBNull, int.Parse of the empty text throws
    /// and the catch keeps the previous value (0 or an earlier match's id). The caller turns 0 into
    /// NULL.
    /// </summary>
    private int buscaWst_02_ConsumoProcesa(string OrdenSalidaReferencia)
    {
        int iId_Wst_02_Consumo = 0;

        foreach (DataRow dr in dtOrdenSalida.Rows)
        {
            if (dr["OrdenSalidaReferencia"].ToString() == OrdenSalidaReferencia)
            {
                try
                {
                    iId_Wst_02_Consumo = int.Parse(dr["ID_Wst_02_Consumo"].ToString());
                }
                catch { }
            }
        }

        return iId_Wst_02_Consumo;
    }
    #endregion Procesa

    #region guarda WS_02 y la respuesta
    /// <summary>
    /// For each header row, this sets the inherited UUID and the response's UUID and Referencia,
    /// then runs the session check, the database lookup and the header field checks. A row that
    /// fails any of them makes the result false and is skipped without a response row. Otherwise
    /// the row's exit procedure runs, and the loop continues with the next row whatever the
    /// outcome.
    /// </summary>
    private Boolean generaSalida()
    {
        Boolean bRes = true;

        foreach (DataRow dr in dtOrdenSalida.Rows)
        {
            UUID = dr["UUID"].ToString();
            Wst_03_Respuesta.Referencia = dr["OrdenSalidaReferencia"].ToString();
            Wst_03_Respuesta.UUID = UUID;

            if (!validaSesion()) { 
                bRes = false;
                continue;
            }

            if (obtenerBaseDeDatos(dr) == "") { 
                bRes = false;
                continue;
            }

            if (!validaCamposCabecera(dr)) { 
                bRes = false;
                continue;
            }
            
            // ID_PersonaUsuario is sent as NULL when it is zero or negative: 0 gives
            // "@ID_PersonaUsuario = NULL", and 15 gives "@ID_PersonaUsuario = 15".
            Sentencia = "EXEC sp_MELVIFEN_Wst_02_OrdenSalida" +
                                    " @ID_Wst_02_Consumo = " + dr["ID_Wst_02_Consumo"].ToString() +
                                    ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString());
            // The target database is chosen per row, while the save steps use FH_ADS. Because this
            // overwrites the shared field, inhabilitaConsumo sets FH_ADS again before each update.
            BaseDeDatos = obtenerBaseDeDatos(dr);

        // A failure passes MensajeDeResultado to generaMensajeDeError and adds no response row. A
        // success appends one response row with the procedure's message, the server date and
        // status 340, so the response lists only the orders that went through.
        if (!ExecConResultadoStd())
        {
            generaMensajeDeError(MensajeDeResultado);
            bRes = false;
        }
        else
        {
                Wst_03_Respuesta.Mensaje = MensajeDeResultado;
                Wst_03_Respuesta.FechaRespuesta = clsMELVIFEN_ClaseBase.ServerGetDate();
                Wst_03_Respuesta.ID_Estatus = 340; //TPE_12:app:Registro con el estatus del procesamiento de la información
                Wst_03_Respuesta.InsertaEnListado();
            }
        }
        return bRes;
    }
    #endregion guarda WS_02 y la respuesta

    #region validaciones

    /// <summary>
    /// The checks run in a fixed order and return at the first failure, so a row with several bad
    /// fields fails on the earliest one listed. ClaveEntidadConsumeWS is stored by
    /// guardaConsumoOrdenSalida but not checked here. These checks run in generaSalida, after the
    /// header row was already saved.
    /// </summary>
    private Boolean validaCamposCabecera(DataRow dr)
    {
        //ClaveEntidadConsumeWS no se usa
        //ClaveEntidadNegocioImportador
        if (!validaCampoEntero(dr["ClaveEntidadNegocioImportador"].ToString(), "ClaveEntidadNegocioImportador", true))
            return false;
        // ID_ProcedimientoDistribucion
        if (!validaCampoEntero(dr["ID_ProcedimientoDistribucion"].ToString(), "ID_ProcedimientoDistribucion", true))
            return false;
        // ClaveTransportista
        if (!validaCampoEntero(dr["ClaveTransportista"].ToString(), "ClaveTransportista", true))
            return false;
        // ID_CEDIS
        if (!validaCampoEntero(dr["ID_CEDIS"].ToString(), "ID_CEDIS", true))
            return false;
        // ClavePersonaUsuario
        if (!validaCampoEntero(dr["ClavePersonaUsuario"].ToString(), "ClavePersonaUsuario", true))
            return false;
        // ID_Transportacion
        if (!validaCampoEntero(dr["ID_Transportacion"].ToString(), "ID_Transportacion", true))
            return false;
        // ClaveEntidadEmbarcador
        if (!validaCampoEntero(dr["ClaveEntidadEmbarcador"].ToString(), "ClaveEntidadEmbarcador", true))
            return false;
        // ClaveEntidadEmbarcadorDireccion
        if (!validaCampoEntero(dr["ClaveEntidadEmbarcadorDireccion"].ToString(), "ClaveEntidadEmbarcadorDireccion", true))
            return false;
        // ClaveEntidadConsignatario
        if (!validaCampoEntero(dr["ClaveEntidadConsignatario"].ToString(), "ClaveEntidadConsignatario", true))
            return false;
        // ClaveEntidadConsignatarioDireccion
        if (!validaCampoEntero(dr["ClaveEntidadConsignatarioDireccion"].ToString(), "ClaveEntidadConsignatarioDireccion", true))
            return false;
        // OrdenSalidaReferencia
        if (!validaCampoString(dr["OrdenSalidaReferencia"].ToString(), "OrdenSalidaReferencia", true, 20))
            return false;
        // FacturaTransportista
        if (!validaCampoString(dr["FacturaTransportista"].ToString(), "FacturaTransportista", false, 20))
            return false;
        // EntregaDocumentacionOriginal
        if (!validaCampoBool(dr["EntregaDocumentacionOriginal"].ToString(), "EntregaDocumentacionOriginal", true))
            return false;
        // FechaRegistroCliente
        if (!validaCampoDateTime(dr["FechaRegistroCliente"].ToString(), "FechaRegistroCliente", true))
            return false;
        // FechaCompromisoInicio
        if (!validaCampoDateTime(dr["FechaCompromisoInicio"].ToString(), "FechaCompromisoInicio", true))
            return false;
        // FechaCompromisoTermino
        if (!validaCampoDateTime(dr["FechaCompromisoTermino"].ToString(), "FechaCompromisoTermino", true))
            return false;
        // InstruccionesEspecialesEntrega
        if (!validaCampoString(dr["InstruccionesEspecialesEntrega"].ToString(), "InstruccionesEspecialesEntrega", false, 2000))
            return false;
        // ContenedorNumero
        if (!validaCampoString(dr["ContenedorNumero"].ToString(), "ContenedorNumero", false, 600))
            return false;

        return true;
    }

    /// <summary>
    /// Same first-failure pattern for detail rows. The final check passes bool.Parse(Reexpedicion)
    /// as its flag, so Reexpedicion "true" checks the instructions with true and "false" with
    /// false. bool.Parse throws on any other text, so reaching that line relies on the Reexpedicion
    /// check just above having accepted the value.
    /// </summary>
    private Boolean validaCamposControl(DataRow dr)
    {
        //ClaveUnidadMedidaBulto
        if (!validaCampoEntero(dr["ClaveUnidadMedidaBulto"].ToString(), "ClaveUnidadMedidaBulto", true))
            return false;
        // ClaveUnidadMedidaPeso
        if (!validaCampoEntero(dr["ClaveUnidadMedidaPeso"].ToString(), "ClaveUnidadMedidaPeso", true))
            return false;
        // ClaveUnidadMedidaVolumen
        if (!validaCampoEntero(dr["ClaveUnidadMedidaVolumen"].ToString(), "ClaveUnidadMedidaVolumen", true))
            return false;
        // ClaveMaterialpeligrosoUN
        if (!validaCampoEntero(dr["ClaveMaterialpeligrosoUN"].ToString(), "ClaveMaterialpeligrosoUN", true))
            return false;
        // OrdenSalidaReferencia
        if (!validaCampoString(dr["OrdenSalidaReferencia"].ToString(), "OrdenSalidaReferencia", true, 20))
            return false;
        // Control
        if (!validaCampoString(dr["Control"].ToString(), "Control", true, 30))
            return false;
        // AduanaClave
        if (!validaCampoString(dr["AduanaClave"].ToString(), "AduanaClave", true, 3))
            return false;
        // BultoCantidad
        if (!validaCampoEntero(dr["BultoCantidad"].ToString(), "BultoCantidad", true))
            return false;
        // Pedimento
        if (!validaCampoString(dr["Pedimento"].ToString(), "Pedimento", true, 30))
            return false;
        // Peso
        if (!validaCampoFloat(dr["Peso"].ToString(), "Peso", true))
            return false;
        // Volumen
        if (!validaCampoFloat(dr["Volumen"].ToString(), "Volumen", false))
            return false;
        // Alto
        if (!validaCampoFloat(dr["Alto"].ToString(), "Alto", false))
            return false;
        // Largo
        if (!validaCampoFloat(dr["Largo"].ToString(), "Largo", false))
            return false;
        // Ancho
        if (!validaCampoFloat(dr["Ancho"].ToString(), "Ancho", false))
            return false;
        // GUIAMaster
        if (!validaCampoString(dr["GUIAMaster"].ToString(), "GUIAMaster", false, 30))
            return false;
        // GUIAHouse
        if (!validaCampoString(dr["GUIAHouse"].ToString(), "GUIAHouse", false, 30))
            return false;
        // Contenido
        if (!validaCampoString(dr["Contenido"].ToString(), "Contenido", false, 150))
            return false;
        // Estibar
        if (!validaCampoBool(dr["Estibar"].ToString(), "Estibar", true))
            return false;
        // CondicionesMercancia
        if (!validaCampoString(dr["CondicionesMercancia"].ToString(), "CondicionesMercancia", false, 600))
            return false;
        // Reexpedicion
        if (!validaCampoBool(dr["Reexpedicion"].ToString(), "Reexpedicion", true))
            return false;
        // ReexpedicionInstrucciones
        if (!validaCampoString(dr["ReexpedicionInstrucciones"].ToString(), "ReexpedicionInstrucciones", bool.Parse(dr["Reexpedicion"].ToString()), 600))
            return false;

        return true;
    }

    /// <summary>
    /// The order matters: null, no tables and a count of two are checked before Tables[0] and
    /// Tables[1] are indexed. Each table must then have rows and the required columns. The labels
    /// name the table for the helpers' messages.
    /// </summary>
    private Boolean validaEstructuraDataSet()
    {
        if (DataSetEsNulo(dsOsa))
            return false;

        if (DataSetSinTablas(dsOsa))
            return false;

        if (!DataSetTablesCount(dsOsa, 2))
            return false;

        if (DataTableSinRows(dsOsa.Tables[0], "Salida - Cabecera"))
            return false;

        if (DataTableSinRows(dsOsa.Tables[1], "Salida - Detalle"))
            return false;

        if (!validaColumnas(dsOsa.Tables[0], camposOrdenSalida, "Salida - Cabecera"))
            return false;

        if (!validaColumnas(dsOsa.Tables[1], camposAduanaIncidencia, "Salida - Detalle"))
            return false;

        return true;
    }
    #endregion validaciones

    #region guardaConsumoOrdenSalida
    /// <summary>
    /// Sends one EXEC per header row against FH_ADS, with a NULL id so the procedure creates the
    /// record. Text values have single quotes doubled, so O'Brien is sent as 'O''Brien'. DBNull or
    /// blank values become empty text and are sent as NULL, and only UUID is trimmed. Booleans
    /// become 1 or 0, or NULL when unparseable. Dates are parsed with the current culture and sent
    /// as yyyyMMdd HH:mm:ss, or as NULL when unparseable or equal to DateTime.MinValue.
    /// </summary>
    private Boolean guardaConsumoOrdenSalida()
    {
        Boolean bRes = true;
        BaseDeDatos = "FH_ADS";
        bool bBool;
        DateTime dtDateTime;

        foreach (DataRow dr in dtOrdenSalida.Rows)
        {
            Sentencia = "EXEC sp_MELVIFEN_Wst_02_Consumo " +
                          "@ID_Wst_02_Consumo = NULL" +
                ",@W02C_UUID = " + (dr["UUID"] == null || dr["UUID"].ToString().Trim().Length == 0 ? "NULL" : "'" + dr["UUID"].ToString().Trim().Replace("'", "''") + "'") +
                ",@W02C_ClaveEntidadConsumeWS = " + validaStrInt(dr["ClaveEntidadConsumeWS"].ToString()) +
                ",@W02C_ClaveEntidadNegocioImportador = " + validaStrInt(dr["ClaveEntidadNegocioImportador"].ToString()) +
                ",@W02C_ID_ProcedimientoDistribucion = " + validaStrInt(dr["ID_ProcedimientoDistribucion"].ToString()) +
                ",@W02C_ClaveTransportista = " + validaStrInt(dr["ClaveTransportista"].ToString()) +
                ",@W02C_ID_CEDIS = " + validaStrInt(dr["ID_CEDIS"].ToString()) +
                ",@W02C_ClavePersonaUsuario = " + validaStrInt(dr["ClavePersonaUsuario"].ToString()) +
                ",@W02C_ClaveEntidadEmbarcador = " + validaStrInt(dr["ClaveEntidadEmbarcador"].ToString()) +
                ",@W02C_ClaveEntidadEmbarcadorDireccion = " + validaStrInt(dr["ClaveEntidadEmbarcadorDireccion"].ToString()) +
                ",@W02C_ClaveEntidadConsignatario = " + validaStrInt(dr["ClaveEntidadConsignatario"].ToString()) +
                ",@W02C_ClaveEntidadConsignatarioDireccion = " + validaStrInt(dr["ClaveEntidadConsignatarioDireccion"].ToString()) +
                ",@W02C_OrdenSalidaReferencia = " + (dr["OrdenSalidaReferencia"] == null || dr["OrdenSalidaReferencia"].ToString().Trim().Length == 0 ? "NULL" : "'" + dr["OrdenSalidaReferencia"].ToString().Replace("'", "''") + "'") +
                ",@W02C_FacturaTransportista = " + (dr["FacturaTransportista"] == null || dr["FacturaTransportista"].ToString().Trim().Length == 0 ? "NULL" : "'" + dr["FacturaTransportista"].ToString().Replace("'", "''") + "'") +
                ",@W02C_EntregaDocumentacionOriginal = " + (dr["EntregaDocumentacionOriginal"] == null || dr["EntregaDocumentacionOriginal"].ToString().Trim().Length == 0 || !bool.TryParse(dr["EntregaDocumentacionOriginal"].ToString(), out bBool) ? "NULL" : (bBool ? "1" : "0")) +
                ",@W02C_FechaRegistroCliente = " + (dr["FechaRegistroCliente"] == null || dr["FechaRegistroCliente"].ToString().Trim().Length == 0 || !DateTime.TryParse(dr["FechaRegistroCliente"].ToString(),out dtDateTime) ? "NULL" : (dtDateTime == DateTime.MinValue ? "NULL" : "'" + dtDateTime.ToString("yyyyMMdd HH:mm:ss") + "'")) +
                ",@W02C_FechaCompromisoInicio = " + (dr["FechaCompromisoInicio"] == null || dr["FechaCompromisoInicio"].ToString().Trim().Length == 0 || !DateTime.TryParse(dr["FechaCompromisoInicio"].ToString(), out dtDateTime) ? "NULL" : (dtDateTime == DateTime.MinValue ? "NULL" : "'" + dtDateTime.ToString("yyyyMMdd HH:mm:ss") + "'")) +
                ",@W02C_FechaCompromisoTermino = " + (dr["FechaCompromisoTermino"] == null || dr["FechaCompromisoTermino"].ToString().Trim().Length == 0 || !DateTime.TryParse(dr["FechaCompromisoTermino"].ToString(),out dtDateTime) ? "NULL" : (dtDateTime == DateTime.MinValue ? "NULL" : "'" + dtDateTime.ToString("yyyyMMdd HH:mm:ss") + "'")) +
                ",@W02C_InstruccionesEspecialesEntrega = " + (dr["InstruccionesEspecialesEntrega"] == null || dr["InstruccionesEspecialesEntrega"].ToString().Trim().Length == 0 ? "NULL" : "'" + dr["InstruccionesEspecialesEntrega"].ToString().Replace("'", "''") + "'") +
                ",@W02C_ContenedorNumero = " + (dr["ContenedorNumero"] == null || dr["ContenedorNumero"].ToString().Trim().Length == 0 ? "NULL" : "'" + dr["ContenedorNumero"].ToString().Replace("'", "''") + "'");

            // The failed row keeps a DBNull id, so inhabilitaConsumo skips it, and the remaining
            // rows are still saved.
            if (!ExecConResultadoStd())
            {
                generaMensajeDeError(MensajeDeResultado);
                bRes = false;
                continue;
            }

            // Takes the first row of the procedure's last result table. The id is attached by the
            // reference the procedure returned, not by this row. If the returned id is empty or
            // not numeric, int.Parse throws a FormatException, and nothing here catches it.
            agregaWst_02_ConsumoProcesa(int.Parse(Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["ID_Wst_02_Consumo"].ToString()), Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["W02C_OrdenSalidaReferencia"].ToString());
        }
        return bRes;
    }
    #endregion guardaConsumoOrdenSalida

    #region guardaConsumoControl
    /// <summary>
    /// For each detail row, this finds the header id by reference (sent as NULL when 0) and sends
    /// one EXEC against FH_ADS. Integers and floats are sent only when they parse and are greater
    /// than zero, so Peso "0" or "-3" becomes NULL. Floats are parsed with the current culture but
    /// written with "R" and the invariant culture, so 12.5 is always sent as 12.5 with a point.
    /// Each row is validated only after it has been stored.
    /// </summary>
    private Boolean guardaConsumoControl()
    {
        Boolean bRes = true;
        bool bBool;
        int iInt;
        float fFloat;
        Int32 iId_Wst_02_Consumo = 0;
        BaseDeDatos = "FH_ADS";
        string sOrdenSalidaReferencia;

        foreach (DataRow dr in dtAduanaIncidencia.Rows)
        {
            // A blank or DBNull reference becomes "", which matches only header rows whose own
            // reference is also empty.
            sOrdenSalidaReferencia = dr["OrdenSalidaReferencia"] == null || dr["OrdenSalidaReferencia"].ToString().Trim().Length == 0 ? "" : dr["OrdenSalidaReferencia"].ToString();
            iId_Wst_02_Consumo = buscaWst_02_ConsumoProcesa(sOrdenSalidaReferencia);

            Sentencia = "EXEC sp_MELVIFEN_Wst_02_Control_Consumo " +
                    "@ID_Wst_02_Control_Consumo = NULL" +
                    ",@ID_Wst_02_Consumo = " + (iId_Wst_02_Consumo <= 0 ? "NULL" : iId_Wst_02_Consumo.ToString()) +
                    ",@W02CC_ClaveUnidadMedidaBulto = " + (dr["ClaveUnidadMedidaBulto"] != null && int.TryParse(dr["ClaveUnidadMedidaBulto"].ToString(), out iInt) && iInt > 0 ? iInt.ToString(CultureInfo.InvariantCulture) : "NULL") +
                    ",@W02CC_ClaveUnidadMedidaPeso = " + (dr["ClaveUnidadMedidaPeso"] != null && int.TryParse(dr["ClaveUnidadMedidaPeso"].ToString(), out iInt) && iInt > 0 ? iInt.ToString(CultureInfo.InvariantCulture) : "NULL") +
                    ",@W02CC_ClaveUnidadMedidaVolumen = " + (dr["ClaveUnidadMedidaVolumen"] != null && int.TryParse(dr["ClaveUnidadMedidaVolumen"].ToString(), out iInt) && iInt > 0 ? iInt.ToString(CultureInfo.InvariantCulture) : "NULL") +
                    ",@W02CC_ClaveMaterialpeligrosoUN = " + (dr["ClaveMaterialpeligrosoUN"] != null && int.TryParse(dr["ClaveMaterialpeligrosoUN"].ToString(), out iInt) && iInt > 0 ? iInt.ToString(CultureInfo.InvariantCulture) : "NULL") +
                    ",@W02CC_OrdenSalidaReferencia = " + (dr["OrdenSalidaReferencia"] == null || dr["OrdenSalidaReferencia"].ToString().Trim().Length == 0 ? "NULL" : "'" + dr["OrdenSalidaReferencia"].ToString().Replace("'", "''") + "'") +
                    ",@W02CC_Control = " + (dr["Control"] == null || dr["Control"].ToString().Trim().Length == 0 ? "NULL" : "'" + dr["Control"].ToString().Replace("'", "''") + "'") +
                    ",@W02CC_AduanaClave = " + (dr["AduanaClave"] == null || dr["AduanaClave"].ToString().Trim().Length == 0 ? "NULL" : "'" + dr["AduanaClave"].ToString().Replace("'", "''") + "'") +
                    ",@W02CC_BultoCantidad = " + (dr["BultoCantidad"] != null && int.TryParse(dr["BultoCantidad"].ToString(), out iInt) && iInt > 0 ? iInt.ToString(CultureInfo.InvariantCulture) : "NULL") +
                    ",@W02CC_Pedimento = " + (dr["Pedimento"] == null || dr["Pedimento"].ToString().Trim().Length == 0 ? "NULL" : "'" + dr["Pedimento"].ToString().Replace("'", "''") + "'") +
                    ",@W02CC_Peso = " + (dr["Peso"] != null && float.TryParse(dr["Peso"].ToString(), out fFloat) && fFloat > 0 ? fFloat.ToString("R", CultureInfo.InvariantCulture) : "NULL") +
                    ",@W02CC_Volumen = " + (dr["Volumen"] != null && float.TryParse(dr["Volumen"].ToString(), out fFloat) && fFloat > 0 ? fFloat.ToString("R", CultureInfo.InvariantCulture) : "NULL") +
                    ",@W02CC_Alto = " + (dr["Alto"] != null && float.TryParse(dr["Alto"].ToString(), out fFloat) && fFloat > 0 ? fFloat.ToString("R", CultureInfo.InvariantCulture) : "NULL") +
                    ",@W02CC_Largo = " + (dr["Largo"] != null && float.TryParse(dr["Largo"].ToString(), out fFloat) && fFloat > 0 ? fFloat.ToString("R", CultureInfo.InvariantCulture) : "NULL") +
                    ",@W02CC_Ancho = " + (dr["Ancho"] != null && float.TryParse(dr["Ancho"].ToString(), out fFloat) && fFloat > 0 ? fFloat.ToString("R", CultureInfo.InvariantCulture) : "NULL") +
                    ",@W02CC_GUIAMaster = " + (dr["GUIAMaster"] == null || dr["GUIAMaster"].ToString().Trim().Length == 0 ? "NULL" : "'" + dr["GUIAMaster"].ToString().Replace("'", "''") + "'") +
                    ",@W02CC_GUIAHouse = " + (dr["GUIAHouse"] == null || dr["GUIAHouse"].ToString().Trim().Length == 0 ? "NULL" : "'" + dr["GUIAHouse"].ToString().Replace("'", "''") + "'") +
                    ",@W02CC_Contenido = " + (dr["Contenido"] == null || dr["Contenido"].ToString().Trim().Length == 0 ? "NULL" : "'" + dr["Contenido"].ToString().Replace("'", "''") + "'") +
                    ",@W02CC_Estibar = " + (dr["Estibar"] == null || dr["Estibar"].ToString().Trim().Length == 0 || !bool.TryParse(dr["Estibar"].ToString(), out bBool) ? "NULL" : (bBool ? "1" : "0")) +
                    ",@W02CC_CondicionesMercancia = " + (dr["CondicionesMercancia"] == null || dr["CondicionesMercancia"].ToString().Trim().Length == 0 ? "NULL" : "'" + dr["CondicionesMercancia"].ToString().Replace("'", "''") + "'") +
                    ",@W02CC_Reexpedicion = " + (dr["Reexpedicion"] == null || dr["Reexpedicion"].ToString().Trim().Length == 0 || !bool.TryParse(dr["Reexpedicion"].ToString(), out bBool) ? "NULL" : (bBool ? "1" : "0")) +
                    ",@W02CC_ReexpedicionInstrucciones = " + (dr["ReexpedicionInstrucciones"] == null || dr["ReexpedicionInstrucciones"].ToString().Trim().Length == 0 ? "NULL" : "'" + dr["ReexpedicionInstrucciones"].ToString().Replace("'", "''") + "'");
  
            // A failed insert skips that row's field check and moves on to the next row.
            if (!ExecConResultadoStd())
            {
                generaMensajeDeError(MensajeDeResultado);
                bRes = false;
                continue;
            }

            // A failed check only marks the result false; the row stays stored, and Procesa then
            // calls inhabilitaConsumo on the headers.
            if (!validaCamposControl(dr))
                bRes = false;
        }
        return bRes;
    }
    #endregion guardaConsumoControl
    #endregion métodos

    /// <summary>
    /// For each header row whose id parses as an int, sends an UPDATE through GeneraSet. Rows whose
    /// save failed hold DBNull and are skipped. The WHERE clause only touches records still at
    /// status 1 with no incidence, so calling it again for the same rows changes nothing more. The
    /// id is inserted after int parsing, so the statement text gets only the number.
    /// </summary>
    public void inhabilitaConsumo()
    {
        int iWst_02_Consumo;
        foreach (DataRow dr in dtOrdenSalida.Rows) {
            if (dr["ID_Wst_02_Consumo"] != null && int.TryParse(dr["ID_Wst_02_Consumo"].ToString(), out iWst_02_Consumo))
            {
                // Needed because generaSalida may have left BaseDeDatos on a per-row database.
                BaseDeDatos = "FH_ADS";
                Sentencia = "UPDATE MELVIFEN_Wst_02_Consumo SET ID_Estatus = 2 WHERE ID_Estatus = 1 AND ID_Incidencia IS NULL AND ID_Wst_02_Consumo = " + iWst_02_Consumo.ToString();
                GeneraSet();
            }
        }
    }
}
