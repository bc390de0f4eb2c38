using System.Data;

/// <summary>
///     Catalogo de estatus de embarque B2B (RosettaNet 3B3/3B18) para los combos de seguimiento.
/// </summary>
public class clsMELVIFEN_B2B_ShipmentStatus : clsMELVIFEN_ClaseBase
{
    #region Constructores

    public clsMELVIFEN_B2B_ShipmentStatus(string BaseDeDatos, int ID_Estatus)
        : base(BaseDeDatos, ID_Estatus)
    {
    }

    #endregion

    #region Propiedades

    /// <summary>
    /// Must be set before calling Consulta_OnTransit_Ordenado; Consulta does not send it.
    /// </summary>
    public int ID_Incidencia { get; set; }

    /// <summary>
    ///     Estatus en que se posiciona el combo del ticket; lo regresa Consulta_OnTransit_Ordenado.
    /// </summary>
    public int ID_B2B_ShipmentStatus_Combo_Posiciona { get; set; }

    #endregion

    #region Metodos

    /// <summary>
    ///     Estatus de embarque: columnas ID_B2B_ShipmentStatus y ClaveDescripcion.
    /// </summary>
    public DataSet Consulta()
    {
        Sentencia = "EXEC sp_B2B_ShipmentStatus_CargaCombo ";
        ParamAdd("@ID_Estatus");
        return GeneraSet();
    }

    /// <summary>
    ///     Estatus de embarque en transito ordenados para el ticket, con el estatus en que se posiciona el combo.
    /// </summary>
    public DataSet Consulta_OnTransit_Ordenado()
    {
        // Sends ID_Incidencia and ID_Estatus. This method does not assign
        // ID_B2B_ShipmentStatus_Combo_Posiciona.
        Sentencia = "EXEC sp_B2B_ShipmentStatus_OnTransit_Ordenado ";
        ParamAdd("@ID_Incidencia");
        ParamAdd("@ID_Estatus");
        return GeneraSet();
    }

    #endregion
}
