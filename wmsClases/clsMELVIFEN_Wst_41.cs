using System;
using System.Data;

/// <summary>
/// Clase que despliega el servicio para consultar el estatus de servicio
/// </summary>
public class clsMELVIFEN_Wst_41 : clsMELVIFEN_Wst_ClaseBase {
    public clsMELVIFEN_Wst_41() {
        Wst_03_Respuesta = new clsMELVIFEN_Wst_03();
        Wst_03_Respuesta.UUID = "";
        Wst_03_Respuesta.Referencia = "";
        Wst_03_Respuesta.Transaccion = "WsT_41";
        Wst_03_Respuesta.FechaRecepcion = DateTime.Now;
        BaseDeDatos = "FH_ADS";
    }
    
    /// <summary>
    /// Steps run in a fixed order: the structure check, then the consumption record for every row,
    /// then the status query. A failure in any step stops the later ones and returns false.
    /// </summary>
    public bool ConsultaEstatus(System.Data.DataSet dsWsT_41) {
        bool resultado = false;
        if (!validaEstructuraDataSet(dsWsT_41)) {
            return resultado;
        }

        if (!guardaConsumo(dsWsT_41)) {
            return resultado;
        }

        if (!consultaEstatusServicio(dsWsT_41)) {
            return resultado;
        }
        resultado = true;
        return resultado;
    }

    /// <summary>
    /// Each row is handled on its own. A row that fails the session, database or field check sets
    /// the result to false and is skipped, and the remaining rows are still processed.
    /// </summary>
    private bool consultaEstatusServicio(System.Data.DataSet dsWsT_41) {
        bool resultado = true;
        foreach (DataRow dr in dsWsT_41.Tables[0].Rows) {
            UUID = dr["UUID"].ToString();
            // The single response object is reused, so these fields are overwritten for every row.
            Wst_03_Respuesta.Referencia = dr["ManifiestoReferencia"].ToString();
            Wst_03_Respuesta.UUID = UUID;

            if (!validaSesion()) {
                resultado = false;
                continue;
            }

            if (obtenerBaseDeDatos(dr) == "") {
                resultado = false;
                continue;
            }

            if (!validaCamposConsulta(dr)) {
                resultado = false;
                continue;
            }

            BaseDeDatos = "FH_DISTRIBUCION";
            // Single quotes are doubled so each value stays inside its SQL string literal, e.g.
            // O'Brien becomes O''Brien.
            Sentencia = "EXEC sp_MELVIFEN_Wst_41_ConsultaEstatusServicio " + 
                "@UUID = '" + dr["UUID"].ToString().Replace("'", "''") + "'," +
                "@ManifiestoReferencia = '" + dr["ManifiestoReferencia"].ToString().Replace("'", "''") + "'";
            if (!ExecConResultadoStd()) {
                generaMensajeDeError(MensajeDeResultado);
                continue;
            }

            Wst_03_Respuesta.Mensaje = MensajeDeResultado;
            Wst_03_Respuesta.FechaRespuesta = clsMELVIFEN_ClaseBase.ServerGetDate();
            Wst_03_Respuesta.ID_Estatus = 340;
            Wst_03_Respuesta.InsertaEnListado();
        }
        return resultado;
    }

    private bool guardaConsumo(System.Data.DataSet dsWsT_41) {
        bool resultado = true;
        // This is set here rather than relying on the constructor, because the status query
        // switches the connection to FH_DISTRIBUCION.
        BaseDeDatos = "FH_ADS";
        foreach (DataRow dr in dsWsT_41.Tables[0].Rows) {
            // A missing or blank UUID or ManifiestoReferencia is sent as NULL. The UUID is
            // trimmed, but the reference is sent untrimmed.
            Sentencia = "EXEC sp_MELVIFEN_Wst_41_Consumo " +
                                    "@ID_Wst_41_Consumo = NULL," +
                                    "@W41C_UUID = " + ((dr["UUID"]==null || dr["UUID"].ToString().Trim().Length==0) ? "NULL" : "'" +dr["UUID"].ToString().Trim().Replace("'", "''") + "'") + "," +
                                    "@W41C_ClaveEntidadConsumeWS = " + validaStrInt(dr["ClaveEntidadConsumeWS"].ToString()) + "," +
                                    "@W41C_ManifiestoReferencia = " + ((dr["ManifiestoReferencia"]==null || dr["ManifiestoReferencia"].ToString().Trim().Length==0) ? "NULL" : "'" + dr["ManifiestoReferencia"].ToString().Replace("'", "''") + "'");


            // Every row is attempted even after one fails. The method returns false if any of them
            // failed.
            if (!ExecConResultadoStd()) {
                generaMensajeDeError(MensajeDeResultado);
                resultado = false;
            }
        }
        return resultado;
    }

    private bool validaEstructuraDataSet(System.Data.DataSet dsWsT_41) {
        if (DataSetEsNulo(dsWsT_41)) {
            return false;
        }

        if (DataSetSinTablas(dsWsT_41)) {
            return false;
        }

        if (!DataSetTablesCount(dsWsT_41, 1)) {
            return false;
        }

        // Validation order matters: the null and table checks must come first, because later
        // checks index Tables[0].
        if (DataTableSinRows(dsWsT_41.Tables[0],"Estatus de servicio")) {
            return false;
        }

        if (!validaColumnas(dsWsT_41.Tables[0], camposEstatusDeServicio,"Estatus de servicio")) {
            return false;
        }
        return true;
    }

    private bool validaCamposConsulta(DataRow dr) {
        if(!validaCampoString(dr["ManifiestoReferencia"].ToString(), "ManifiestoReferencia", true, 30)) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Pipe-separated list of the columns that Tables[0] must contain.
    /// </summary>
    public string camposEstatusDeServicio {
		get { 
			return "UUID|ClaveEntidadConsumeWS|ManifiestoReferencia";
		}
	}

}
