using System.Data;
using System.Web;

/// <summary>
///     Catalogo de instrucciones de cuidado de las prendas (simbolos de lavado, blanqueado, secado, planchado,
///     proceso profesional y secado natural) para la verificacion del etiquetado.
/// </summary>
public class clsMELVIFEN_InstruccionesCuidado : clsMELVIFEN_ClaseBase
{
    #region Enumeraciones

    public enum eTiposCuidado
    {
        LAVADO = 1,
        BLANQUEADO = 2,
        SECADO = 3,
        PLANCHADO = 4,
        PROCESOPROFESIONAL = 5,
        SECADONATURAL = 6
    }

    #endregion

    #region Metodos

    /// <summary>
    ///     Instrucciones de un tipo de cuidado: columnas Id_InstruccionCuidado, Simbolo y DescripcionCuidado.
    ///     Si no se indico la base de datos, usa la de la sesion.
    /// </summary>
    public DataSet InstruccionesCuidado_CargaCombo(eTiposCuidado TipoCuidado)
    {
        // The session database is used only when BaseDeDatos is empty. A value already set wins,
        // and with no HttpContext it stays empty.
        if (string.IsNullOrEmpty(BaseDeDatos) && HttpContext.Current != null && HttpContext.Current.Session["sBase"] != null)
        {
            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
        }

        Sentencia = "EXEC sp_MELVIFEN_InstruccionesCuidado_CargaCombo ";
        ParamAdd("@ID_TipoCuidado", (int)TipoCuidado);
        return GeneraSet();
    }

    #endregion
}
