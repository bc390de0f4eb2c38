/// <summary>
///     Roles de usuario de WMS (ID_Roll) que eligen los combos de personas.
/// </summary>
public enum enumRoles
{
    /// <summary>
    /// These numbers are the ID_Roll values themselves, so renumbering them breaks the match.
    /// </summary>
    Clasificador = 45,
    Verificador = 46
}
