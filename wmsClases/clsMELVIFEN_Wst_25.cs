using System;
using System.Data;

/// <summary>
/// Clase para el procesamiento del wsT 25:Ingreso/Actualización de Unidad de Medida
/// en base al ID Enviado por la otra entidad (Cliente).
/// </summary>
public class clsMELVIFEN_Wst_25 : clsMELVIFEN_Wst_ClaseBase
{
    #region 'Constructores'
    /// <summary>
    /// Inicializa una nueva instancia de la clase.
    /// </summary>
    public clsMELVIFEN_Wst_25() : base()
    {
        // The receive time is the server date, not the local clock.
        Wst_03_Respuesta = new clsMELVIFEN_Wst_03();
        Wst_03_Respuesta.UUID = "";
        Wst_03_Respuesta.Referencia = "";
        Wst_03_Respuesta.Transaccion = "WsT_25";
        Wst_03_Respuesta.FechaRecepcion = clsMELVIFEN_ClaseBase.ServerGetDate();
    }
    #endregion 'Constructores'

    #region 'Métodos'
    /// <summary>
    /// Procesa los datos enviados en el dataset para el catalogo de unidad de medida.
    /// </summary>
    /// <param name="dsWsT_25"></param>
    public bool ActualizaCatalogo(DataSet dsWsT_25)
    {
        // Consumption is logged for every row before any row is processed. Rows that later fail
        // the field checks are therefore still recorded.
        if (!validaEstructuraDataSet(dsWsT_25))
        {
            return false;
        }
        else if (!registraConsumo(dsWsT_25))
        {
            return false;
        }
        else if (!procesaDataSet(dsWsT_25))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Guarda en la tabla tbMELVIFEN_Wst_25_Consumo los registros enviados en el dataSet.
    /// </summary>
    /// <param name="dsWsT_25"></param>
    /// <returns></returns>
    private bool registraConsumo(DataSet dsWsT_25)
    {
        bool resultado = true;

        //Protección para que solo se use la base de datos correcta.
        BaseDeDatos = "FH_ADS";

        // A failed insert sets the result to false, but the remaining rows are still logged.
        foreach (DataRow dr in dsWsT_25.Tables[0].Rows)
        {
            int clave;
            // The keys are sent only when they parse as positive integers; otherwise they go as
            // NULL. For example, "7" is sent as '7', while "0" or "abc" becomes NULL.
            // ClaveUnidadMedida is quoted; ClaveEntidadConsumeWS is not.
            Sentencia = "EXEC sp_MELVIFEN_Wst_25_Consumo @ID_Wst_25_Consumo = NULL," +
                        "@W25C_UUID = " + ((dr["UUID"] != null && dr["UUID"].ToString().Trim().Length > 0) ? "'" + dr["UUID"].ToString().Trim().Replace("'", "''") + "'" : "NULL") +
                        ",@W25C_ClaveEntidadConsumeWS = " + ((dr["ClaveEntidadConsumeWS"] != null && Int32.TryParse(dr["ClaveEntidadConsumeWS"].ToString(), out clave) && clave > 0) ? dr["ClaveEntidadConsumeWS"].ToString() : "NULL") +
                        ",@W25C_ClaveUnidadMedida = " + ((dr["ClaveUnidadMedida"] != null && Int32.TryParse(dr["ClaveUnidadMedida"].ToString(), out clave) && clave > 0) ? "'" + dr["ClaveUnidadMedida"].ToString() + "'" : "NULL") +
                        ",@W25C_Descripcion = " + ((dr["Descripción"] != null && dr["Descripción"].ToString().Trim().Length > 0) ? "'" + dr["Descripción"].ToString().Trim().Replace("'", "''") + "'" : "NULL");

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
    /// <param name="dsWsT_25"></param>
    /// <returns></returns>
    private bool procesaDataSet(DataSet dsWsT_25)
    {
        bool resultado = true;
        DataTable dtWsT_25 = dsWsT_25.Tables[0];
        clsMELVIFEN_Cat_UnidadMedida oUnidadMedida;
        
        foreach (DataRow dr in dtWsT_25.Rows)
        {
            // Set before the checks so that any response for this row carries its UUID and key.
            UUID = dr["UUID"].ToString();
            Wst_03_Respuesta.Referencia = dr["ClaveUnidadMedida"].ToString();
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
                oUnidadMedida = new clsMELVIFEN_Cat_UnidadMedida();
                oUnidadMedida.BaseDeDatos = obtenerBaseDeDatos(dr);
                // Int32.Parse depends on validaCampos having already accepted this value as an
                // integer.
                oUnidadMedida.Unm_ClaveUnidadMedidaDeCliente = Int32.Parse(dr["ClaveUnidadMedida"].ToString());
                oUnidadMedida.Unm_Unidad = dr["Descripción"].ToString(); //No existe Unidad en el WSdl
                oUnidadMedida.Unm_Descripcion = dr["Descripción"].ToString(); //Las descripciones son iguales dado que no se tiene campo de Clave
                oUnidadMedida.Unm_DescripcionPlural = dr["Descripción"].ToString(); //No existe descripción plural en el ws se igualan en P
                // The user comes from the session validated for this row.
                oUnidadMedida.ID_PersonaUsuario = ID_PersonaUsuario;

                if (!oUnidadMedida.Guarda())
                {
                    generaMensajeDeError(oUnidadMedida.MensajeDeResultado);
                    resultado = false;
                }
                else
                {
                    Wst_03_Respuesta.Mensaje = oUnidadMedida.MensajeDeResultado;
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
        // Both fields are required, and Descripción is limited to 20 characters.
        if (!validaCampoEntero(dr["ClaveUnidadMedida"].ToString(), "ClaveUnidadMedida", true))
        {
            return false;
        }
        else if (!validaCampoString(dr["Descripción"].ToString(), "Descripción", true, 20))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Método que valida la estructura del dataSet que contiene los datos a procesar..
    /// </summary>
    /// <param name="dsWsT_25"></param>
    /// <returns></returns>
    private bool validaEstructuraDataSet(DataSet dsWsT_25)
    {
        if (DataSetEsNulo(dsWsT_25)) return false;
        if (DataSetSinTablas(dsWsT_25)) return false;
        // Exactly the column names below are required, including the accented "Descripción".
        if (!DataSetTablesCount(dsWsT_25, 1)) return false;
        if (DataTableSinRows(dsWsT_25.Tables[0], "Catálogo Unidad de Medida")) return false;
        if (!validaColumnas(dsWsT_25.Tables[0], "UUID|ClaveEntidadConsumeWS|ClaveUnidadMedida|Descripción", "Catálogo Unidad de Medida")) return false;

        return true;
    }
    #endregion 'Métodos'
}
