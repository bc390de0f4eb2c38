/*
 * Logs a user in through a web-service transaction by checking the input DataSet's shape, then the
 * credentials against the database, then recording a new session, in that order and stopping at
 * the first failure. Each failing step writes its own message into the shared response object
 * through generaMensajeDeError, so InicioSesion only has to return false. On success the response
 * carries the new session UUID and a success status. The constructor prepares that response with
 * an empty UUID and reference and the receive time before any step runs.
 */
using System;
using System.Linq;
using System.Data;

public class clsMELVIFEN_Wst_00 : clsMELVIFEN_Wst_ClaseBase
{
    public clsMELVIFEN_Wst_00()
    {
        Wst_03_Respuesta = new clsMELVIFEN_Wst_03();
        Wst_03_Respuesta.UUID = "";
        Wst_03_Respuesta.Referencia = "";
        Wst_03_Respuesta.Transaccion = "WsT_00";
        Wst_03_Respuesta.FechaRecepcion = clsMELVIFEN_ClaseBase.ServerGetDate();
        BaseDeDatos = "FH_ADS";
    }
    public bool InicioSesion(DataSet dsWsT_00)
    {
        if (!validaEstructuraDataSet(dsWsT_00))
        {
            return false;
        }
        if (!validaUsuario(dsWsT_00))
        {
            return false;
        }
        if (!registraSesion())
        {
            return false;
        }
        Wst_03_Respuesta.UUID = UUID;
        Wst_03_Respuesta.Mensaje = "Sesión iniciada y registrada con éxito.";
        Wst_03_Respuesta.FechaRespuesta = clsMELVIFEN_ClaseBase.ServerGetDate();
        Wst_03_Respuesta.ID_Estatus = (int)enumMELVIFEN_Wst31_Estatus.Exitoso;
        Wst_03_Respuesta.InsertaEnListado();
        return true;
    }

    private bool registraSesion()
    {
        this.UUID = nuevoUUID();
        // A user id of zero or less is sent as SQL NULL instead of a number; the UUID is a freshly
        // made GUID placed inside quotes.
        Sentencia = "EXEC sp_MELVIFEN_Wst28Sesion @Wst_UUID = '" + UUID + "',@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString());
        if (ExecConResultadoStd())
        {
            return true;
        }
        generaMensajeDeError("No se pudo registrar la sesión. " + MensajeDeResultado);
        return false;
    }

    private string nuevoUUID()
    {
        return System.Guid.NewGuid().ToString();
    }

    private bool validaUsuario(DataSet dsWsT_00)
    {
        DataRow dr01 = dsWsT_00.Tables[0].Rows[0];
        DataSet ds;
        // Single quotes in the user name and password are doubled so they stay inside the SQL
        // string literals.
        Sentencia = "EXEC sp_MELVIFEN_InicioSesionUsuario 0,'" + dr01["Usuario"].ToString().Replace("'", "''") + "','" + dr01["Contraseña"].ToString().Replace("'", "''") + "'";
        ds = GeneraSet();
        // An empty or missing result, or a first table without an ID_Persona column, is reported
        // as a bad user name or password.
        if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0 || !ds.Tables[0].Columns.Contains("ID_Persona"))
        {
            generaMensajeDeError("Nombre de usuario o contraseña no validos.");
            return false;
        }
        try
        {
            // The person id is read from the first row of the last result table; if parsing fails
            // the method returns false without writing a message.
            ID_PersonaUsuario = int.Parse(ds.Tables[ds.Tables.Count-1].Rows[0]["ID_Persona"].ToString());
        }
        catch (Exception e)
        {
            return false;
        }
        return true;
    }

    private bool validaEstructuraDataSet(DataSet dsWsT_00)
    {
        // The checks run in order and stop at the first failure, so later ones can index Tables[0]
        // and its rows knowing they exist; the input must hold exactly one table with exactly one
        // row and both the Usuario and Contraseña columns.
        if (DataSetEsNulo(dsWsT_00))
        {
            return false;
        }
        else if (DataSetSinTablas(dsWsT_00))
        {
            return false;
        }
        else if (!DataSetTablesCount(dsWsT_00, 1))
        {
            return false;
        }
        else if (DataTableSinRows(dsWsT_00.Tables[0], "Inicio de sesión en DMS"))
        {
            return false;
        }
        else if (!DataTableRowsCount(dsWsT_00.Tables[0], 1, "Inicio de sesión en DMS"))
        {
            return false;
        }
        else if (!validaColumnas(dsWsT_00.Tables[0], "Usuario|Contraseña", "Inicio de sesión en DMS"))
        {
            return false;
        }
        return true;
    }

    private int _ID_PersonaUsuario;
    public int ID_PersonaUsuario
    {
        get { return _ID_PersonaUsuario; }
        set { _ID_PersonaUsuario = value; }
    }
}
