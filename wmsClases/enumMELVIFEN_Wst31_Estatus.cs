/// <summary>
///     Estatus de la respuesta Wst_03 de las transacciones de servicio web (ID_Estatus).
/// </summary>
public enum enumMELVIFEN_Wst31_Estatus
{
    /// <summary>
    /// These numbers are the ID_Estatus values themselves, so renumbering them breaks the match.
    /// </summary>
    Exitoso = 340,
    Fallido = 341
}
