/// <summary>
/// Declares an empty public class with no members or behavior.
/// </summary>
public class clsMELVIFEN_GeneraEtiqueta
{
}
