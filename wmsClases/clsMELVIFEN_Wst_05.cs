/*
 * Takes a one-table DataSet of business-entity rows and checks its shape. It then logs every row
 * as a consumption record in FH_ADS, and finally validates each row and saves it as a catalog
 * entity in the database resolved for that row. ActualizaCatalogo runs these three stages in order
 * and stops at the first one that fails, so one failed consumption insert means no row is saved.
 * Per-row state travels through inherited members such as UUID, BaseDeDatos, Sentencia and the
 * Wst_03_Respuesta response object.
 */
using System;
using System.Data;
using System.Web;

public class clsMELVIFEN_Wst_05 : clsMELVIFEN_Wst_ClaseBase
{
    /// <summary>
    /// The response object starts with empty identifiers, the WsT_05 tag and the reception time,
    /// and FH_ADS is the default database for this object's own statements.
    /// </summary>
    public clsMELVIFEN_Wst_05()
    {
        Wst_03_Respuesta = new clsMELVIFEN_Wst_03();
        Wst_03_Respuesta.UUID = "";
        Wst_03_Respuesta.Referencia = "";
        Wst_03_Respuesta.Transaccion = "WsT_05";
        Wst_03_Respuesta.FechaRecepcion = DateTime.Now;
        BaseDeDatos = "FH_ADS";
    }

