using System.Data;

/// <summary>
///     Catalogo de tipos de puerto B2B (RosettaNet 3B3) para los combos de seguimiento.
/// </summary>
public class clsMELVIFEN_B2B_PortType : clsMELVIFEN_ClaseBase
{
    #region Constructores

    public clsMELVIFEN_B2B_PortType(string BaseDeDatos, int ID_Estatus)
        : base(BaseDeDatos, ID_Estatus)
    {
    }

    #endregion

    #region Metodos

    /// <summary>
    ///     Tipos de puerto: columnas ID_B2B_PortType y ClaveDescripcion.
    /// </summary>
    public DataSet Consulta()
    {
        Sentencia = "EXEC sp_B2B_PortType_CargaCombo ";
        ParamAdd("@ID_Estatus");
        return GeneraSet();
    }

    #endregion
}
