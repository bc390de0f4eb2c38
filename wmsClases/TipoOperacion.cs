/// <summary>
///     Estatus con que se consultan los catalogos B2B en los combos: Todos = sin filtrar por estatus.
/// </summary>
public enum TipoOperacion
{
    /// <summary>
    /// Zero is the enum default, so an unset value means unfiltered.
    /// </summary>
    Todos = 0
}
