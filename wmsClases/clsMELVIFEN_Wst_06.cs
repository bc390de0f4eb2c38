/*
 * Handles the address side of the business-entity catalog for a one-table DataSet of address rows.
 * After the shape checks, every row is logged in FH_ADS through a consumption procedure. Each row
 * that then passes the session, database and field checks is saved as an address linked to its
 * business entity. ActualizaCatalogo chains these stages and stops at the first failing one, so no
 * address is saved if any consumption insert fails. Per-row state travels through the inherited
 * UUID field and the Wst_03_Respuesta response object, which gains one entry for each saved
 * address.
 */
using System;
using System.Data;
using System.Web;

public class clsMELVIFEN_Wst_06 : clsMELVIFEN_Wst_ClaseBase
{
    /// <summary>
    /// The response object starts with empty identifiers, the WsT_06 tag and the reception time,
    /// and FH_ADS is the default database for this object's own statements.
    /// </summary>
    public clsMELVIFEN_Wst_06()
    {
        Wst_03_Respuesta = new clsMELVIFEN_Wst_03();
        Wst_03_Respuesta.UUID = "";
        Wst_03_Respuesta.Referencia = "";
        Wst_03_Respuesta.Transaccion = "WsT_06";
        Wst_03_Respuesta.FechaRecepcion = DateTime.Now;
        BaseDeDatos = "FH_ADS";
    }

    /// <summary>
    /// Consumption is logged for all rows before any field is validated, so rows later rejected
    /// still leave a consumption record.
    /// </summary>
    public bool ActualizaCatalogo(DataSet dsWsT_06)
    {
        if (!validaEstructuraDataSet(dsWsT_06))
        {
            return false;
        }
        else if (!registraConsumo(dsWsT_06))
        {
            return false;
        }
        else if (!procesaDataSet(dsWsT_06))
        {
            return false;
        }

        return true;
    }

    private bool procesaDataSet(DataSet dsWsT_05)
    {
        bool RegresaVerdad = true;
        DataTable dt = dsWsT_05.Tables[0];
        clsMELVIFEN_Cat_EntidadNegocioDireccion catEntidadNegocioDireccion;
        foreach (DataRow dr in dt.Rows)
        {
            // The row's UUID and address key go into shared state first, so the checks and
            // responses in this iteration refer to this row.
            UUID = dr["UUID"].ToString();
            Wst_03_Respuesta.Referencia = dr["ClaveEntidadNegocioDireccion"].ToString();
            Wst_03_Respuesta.UUID = UUID;
            if (!validaSesion())
            {
                RegresaVerdad = false;
            }
            else if (obtenerBaseDeDatos(dr) == "")
            {
                // An empty database name means the row has no resolvable target and is skipped.
                RegresaVerdad = false;
            }
            else if (!validaCampos(dr))
            {
                RegresaVerdad = false;
            }
            else
            {
                catEntidadNegocioDireccion = new clsMELVIFEN_Cat_EntidadNegocioDireccion();
                catEntidadNegocioDireccion.BaseDeDatos = obtenerBaseDeDatos(dr);
                catEntidadNegocioDireccion.ID_PersonaUsuario = ID_PersonaUsuario; // PersonaUsuario
                // The address is tied to its owner by the business-entity key, while the address
                // key becomes its own reference.
                catEntidadNegocioDireccion.Ene_Referencia = dr["ClaveEntidadNegocio"].ToString();
                catEntidadNegocioDireccion.End_Referencia = dr["ClaveEntidadNegocioDireccion"].ToString();
                catEntidadNegocioDireccion.End_Calle = dr["Calle"].ToString();
                catEntidadNegocioDireccion.End_Numero = dr["Numero"].ToString();
                catEntidadNegocioDireccion.End_Colonia = dr["Colonia"].ToString();
                catEntidadNegocioDireccion.End_CP = dr["CodigoPostal"].ToString();
                catEntidadNegocioDireccion.End_Estado = dr["Estado"].ToString();
                catEntidadNegocioDireccion.End_Pais = dr["Pais"].ToString();
                // The incoming Referencia column is stored as delivery instructions.
                catEntidadNegocioDireccion.End_InstruccionesEntrega = dr["Referencia"].ToString();
                catEntidadNegocioDireccion.End_Contacto = dr["Contacto"].ToString();
                catEntidadNegocioDireccion.End_Email = dr["Email"].ToString();
                catEntidadNegocioDireccion.End_Telefono = dr["Telefono"].ToString();
                // A failed save reports the object's message and the loop moves on to the next
                // row.
                if (!catEntidadNegocioDireccion.Guarda())
                {
                    generaMensajeDeError(catEntidadNegocioDireccion.MensajeDeResultado);
                }
                else 
                {
                    // Only saved addresses are added to the response list, stamped with the server
                    // time and the processed status.
                    Wst_03_Respuesta.Mensaje = catEntidadNegocioDireccion.MensajeDeResultado;
                    Wst_03_Respuesta.FechaRespuesta = clsMELVIFEN_ClaseBase.ServerGetDate();
                    Wst_03_Respuesta.ID_Estatus = 340; // Procesado
                    Wst_03_Respuesta.InsertaEnListado();
                }
            }
        }
        return RegresaVerdad;
    }

