/*
 * Queries and saves production stations through two stored procedures and adds optional arguments
 * only when the matching property holds a usable value. CargaDatos builds a filter in which ids of
 * 0 or less become NULL or are left out and blank text is left out, then returns a new DataSet.
 * Guarda sends a similar list to the save procedure and reads success from the Error column of the
 * last table returned. On a failed call or an empty reply, generaResultado stores a one-row
 * Error/ErrorDesc table in Resultado and throws when lanzarExcepciones is true.
 */
using System;
using System.Data;

public class clsMELVIFEN_Cat_EstacionProduccion
{
    public clsMELVIFEN_Cat_EstacionProduccion()
    {
    }

    DataAccess oData = new DataAccess();
    #region variables Locales

    private int oID_EstacionProduccion;
    private int oID_LineaProduccion;
    private int oID_PersonaUsuario;
    private string oEsp_Clave;
    private string oEsp_Descripcion;
    private string oDataBase;
    private DataSet oResultado;
    /// <summary>
    /// False by default, so failures come back through the return value and Resultado. When true,
    /// generaResultado throws after setting Resultado.
    /// </summary>
    private bool olanzarExcepciones;

    #endregion

    #region Funciones
    public DataSet CargaDatos()
    {
        DataSet ds = new DataSet();
        oData.DataBase = DataBase;
        // Example: ID_EstacionProduccion 0, ID_LineaProduccion 3, Esp_Clave " A1 " and an empty
        // description give EXEC sp_MELVIFEN_EstacionProduccionConsulta @ID_EstacionProduccion =
        // NULL,@ID_LineaProduccion = 3,@Esp_Clave = 'A1'.
        oData.Sentencia = "EXEC sp_MELVIFEN_EstacionProduccionConsulta @ID_EstacionProduccion = "
            + (ID_EstacionProduccion <= 0 ? "NULL" : ID_EstacionProduccion.ToString())
        + (ID_LineaProduccion <= 0 ? "" : ",@ID_LineaProduccion = " + ID_LineaProduccion.ToString())
        + (Esp_Clave != null && Esp_Clave.Trim().Length > 0 ? ",@Esp_Clave = '" + Esp_Clave.Trim().Replace("'", "''") + "'" : "")
        + (Esp_Descripcion != null && Esp_Descripcion.Trim().Length > 0 ? ",@Esp_Descripcion = '" + Esp_Descripcion.Trim().Replace("'", "''") + "'" : "");

        oData.GetData(ref ds);
        return ds;
    }
    public bool Guarda()
    {
        bool lResultado = false;
        DataSet ldsResultado = new DataSet();
        oData.DataBase = DataBase;
        // Unlike the query, a missing station id is sent as 0 rather than NULL, and the user id is
        // added only when it is above 0. Text values are trimmed and have single quotes doubled.
        oData.Sentencia = "EXEC sp_MELVIFEN_EstacionProduccion @ID_EstacionProduccion = "
            + (ID_EstacionProduccion <= 0 ? "0" : ID_EstacionProduccion.ToString())
            + (ID_LineaProduccion <= 0 ? "" : ",@ID_LineaProduccion = " + ID_LineaProduccion.ToString())
            + (ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString())
            + (Esp_Clave != null && Esp_Clave.Trim().Length > 0 ? ",@Esp_Clave = '" + Esp_Clave.Trim().Replace("'", "''") + "'" : "")
            + (Esp_Descripcion != null && Esp_Descripcion.Trim().Length > 0 ? ",@Esp_Descripcion = '" + Esp_Descripcion.Trim().Replace("'", "''") + "'" : "");
        try
        {
            oData.GetData(ref ldsResultado);
            lResultado = true;
        }
        catch (Exception ex)
        {
            // The exception message becomes ErrorDesc with Error 1. When lanzarExcepciones is set,
            // the call throws a new Exception from here instead of returning false.
            generaResultado(1, ex.Message);
            return lResultado;
        }
        
        // Success is read from row 0 of the last table, so earlier result sets play no part in
        // this check. Resultado then holds the whole reply.
        if (ldsResultado != null && ldsResultado.Tables.Count > 0 && ldsResultado.Tables[ldsResultado.Tables.Count-1].Rows.Count > 0)
        {
            Resultado = ldsResultado;
            // The Error column is compared as text with "0", so any other value counts as failure,
            // including a DBNull that renders empty. A reply without an Error column throws here.
            lResultado = ldsResultado.Tables[ldsResultado.Tables.Count - 1].Rows[0]["Error"].ToString() == "0" ? true : false;
        }
        else
        {
            // An empty reply is reported the same way as a failed call, with Error 1.
            generaResultado(1, "La consulta devolvio una respuesta vacía.");
            lResultado = false;
        }
            
        return lResultado;
    }

    /// <summary>
    /// Resultado is replaced before any throw, so callers can read ErrorDesc after a false return
    /// or after catching the exception.
    /// </summary>
    void generaResultado(int Error, string ErrorDesc)
    {
        DataTable ldtResultado = new DataTable();
        ldtResultado.Columns.Add("Error", typeof(int));
        ldtResultado.Columns.Add("ErrorDesc", typeof(string));
        DataRow ldrFila = ldtResultado.NewRow();
        ldrFila["Error"] = Error;
        ldrFila["ErrorDesc"] = ErrorDesc;
        ldtResultado.Rows.Add(ldrFila);
        DataSet lds = new DataSet();
        lds.Tables.Add(ldtResultado);
        Resultado = lds;

        if (Error > 0 && lanzarExcepciones)
        {
            throw new Exception(ErrorDesc);
        }
    }

    #endregion

    #region Propiedad
    public int ID_EstacionProduccion
    {
        get
        {
            return oID_EstacionProduccion;
        }
        set
        {
            oID_EstacionProduccion = value;
        }
    }
    public int ID_LineaProduccion
    {
        get
        {
            return oID_LineaProduccion;
        }
        set
        {
            oID_LineaProduccion = value;
        }
    }
    public int ID_PersonaUsuario
    {
        get
        {
            return oID_PersonaUsuario;
        }
        set
        {
            oID_PersonaUsuario = value;
        }
    }
    public string Esp_Clave
    {
        get
        {
            return oEsp_Clave;
        }
        set
        {
            oEsp_Clave = value;
        }
    }
    public string Esp_Descripcion
    {
        get
        {
            return oEsp_Descripcion;
        }
        set
        {
            oEsp_Descripcion = value;
        }
    }
    public string DataBase
    {
        get
        {
            return oDataBase;
        }
        set
        {
            oDataBase = value;
        }
    }
    public DataSet Resultado
    {
        get
        {
            return oResultado;
        }
        set
        {
            oResultado = value;
        }
    }
    public bool lanzarExcepciones
    {
        get
        {
            return olanzarExcepciones;
        }
        set
        {
            olanzarExcepciones = value;
        }
    }
    #endregion

}
