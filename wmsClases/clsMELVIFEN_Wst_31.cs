using System;
using System.Data;

/// <summary>
/// Clase para el procesamiento del wsT 31:Ingreso/Actualización de Persona
/// en base al ID Enviado por la otra entidad (Cliente).
/// </summary>
public class clsMELVIFEN_Wst_31 : clsMELVIFEN_Wst_ClaseBase
{
    #region 'Constructores'
    /// <summary>
    /// Inicializa una nueva instancia de la clase.
    /// </summary>
    public clsMELVIFEN_Wst_31() : base()
    {
        // The receive time is the server date, not the local clock.
        Wst_03_Respuesta = new clsMELVIFEN_Wst_03();
        Wst_03_Respuesta.UUID = "";
        Wst_03_Respuesta.Referencia = "";
        Wst_03_Respuesta.Transaccion = "WsT_31";
        Wst_03_Respuesta.FechaRecepcion = clsMELVIFEN_ClaseBase.ServerGetDate();
    }
    #endregion 'Constructores'

    #region 'Métodos'
    /// <summary>
    /// Procesa los datos enviados en el dataset para el catalogo de personas.
    /// </summary>
    /// <param name="dsWsT_31"></param>
    public bool ActualizaCatalogo(DataSet dsWsT_31)
    {
        // Consumption is logged for every row before any row is processed. Rows that later fail
        // the field checks are therefore still recorded.
        if (!validaEstructuraDataSet(dsWsT_31))
        {
            return false;
        }
        else if (!registraConsumo(dsWsT_31))
        {
            return false;
        }
        else if (!procesaDataSet(dsWsT_31))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Guarda en la tabla tbMELVIFEN_Wst_31_Consumo los registros enviados en el dataSet.
    /// </summary>
    /// <param name="dsWsT_31"></param>
    /// <returns></returns>
    private bool registraConsumo(DataSet dsWsT_31)
    {
        bool resultado = true;

        //Protección para que solo se use la base de datos correcta.
        BaseDeDatos = "FH_ADS";

        // A failed insert sets the result to false, but the remaining rows are still logged.
        foreach (DataRow dr in dsWsT_31.Tables[0].Rows)
        {
            // Reused by both key parses. Only the pass/fail result and the sign matter, not the
            // parsed value.
            int valorEntero;
            Sentencia = "EXEC sp_MELVIFEN_Wst_31_Consumo @ID_Wst_31_Consumo = NULL," +
                        "@W31C_UUID = " + ((dr["UUID"] != null && dr["UUID"].ToString().Trim().Length > 0) ? "'" + dr["UUID"].ToString().Trim().Replace("'", "''") + "'" : "NULL") +
                        ",@W31C_ClaveEntidadConsumeWS = " + ((dr["ClaveEntidadConsumeWS"] != null && Int32.TryParse(dr["ClaveEntidadConsumeWS"].ToString(), out valorEntero) && valorEntero > 0) ? dr["ClaveEntidadConsumeWS"].ToString() : "NULL") +
                        ",@W31C_ClavePersona = " + ((dr["ClavePersona"] != null && Int32.TryParse(dr["ClavePersona"].ToString(), out valorEntero) && valorEntero > 0) ? dr["ClavePersona"].ToString() : "NULL") +
                        ",@W31C_Nombre = " + ((dr["Nombre"] != null && dr["Nombre"].ToString().Trim().Length > 0) ? "'" + dr["Nombre"].ToString().Trim().Replace("'", "''") + "'" : "NULL") +
                        ",@W31C_Paterno = " + ((dr["Paterno"] != null && dr["Paterno"].ToString().Trim().Length > 0) ? "'" + dr["Paterno"].ToString().Trim().Replace("'", "''") + "'" : "NULL") +
                        ",@W31C_Materno = " + ((dr["Materno"] != null && dr["Materno"].ToString().Trim().Length > 0) ? "'" + dr["Materno"].ToString().Trim().Replace("'", "''") + "'" : "NULL");

            if (!ExecConResultadoStd())
            {
                generaMensajeDeError(MensajeDeResultado);
                resultado = false;
            }
        }

        return resultado;
    }

    /// <summary>
    /// Recibe los datos enviados en el DataSet y los procesa.
    /// </summary>
    /// <param name="dsWsT_31"></param>
    /// <returns></returns>
    private bool procesaDataSet(DataSet dsWsT_31)
    {
        bool resultado = true;
        DataTable dtWsT_31 = dsWsT_31.Tables[0];

        foreach (DataRow dr in dtWsT_31.Rows)
        {
            // Set before the checks so that any response for this row carries its UUID and key.
            UUID = dr["UUID"].ToString();
            Wst_03_Respuesta.Referencia = dr["ClavePersona"].ToString();
            Wst_03_Respuesta.UUID = UUID;

            if (!validaSesion())
            {
                resultado = false;
            }
            else if (obtenerBaseDeDatos(dr) == "")
            {
                resultado = false;
            }
            else if (!validaCampos(dr))
            {
                resultado = false;
            }
            else
            {
                //Se cambia la base de datos por la del SAAT debido a que de ahí se toman los datos para ejecutar los pasos
                //necesarios para guardar en la otra base de datos y así poder trabajar directamente los
                //4 catálogos.
                BaseDeDatos = "FH_ADS";

                // ClavePersona is inserted unquoted, relying on validaCampos having accepted it as
                // an integer. The names are trimmed with quotes doubled, and a name that is empty
                // after trimming goes as NULL.
                Sentencia = "EXEC sp_MELVIFEN_WsT_31 @Per_ClavePersonaDeCliente = " + dr["ClavePersona"].ToString() +
                            ",@Per_Nombre = " + (dr["Nombre"].ToString().Trim().Length == 0 ? "NULL" : "'" + dr["Nombre"].ToString().Trim().Replace("'", "''") + "'") +
                            ",@Per_Paterno = " + (dr["Paterno"].ToString().Trim().Length == 0 ? "NULL" : "'" + dr["Paterno"].ToString().Trim().Replace("'", "''") + "'") +
                            ",@Per_Materno = " + (dr["Materno"].ToString().Trim().Length == 0 ? "NULL" : "'" + dr["Materno"].ToString().Trim().Replace("'", "''") + "'") +
                            ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();

                if (!ExecConResultadoStd())
                {
                    generaMensajeDeError(MensajeDeResultado);
                    resultado = false;
                }
                else
                {
                    // The procedure's result message is passed on as the response text.
                    Wst_03_Respuesta.Mensaje = MensajeDeResultado;
                    Wst_03_Respuesta.FechaRespuesta = ServerGetDate();
                    Wst_03_Respuesta.ID_Estatus = 340; //Procesado.
                    Wst_03_Respuesta.InsertaEnListado();
                }
            }
        }

        return resultado;
    }

    /// <summary>
    /// Valida que los campos del dataset cumplan con las longitudes requeridas en el SP para hacer la inserción.
    /// </summary>
    /// <param name="dr"></param>
    /// <returns></returns>
    private bool validaCampos(DataRow dr)
    {
        // The key and all three name parts are required. Each name part is limited to 30
        // characters.
        if (!validaCampoEntero(dr["ClavePersona"].ToString(), "ClavePersona", true))
        {
            return false;
        }
        else if (!validaCampoString(dr["Nombre"].ToString(), "Nombre", true, 30))
        {
            return false;
        }
        else if (!validaCampoString(dr["Paterno"].ToString(), "Paterno", true, 30))
        {
            return false;
        }
        else if (!validaCampoString(dr["Materno"].ToString(), "Materno", true, 30))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Método que valida la estructura del dataSet que contiene los datos a procesar..
    /// </summary>
    /// <param name="dsWsT_31"></param>
    /// <returns></returns>
    private bool validaEstructuraDataSet(DataSet dsWsT_31)
    {
        if (DataSetEsNulo(dsWsT_31)) return false;
        if (DataSetSinTablas(dsWsT_31)) return false;
        if (!DataSetTablesCount(dsWsT_31, 1)) return false;
        if (DataTableSinRows(dsWsT_31.Tables[0], "Catálogo de Persona")) return false;
        // These six column names must be present in the single table.
        if (!validaColumnas(dsWsT_31.Tables[0], "UUID|ClaveEntidadConsumeWS|ClavePersona|Nombre|Paterno|Materno", "Catálogo de Persona")) return false;

        return true;
    }
    #endregion 'Métodos'
}