    private bool registraConsumo(DataSet dsWsT_06)
    {
        bool RegresaVerdad = true;
        // Shared by each integer parameter below. It is only read right after a TryParse that has
        // just set it, so a value from one parameter never carries into the next.
        int clave;
        BaseDeDatos = "FH_ADS";
        foreach (DataRow dr in dsWsT_06.Tables[0].Rows)
        {
            // Integer keys are written as the parsed value, so a cell of " 08" becomes 8, and
            // zero, negative or non-numeric keys become NULL. Text fields are trimmed and have
            // single quotes doubled to stay inside one T-SQL literal, and empty or DBNull cells
            // become NULL.
            Sentencia =
                "EXEC sp_MELVIFEN_Wst_06_Consumo " +
                    "@ID_Wst_06_Consumo = NULL" +
                    ",@W06C_UUID = " + (dr["UUID"] != null && dr["UUID"].ToString().Trim().Length > 0 ? "'" + dr["UUID"].ToString().Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@W06C_ClaveEntidadConsumeWS = " + (dr["ClaveEntidadConsumeWS"] != null && int.TryParse(dr["ClaveEntidadConsumeWS"].ToString(), out clave) && clave > 0 ? clave.ToString() : "NULL") +
                    ",@W06C_ClaveEntidadNegocio = " + (dr["ClaveEntidadNegocio"] != null && int.TryParse(dr["ClaveEntidadNegocio"].ToString(), out clave) && clave > 0 ? clave.ToString() : "NULL") +
                    ",@W06C_ClaveEntidadNegocioDireccion = " + (dr["ClaveEntidadNegocioDireccion"] != null && int.TryParse(dr["ClaveEntidadNegocioDireccion"].ToString(), out clave) && clave > 0 ? clave.ToString() : "NULL") +
                    ",@W06C_Calle = " + (dr["Calle"] != null && dr["Calle"].ToString().Trim().Length > 0 ? "'" + dr["Calle"].ToString().Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@W06C_Numero = " + (dr["Numero"] != null && dr["Numero"].ToString().Trim().Length > 0 ? "'" + dr["Numero"].ToString().Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@W06C_Colonia = " + (dr["Colonia"] != null && dr["Colonia"].ToString().Trim().Length > 0 ? "'" + dr["Colonia"].ToString().Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@W06C_CodigoPostal = " + (dr["CodigoPostal"] != null && dr["CodigoPostal"].ToString().Trim().Length > 0 ? "'" + dr["CodigoPostal"].ToString().Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@W06C_Municipio = " + (dr["Municipio"] != null && dr["Municipio"].ToString().Trim().Length > 0 ? "'" + dr["Municipio"].ToString().Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@W06C_Estado = " + (dr["Estado"] != null && dr["Estado"].ToString().Trim().Length > 0 ? "'" + dr["Estado"].ToString().Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@W06C_Pais = " + (dr["Pais"] != null && dr["Pais"].ToString().Trim().Length > 0 ? "'" + dr["Pais"].ToString().Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@W06C_Referencia = " + (dr["Referencia"] != null && dr["Referencia"].ToString().Trim().Length > 0 ? "'" + dr["Referencia"].ToString().Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@W06C_Contacto = " + (dr["Contacto"] != null && dr["Contacto"].ToString().Trim().Length > 0 ? "'" + dr["Contacto"].ToString().Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@W06C_Email = " + (dr["Email"] != null && dr["Email"].ToString().Trim().Length > 0 ? "'" + dr["Email"].ToString().Trim().Replace("'", "''") + "'" : "NULL") +
                    ",@W06C_Telefono = " + (dr["Telefono"] != null && dr["Telefono"].ToString().Trim().Length > 0 ? "'" + dr["Telefono"].ToString().Trim().Replace("'", "''") + "'" : "NULL");

            // Each row is attempted even after a failure, and any failed insert makes the method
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
    /// Checks stop at the first failure. They cover the dataset, its tables, a table-count check
    /// against 1, rows in the first table, and the fifteen pipe-separated column names passed to
    /// validaColumnas.
    /// </summary>
    private bool validaEstructuraDataSet(DataSet dsWsT_06)
    {
        if (DataSetEsNulo(dsWsT_06))
        {
            return false;
        }
        else if (DataSetSinTablas(dsWsT_06))
        {
            return false;
        }
        else if (!DataSetTablesCount(dsWsT_06, 1))
        {
            return false;
        }
        else if (DataTableSinRows(dsWsT_06.Tables[0], "Catálogo Entidad Negocio Dirección"))
        {
            return false;
        }
        else if (!validaColumnas(dsWsT_06.Tables[0], "UUID|ClaveEntidadConsumeWS|ClaveEntidadNegocio|ClaveEntidadNegocioDireccion|Calle|Numero|Colonia|CodigoPostal|Municipio|Estado|Pais|Referencia|Contacto|Email|Telefono", "Catálogo Entidad Negocio Dirección"))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Stops checking at the first failing field. Both keys must be integers and Calle is required
    /// up to 100 characters. Every other field is optional with its own maximum, for example
    /// CodigoPostal up to 5 and Email up to 40.
    /// </summary>
    private bool validaCampos(DataRow dr)
    {
        if (!validaCampoEntero(dr["ClaveEntidadNegocio"].ToString(), "ClaveEntidadNegocio", true))
        {
            return false;
        }
        else if (!validaCampoEntero(dr["ClaveEntidadNegocioDireccion"].ToString(), "ClaveEntidadNegocioDireccion", true))
        {
            return false;
        }
        else if (!validaCampoString(dr["Calle"].ToString(), "Calle", true, 100))
        {
            return false;
        }
        else if (!validaCampoString(dr["Numero"].ToString(), "Numero", false, 20))
        {
            return false;
        }
        else if (!validaCampoString(dr["Colonia"].ToString(), "Colonia", false, 100))
        {
            return false;
        }
        else if (!validaCampoString(dr["CodigoPostal"].ToString(), "CodigoPostal", false, 5))
        {
            return false;
        }
        else if (!validaCampoString(dr["Municipio"].ToString(), "Municipio", false, 30))
        {
            return false;
        }
        else if (!validaCampoString(dr["Estado"].ToString(), "Estado", false, 30))
        {
            return false;
        }
        else if (!validaCampoString(dr["Pais"].ToString(), "Pais", false, 30))
        {
            return false;
        }
        else if (!validaCampoString(dr["Referencia"].ToString(), "Referencia", false, 100))
        {
            return false;
        }
        else if (!validaCampoString(dr["Contacto"].ToString(), "Contacto", false, 50))
        {
            return false;
        }
        else if (!validaCampoString(dr["Email"].ToString(), "Email", false, 40))
        {
            return false;
        }
        else if (!validaCampoString(dr["Telefono"].ToString(), "Telefono", false, 40))
        {
            return false;
        }
        return true;
    }
}
