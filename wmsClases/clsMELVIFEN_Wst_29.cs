using System;
using System.Data;

/// <summary>
/// Clase para el procesamiento del wsT 29:Ingreso/Egreso de la venta de servicios
/// en base al ID Enviado por la otra entidad (Cliente).
/// </summary>
public class clsMELVIFEN_Wst_29 : clsMELVIFEN_Wst_ClaseBase
{
    #region 'Constructores'
    /// <summary>
    /// Inicializa una nueva instancia de la clase.
    /// </summary>
    public clsMELVIFEN_Wst_29()
        : base()
    {
        // UUID and Referencia start empty and are overwritten for each row in generaIngresoEgreso.
        Wst_03_Respuesta = new clsMELVIFEN_Wst_03();
        Wst_03_Respuesta.UUID = "";
        Wst_03_Respuesta.Referencia = "";
        Wst_03_Respuesta.Transaccion = "WsT_29";
        Wst_03_Respuesta.FechaRecepcion = System.DateTime.Now;
        BaseDeDatos = "FH_ADS"; //Ya que a partir del SAAT se sustituye la propiedad de BD según a quien corresponda el mensaje.
    }
    #endregion 'Constructores'

    #region 'Métodos'
    private bool inicializaWst_29_ConsumoProcesa(DataSet dsWsT_29)
    {
        try
        {
            // DataColumnCollection.Add throws if the column already exists, so processing the same
            // DataSet twice fails at this step.
            dsWsT_29.Tables[0].Columns.Add("ID_Wst_29_Consumo", typeof(int));
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Procesa los datos enviados en el dataset para generar los ingresos/egresos.
    /// </summary>
    /// <param name="dsWsT_29"></param>
    public bool Procesa(DataSet dsWsT_29)
    {
        // The order is required: the consumption step writes ID_Wst_29_Consumo into each row, and
        // the ingreso/egreso step reads it.
        bool resultado = false;
        //Validaciones
        if (!validaEstructuraDataSet(dsWsT_29)) 
            return resultado;
        //Se Inicializa el campo para poder almacenar el retorno del sp_MELVIFEN_Wst_29_Consumo...
        if (!inicializaWst_29_ConsumoProcesa(dsWsT_29))
            return resultado;
        //Ejecuta la ejecución del sp_MELVIFEN_Wst_29_Consumo...
        if (!guardaConsumoManifiesto(dsWsT_29))
            return resultado;
        //Finalmente ejecuta el sp_MELVIFEN_Wst_29_IngresoEgreso...
        if (!generaIngresoEgreso(dsWsT_29))
            return resultado;

        resultado = true;
        return resultado;
    }
    /// <summary>
    /// Manda a ejecutar el SP que le genera los Ingresos/Egresos al cliente para lo cual se genera la venta del Manifiesto recibido.
    /// </summary>
    /// <param name="dsWsT_29"></param>
    private bool generaIngresoEgreso(DataSet dsWsT_29)
    {
        bool resultado = true;

        // A failing row does not stop the loop; later rows are still processed, and the method
        // returns false at the end.
        foreach (DataRow dr in dsWsT_29.Tables[0].Rows)
        {
            // Each response carries the UUID and Referencia of the row currently being processed.
            UUID = dr["UUID"].ToString();
            Wst_03_Respuesta.Referencia = dr["Referencia"].ToString();
            Wst_03_Respuesta.UUID = UUID;

            if (!validaSesion())
            {
                resultado = false;
            }
            else if (obtenerBaseDeDatos(dr) == "")
            {
                resultado = false;
            }
            else if (!validaCamposIngresoEgreso(dr))
            {
                resultado = false;                
            }
            else
            {
                //Ya que en los otros SP usamos la Base de Datos del SAAT (ya que estos no hacen import)
                //este es el momento en el que debemos cambiar la propiedad de BD a lo esperado y
                //así encontremos el resultado de la importación de la venta
                BaseDeDatos = "FH_DISTRIBUCION";

                // This value was filled by guardaConsumoManifiesto and is concatenated as is.
                Sentencia = "EXEC sp_MELVIFEN_Wst_29_IngresoEgreso @ID_Wst_29_Consumo = " + dr["ID_Wst_29_Consumo"].ToString() +
                            ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString());

                if (!ExecConResultadoStd())
                {
                    generaMensajeDeError(MensajeDeResultado);
                }
                else
                {                    
                    Wst_03_Respuesta.Mensaje = MensajeDeResultado;
                    Wst_03_Respuesta.FechaRespuesta = ServerGetDate();
                    Wst_03_Respuesta.ID_Estatus = 340; //Procesado.
                    Wst_03_Respuesta.InsertaEnListado();
                }
            }
        }//Fin foreach

        return resultado;
    }
    /// <summary>
    /// Valida que los campos del dataset cumplan con las longitudes requeridas en el SP para hacer la inserción.
    /// </summary>
    /// <param name="dr"></param>
    /// <returns></returns>
    private bool validaCamposIngresoEgreso(DataRow dr)
    {
        // Checks run in this order and stop at the first field that fails.
        if (!validaCampoEntero(dr["ClavePersonaUsuario"].ToString(), "ClavePersonaUsuario", true))
        {
            return false;
        }
        else if (!validaCampoEntero(dr["ClaveConcepto"].ToString(), "ClaveConcepto", true))
        {
            return false;
        }
        else if (!validaCampoEntero(dr["ClaveEntidadNegocio"].ToString(), "ClaveEntidadNegocio", false))
        {
            return false;
        }
        else if (!validaCampoEntero(dr["ID_Moneda"].ToString(), "ID_Moneda", true))
        {
            return false;
        }
        else if (!validaCampoString(dr["Referencia"].ToString(), "Referencia", true, 30))
        {
            return false;
        }
        else if (!validaCampoString(dr["Documento"].ToString(), "Documento", false, 30))
        {
            return false;
        }
        else if (!validaCampoFloat(dr["Cantidad"].ToString(), "Cantidad", true))
        {
            return false;
        }
        else if (!validaCampoFloat(dr["PrecioUnitario"].ToString(), "PrecioUnitario", true))
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Guarda en la tabla tbMELVIFEN_Wst_29_Consumo los registros enviados en el dataSet.
    /// </summary>
    /// <param name="dsWsT_29"></param>
    /// <returns></returns>
    private bool guardaConsumoManifiesto(DataSet dsWsT_29)
    {
        bool resultado = true;

        //Protección para que solo se use la base de datos correcta.
        BaseDeDatos = "FH_ADS";

        // Each row gets its own execution. A failure records the error and moves on to the next
        // row.
        foreach (DataRow dr in dsWsT_29.Tables[0].Rows)
        {
            Sentencia = "EXEC sp_MELVIFEN_Wst_29_Consumo @ID_Wst_29_Consumo = NULL" +
                        ",@W29C_UUID = " + ((dr["UUID"] != null && dr["UUID"].ToString().Trim().Length > 0) ? "'" + dr["UUID"].ToString().Trim().Replace("'", "''") + "'" : "NULL") +
                        ",@W29C_ClaveEntidadConsumeWS = " + validaStrInt(dr["ClaveEntidadConsumeWS"].ToString()) +
                        ",@W29C_ClavePersonaUsuario = " + validaStrInt(dr["ClavePersonaUsuario"].ToString()) +
                        ",@W29C_ClaveConcepto = " + validaStrInt(dr["ClaveConcepto"].ToString()) +
                        ",@W29C_ClaveEntidadNegocio = " + validaStrInt(dr["ClaveEntidadNegocio"].ToString()) +
                        ",@W29C_ID_Moneda = " + validaStrInt(dr["ID_Moneda"].ToString()) +
                        ",@W29C_Referencia = " + ((dr["Referencia"] != null && dr["Referencia"].ToString().Trim().Length > 0) ? "'" + dr["Referencia"].ToString().Replace("'", "''") + "'" : "NULL") +
                        ",@W29C_Documento = " + ((dr["Documento"] != null && dr["Documento"].ToString().Trim().Length > 0) ? "'" + dr["Documento"].ToString().Replace("'", "''") + "'" : "NULL") +
                        ",@W29C_Cantidad = " + validaStrFloat(dr["Cantidad"].ToString()) +
                        ",@W29C_PrecioUnitario = " + validaStrFloat(dr["PrecioUnitario"].ToString());

            if (!ExecConResultadoStd())
            {
                generaMensajeDeError(MensajeDeResultado);
                resultado = false;
            }
            else
            {
                // Reads the new ID from the first row of the last result table; int.Parse throws
                // if it is missing or empty.
                dr["ID_Wst_29_Consumo"] = int.Parse(Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["ID_Wst_29_Consumo"].ToString());
            }
        }

        return resultado;
    }
    /// <summary>
    /// Método que valida la estructura del dataSet que contiene los datos a procesar..
    /// </summary>
    /// <param name="dsWsT_29"></param>
    /// <returns></returns>
    private bool validaEstructuraDataSet(DataSet dsWsT_29)
    {
        // The null and table-count checks must run before Tables[0] is accessed.
        if (DataSetEsNulo(dsWsT_29)) return false;
        if (DataSetSinTablas(dsWsT_29)) return false;
        if (!DataSetTablesCount(dsWsT_29, 1)) return false;
        if (DataTableSinRows(dsWsT_29.Tables[0], "Ingreso Egreso")) return false;
        if (!validaColumnas(dsWsT_29.Tables[0], camposIngresoEgreso, "Ingreso Egreso")) return false;

        return true;
    }
    #endregion 'Métodos'

    #region 'Propiedades'
    /// <summary>
    /// Regresa un string con los campos requeridos para el ingreso/Egreso de la venta de tipo Servicio que realiza la entidad.
    /// </summary>
    public string camposIngresoEgreso
    {
        get
        {
            // These names must match the columns read in this class. ID_Wst_29_Consumo is absent
            // because Procesa adds it.
            return "UUID|ClaveEntidadConsumeWS|ClavePersonaUsuario|ClaveConcepto|ClaveEntidadNegocio|ID_Moneda|Referencia|Documento|Cantidad|PrecioUnitario";
        }
    }
    #endregion 'Propiedades'
}
