using System;
using System.Data;

/// <summary>
/// Clase para el procesamiento del wsT 28:Ingreso/Actualización de Transportistas
/// en base al ID Enviado por la otra entidad (Cliente).
/// </summary>
public class clsMELVIFEN_Wst_28 : clsMELVIFEN_Wst_ClaseBase
{
    #region 'Constructores'
    /// <summary>
    /// Inicializa una nueva instancia de la clase.
    /// </summary>
    public clsMELVIFEN_Wst_28()
        : base()
    {
        // The receive time is the server date, not the local clock.
        Wst_03_Respuesta = new clsMELVIFEN_Wst_03();
        Wst_03_Respuesta.UUID = "";
        Wst_03_Respuesta.Referencia = "";
        Wst_03_Respuesta.Transaccion = "WsT_28";
        Wst_03_Respuesta.FechaRecepcion = clsMELVIFEN_ClaseBase.ServerGetDate();
    }
    #endregion 'Constructores'

    #region 'Métodos'
    /// <summary>
    /// Procesa los datos enviados en el dataset para el catalogo de transportistas.
    /// </summary>
    /// <param name="dsWsT_28"></param>
    public bool ActualizaCatalogo(DataSet dsWsT_28)
    {
        // Consumption is logged for every row before any row is processed. Rows that later fail
        // the field checks are therefore still recorded.
        if (!validaEstructuraDataSet(dsWsT_28))
        {
            return false;
        }
        else if (!registraConsumo(dsWsT_28))
        {
            return false;
        }
        else if (!procesaDataSet(dsWsT_28))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Guarda en la tabla tbMELVIFEN_Wst_28_Consumo los registros enviados en el dataSet.
    /// </summary>
    /// <param name="dsWsT_28"></param>
    /// <returns></returns>
    private bool registraConsumo(DataSet dsWsT_28)
    {
        bool resultado = true;

        //Protección para que solo se use la base de datos correcta.
        BaseDeDatos = "FH_ADS";

        // A failed insert sets the result to false, but the remaining rows are still logged.
        foreach (DataRow dr in dsWsT_28.Tables[0].Rows)
        {
            Sentencia = "EXEC sp_MELVIFEN_Wst_28_Consumo @ID_Wst_28_Consumo = NULL," +
                        "@W28C_UUID = " + ((dr["UUID"] != null && dr["UUID"].ToString().Trim().Length > 0) ? "'" + dr["UUID"].ToString().Trim().Replace("'", "''") + "'" : "NULL") +
                        ",@W28C_ClaveEntidadConsumeWS = " + (esEnteroPositivo(dr["ClaveEntidadConsumeWS"]) ? dr["ClaveEntidadConsumeWS"].ToString() : "NULL") +
                        ",@W28C_ClaveTransportista = " + (esEnteroPositivo(dr["ClaveTransportista"]) ? "'" + dr["ClaveTransportista"].ToString() + "'" : "NULL") +
                        ",@W28C_Descripcion = " + ((dr["Descripción"] != null && dr["Descripción"].ToString().Trim().Length > 0) ? "'" + dr["Descripción"].ToString().Trim().Replace("'", "''") + "'" : "NULL");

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
    /// <param name="dsWsT_28"></param>
    /// <returns></returns>
    private bool procesaDataSet(DataSet dsWsT_28)
    {
        bool resultado = true;
        DataTable dtWsT_28 = dsWsT_28.Tables[0];
        clsMELVIFEN_Cat_Transportista oTransportista;

        foreach (DataRow dr in dtWsT_28.Rows)
        {
            // Set before the checks so that any response for this row carries its UUID and key.
            UUID = dr["UUID"].ToString();
            Wst_03_Respuesta.Referencia = dr["ClaveTransportista"].ToString();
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
                oTransportista = new clsMELVIFEN_Cat_Transportista();
                // obtenerBaseDeDatos was already checked as non-empty for this same row.
                oTransportista.BaseDeDatos = obtenerBaseDeDatos(dr);
                oTransportista.OptWeb = 1;
                oTransportista.ID_ViaComunicacion = 1;
                oTransportista.ID_PersonaUsuario = 27;
                oTransportista.Tra_Descripcion = dr["Descripción"].ToString();
                // Int32.Parse depends on validaCampos having already accepted this value as an
                // integer.
                oTransportista.Tra_ClaveTransportistaDeCliente = Int32.Parse(dr["ClaveTransportista"].ToString());                
                oTransportista.ID_PersonaUsuario = ID_PersonaUsuario;

                if (!oTransportista.GuardaTransportistaBool())
                {
                    generaMensajeDeError(oTransportista.MensajeDeResultado);
                    resultado = false;
                }
                else
                {
                    Wst_03_Respuesta.Mensaje = oTransportista.MensajeDeResultado;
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
        // Both fields are required, and Descripción may hold up to 150 characters.
        if (!validaCampoEntero(dr["ClaveTransportista"].ToString(), "ClaveTransportista", true))
        {
            return false;
        }
        else if (!validaCampoString(dr["Descripción"].ToString(), "Descripción", true, 150))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Método que valida la estructura del dataSet que contiene los datos a procesar..
    /// </summary>
    /// <param name="dsWsT_28"></param>
    /// <returns></returns>
    private bool validaEstructuraDataSet(DataSet dsWsT_28)
    {
        if (DataSetEsNulo(dsWsT_28)) return false;
        if (DataSetSinTablas(dsWsT_28)) return false;
        if (!DataSetTablesCount(dsWsT_28, 1)) return false;
        // The sender must use the accented column name "Descripción".
        if (DataTableSinRows(dsWsT_28.Tables[0], "Catálogo de Transportista")) return false;
        if (!validaColumnas(dsWsT_28.Tables[0], "UUID|ClaveEntidadConsumeWS|ClaveTransportista|Descripción", "Catálogo de Transportista")) return false;

        return true;
    }

    /// <summary>
    /// Indica si el valor es un entero mayor a cero.
    /// </summary>
    /// <param name="valor"></param>
    /// <returns></returns>
    private static bool esEnteroPositivo(object valor)
    {
        int numero;
        return valor != null && Int32.TryParse(valor.ToString(), out numero) && numero > 0;
    }
    #endregion 'Métodos'
}