    /// <summary>
    /// Consumption is logged before any field is validated, so rows later rejected by validaCampos
    /// still leave a consumption record.
    /// </summary>
    public bool ActualizaCatalogo(DataSet dsWsT_05)
    {
        if (!validaEstructuraDataSet(dsWsT_05))
        {
            return false;
        }
        else if (!registraConsumo(dsWsT_05))
        {
            return false;
        }
        else if (!procesaDataSet(dsWsT_05))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Stops checking at the first failing field. The key is a required integer, RazonSocial is
    /// required up to 100 characters, and RFC and ClaveContable are optional up to 15 and 10.
    /// </summary>
    private bool validaCampos(DataRow dr)
    {
        if (!validaCampoEntero(dr["ClaveEntidadNegocio"].ToString(), "ClaveEntidadNegocio", true))
        {
            return false;
        }
        else if (!validaCampoString(dr["RazonSocial"].ToString(), "RazonSocial", true, 100))
        {
            return false;
        }
        else if (!validaCampoString(dr["RFC"].ToString(), "RFC", false, 15))
        {
            return false;
        }
        else if (!validaCampoString(dr["ClaveContable"].ToString(), "ClaveContable", false, 10))
        {
            return false;
        }
        return true;
    }

    private bool procesaDataSet(DataSet dsWsT_05)
    {
        bool RegresaVerdad = true;
        DataTable dt = dsWsT_05.Tables[0];
        clsMELVIFEN_Cat_EntidadNegocio catEntidadNegocio;
        foreach (DataRow dr in dt.Rows)
        {
            // The row's identifiers go into shared state before any check, so later calls in this
            // iteration see the current row's values.
            UUID = dr["UUID"].ToString();
            Wst_03_Respuesta.Referencia = dr["ClaveEntidadNegocio"].ToString();
            Wst_03_Respuesta.UUID = UUID;
            if (!validaSesion())
            {
                RegresaVerdad = false;
            }
            else if (obtenerBaseDeDatos(dr) == "")
            {
                // An empty database name means the row has no resolvable target, so it is not
                // saved.
                RegresaVerdad = false;
            }
            else if (!validaCampos(dr))
            {
                RegresaVerdad = false;
            }
            else 
            {
                catEntidadNegocio = new clsMELVIFEN_Cat_EntidadNegocio();
                catEntidadNegocio.ID_PersonaUsuario = ID_PersonaUsuario;
                catEntidadNegocio.BaseDeDatos = obtenerBaseDeDatos(dr);
                catEntidadNegocio.ID_EntidadNegocioTipo = 1; // Cliente
                catEntidadNegocio.ID_EntidadNegocioGrupo = 7;
                catEntidadNegocio.Ene_Referencia = dr["ClaveEntidadNegocio"].ToString();
                catEntidadNegocio.Ene_RazonSocial = dr["RazonSocial"].ToString();
                catEntidadNegocio.Ene_Rfc = dr["RFC"].ToString();
                catEntidadNegocio.Ene_ClaveAx = dr["ClaveContable"].ToString();
                catEntidadNegocio.Tipo = 1; // Guardar
                // A failed save reports the entity's message and marks the result false, but the
                // loop still moves on to the next row.
                if (!catEntidadNegocio.Guarda())
                {
                    generaMensajeDeError(catEntidadNegocio.MensajeDeResultado);
                    RegresaVerdad = false;
                }
                else 
                {
                    Wst_03_Respuesta.Mensaje = catEntidadNegocio.MensajeDeResultado;
                    Wst_03_Respuesta.FechaRespuesta = clsMELVIFEN_ClaseBase.ServerGetDate();
                    Wst_03_Respuesta.ID_Estatus = 340; // Procesado
                    // Only saved rows add an entry to the response list, stamped with the server's
                    // time.
                    Wst_03_Respuesta.InsertaEnListado();
                }
            }
        }
        return RegresaVerdad;
    }

    private bool registraConsumo(DataSet dsWsT_05)
    {
        bool RegresaVerdad = true;
        BaseDeDatos = "FH_ADS";
        foreach (DataRow dr in dsWsT_05.Tables[0].Rows)
        {
            // Text values are trimmed and have single quotes doubled so each stays one T-SQL
            // literal. Empty cells become NULL, including DBNull cells, which read as an empty
            // string.
            Sentencia =
                "EXEC sp_MELVIFEN_Wst_05_Consumo " +
                    "@ID_Wst_05_Consumo = NULL" +
                    ",@W05C_UUID = " + (dr["UUID"] != null && dr["UUID"].ToString().Trim().Length > 0 ? "'" + dr["UUID"].ToString().Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@W05C_ClaveEntidadConsumeWS = " + (esEnteroPositivo(dr["ClaveEntidadConsumeWS"]) ? dr["ClaveEntidadConsumeWS"].ToString() : "NULL") +
                    ",@W05C_ClaveEntidadNegocio = " + (esEnteroPositivo(dr["ClaveEntidadNegocio"]) ? dr["ClaveEntidadNegocio"].ToString() : "NULL") +
                    ",@W05C_RazonSocial = " + (dr["RazonSocial"] != null && dr["RazonSocial"].ToString().Trim().Length > 0 ? "'" + dr["RazonSocial"].ToString().Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@W05C_RFC = " + (dr["RFC"] != null && dr["RFC"].ToString().Trim().Length > 0 ? "'" + dr["RFC"].ToString().Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@W05C_ClaveContable = " + (dr["ClaveContable"] != null && dr["ClaveContable"].ToString().Trim().Length > 0 ? "'" + dr["ClaveContable"].ToString().Trim().Replace("'", "''") + "'" : "NULL");

            // Every row is attempted even after a failure, and any failed insert makes the method
            // return false.
            if (!ExecConResultadoStd())
            {
                generaMensajeDeError(MensajeDeResultado);
                RegresaVerdad = false;
            }
        }
        return RegresaVerdad;
    }

    /// <summary>
    /// For example, "12" passes, while "0", "-3", "abc" or an empty cell give false, and the caller
    /// then writes NULL.
    /// </summary>
    private static bool esEnteroPositivo(object valor)
    {
        int numero;
        return valor != null && int.TryParse(valor.ToString(), out numero) && numero > 0;
    }

    /// <summary>
    /// Checks stop at the first failure. They cover the dataset, its tables, a table-count check
    /// against 1, rows in the first table, and the six pipe-separated column names passed to
    /// validaColumnas.
    /// </summary>
    private bool validaEstructuraDataSet(DataSet dsWsT_05)
    {
        if (DataSetEsNulo(dsWsT_05))
        {
            return false;
        }
        else if (DataSetSinTablas(dsWsT_05))
        {
            return false;
        }
        else if (!DataSetTablesCount(dsWsT_05, 1))
        {
            return false;
        }
        else if (DataTableSinRows(dsWsT_05.Tables[0], "Catálogo Entidad Negocio"))
        {
            return false;
        }
        else if (!validaColumnas(dsWsT_05.Tables[0], "UUID|ClaveEntidadConsumeWS|ClaveEntidadNegocio|RazonSocial|RFC|ClaveContable", "Catálogo Entidad Negocio"))
        {
            return false;
        }
        return true;
    }

}
