/*
 * Shows messages as browser alerts and registers page startup scripts, through the page's
 * ScriptManager when it has one (partial postbacks) and through ClientScript otherwise; also picks
 * a DataSet's last table.
 */
using System.Data;
using System.Web;
using System.Web.UI;

/// <summary>
///     Utilerias de las paginas de WMS: mensajes al usuario y scripts de inicio.
/// </summary>
public static class clsMELVIFEN_Utils
{
    public static void muestraError(Page pagina, string mensaje)
    {
        // Encoding keeps quotes or line breaks in the message from ending the alert string.
        registraScript(pagina, "alert('" + HttpUtility.JavaScriptStringEncode(mensaje) + "');");
    }

    public static void muestraExito(Page pagina, string mensaje)
    {
        registraScript(pagina, "alert('" + HttpUtility.JavaScriptStringEncode(mensaje) + "');");
    }

    public static void registraScript(Page pagina, string script)
    {
        if (ScriptManager.GetCurrent(pagina) != null)
        {
            // The key comes from the script's hash, so the same script registers once per page.
            ScriptManager.RegisterStartupScript(pagina, pagina.GetType(), "wms" + script.GetHashCode(), script, true);
        }
        else
        {
            pagina.ClientScript.RegisterStartupScript(pagina.GetType(), "wms" + script.GetHashCode(), script, true);
        }
    }

    public static DataTable LastTable(DataSet ds)
    {
        // A DataSet with no tables gives index -1, which throws.
        return ds.Tables[ds.Tables.Count - 1];
    }
}
