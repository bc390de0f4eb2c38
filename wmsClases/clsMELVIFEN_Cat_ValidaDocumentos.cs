/*
 * Runs sp_MELVIFEN_ValidaDocumentos for the inherited ID_Persona, passed unquoted, and returns the
 * boolean that the base class's ExecConResultadoStd reports.
 */
using System.Web;


/// <summary>
/// Descripción breve de clsMELVIFEN_Cat_ValidaDocumentos
/// </summary>
public class clsMELVIFEN_Cat_ValidaDocumentos :clsMELVIFEN_ClaseBase
{
    
	public bool validacionD()
    {
        Sentencia = "Execute sp_MELVIFEN_ValidaDocumentos" +
                  " @ID_Persona = " + ID_Persona.ToString();

        return ExecConResultadoStd();
    }
    public clsMELVIFEN_Cat_ValidaDocumentos() : base()
{
}
}
