using System;
using System.Data;
using System.Web;

/// <summary>
///     Operadores (choferes) como proveedores de Axapta: da de alta al proveedor en AX y guarda en WMS la
///     relacion del operador con su cuenta de proveedor de AX.
/// </summary>
public class clsMELVIFEN_AxOperador : clsMELVIFEN_AxDataAccess
{
    #region Propiedades

    public string ID_AxProveedor { get; set; }

    public string AxPrv_Nombre { get; set; }

    #endregion

    #region Metodos

    /// <summary>
    ///     Da de alta un proveedor en AX con sus datos separados por '|' (nombre, direccion, telefono, ...);
    ///     regresa la cuenta (AccountNum) que le dio AX, o "" si no se pudo.
    /// </summary>
    public string InsertarProveedor(string Datos)
    {
        string lsCuenta = "";

        // Each call opens its own AX session. The finally block closes it even when
        // InsertVendTable throws.
        axConnector = Login(new csLogin("", false));
        try
        {
            lsCuenta = Convert.ToString(axConnector.CallStaticClassMethod("DMS2AX", "InsertVendTable", Datos));
        }
        catch (Exception ex)
        {
            // On failure the message stays in ErrorAx and "" is returned, so an empty account
            // means the vendor was not created.
            ErrorAx = ex.Message;
        }
        finally
        {
            DisposeAXConection(ref axConnector);
        }

        return lsCuenta;
    }

    /// <summary>
    ///     Guarda en WMS el proveedor de AX del operador (ID_AxProveedor, AxPrv_Nombre).
    /// </summary>
    public bool guardaProcOperador()
    {
        // The session is read only when BaseDeDatos is empty and there is a web request. Callers
        // outside a request must set BaseDeDatos first.
        if (string.IsNullOrEmpty(BaseDeDatos) && HttpContext.Current != null && HttpContext.Current.Session["sBase"] != null)
        {
            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
        }

        // Empty values are sent as NULL, and single quotes are doubled, so O'Hara is sent as
        // 'O''Hara'.
        Sentencia = "EXEC sp_MELVIFEN_AxProveedorOperador "
            + "@ID_AxProveedor = " + (string.IsNullOrEmpty(ID_AxProveedor) ? "NULL" : "'" + ID_AxProveedor.Trim().Replace("'", "''") + "'")
            + ", @AxPrv_Nombre = " + (string.IsNullOrEmpty(AxPrv_Nombre) ? "NULL" : "'" + AxPrv_Nombre.Trim().Replace("'", "''") + "'");

        return ExecConResultadoStd();
    }

    /// <summary>
    ///     Guarda en WMS cada proveedor de AX del set (columnas AccountNum y Name).
    /// </summary>
    public bool actualizaProveedoresOperadores(DataSet Proveedores)
    {
        bool lbResultado = true;

        if (Proveedores == null || Proveedores.Tables.Count == 0)
        {
            return false;
        }

        // Only the last table of the set is read. Every row must have AccountNum and Name columns,
        // and DBNull values reach the procedure as NULL.
        foreach (DataRow ldrFila in Proveedores.Tables[Proveedores.Tables.Count - 1].Rows)
        {
            ID_AxProveedor = ldrFila["AccountNum"].ToString();
            AxPrv_Nombre = ldrFila["Name"].ToString();
            // A failed row does not stop the loop. The result is false if any row failed, and the
            // properties keep the last row's values.
            if (!guardaProcOperador())
            {
                lbResultado = false;
            }
        }

        return lbResultado;
    }

    #endregion
}
