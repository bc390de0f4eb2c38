/// <summary>
///     Formas de dos argumentos de ValidaParametro y validarParametro, como las llaman las clases de Axapta y
///     el calendario.
/// </summary>
public partial class clsMELVIFEN_ClaseBase
{
    /// <summary>
    ///     "Parametro = valor" sin apostrofes: quienes la llaman asi mandan numeros (los textos pasan true).
    /// </summary>
    public static string ValidaParametro(string Parametro, string value)
    {
        return ValidaParametro(Parametro, value, false);
    }

    /// <summary>
    ///     "Parametro = 'valor'," con apostrofes: quienes la llaman asi mandan textos, fechas y numeros, y
    ///     SQL Server convierte el texto al tipo del parametro.
    /// </summary>
    public static string validarParametro(string Parametro, string value)
    {
        // The two names differ only in casing but quote differently: validarParametro passes true,
        // while ValidaParametro passes false.
        return validarParametro(Parametro, value, true);
    }
}
