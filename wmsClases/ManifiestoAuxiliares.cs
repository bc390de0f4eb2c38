/*
 * Records which auxiliary staff belong to a manifest by building an EXEC statement in the
 * inherited Sentencia from the current property values. Agrega and Inhabilita both call the same
 * stored procedure, and ConsultaPorManifiesto calls a separate query procedure. Set the properties
 * first, then call a method; each call rebuilds Sentencia from scratch.
 */
using System;

public class clsMELVIFEN_ManifiestoAuxiliar : clsMELVIFEN_ClaseBase
{
    public clsMELVIFEN_ManifiestoAuxiliar()
	{

	}
    public bool Agrega()
    {
        // A non-positive ID is sent as SQL NULL, so 0 gives "@ID_Estatus = NULL". The incidence is
        // trimmed and its single quotes are doubled, so " A'B " is sent as 'A''B'.
        Sentencia = "EXEC sp_MELVIFEN_ManifiestoAxuliares " +
            "@ID_Manifiesto = " + (ID_Manifiesto <= 0 ? "NULL" : ID_Manifiesto.ToString()) +
            ",@ID_Auxiliar = " + (ID_PersonaAuxiliar <= 0 ? "NULL" : ID_PersonaAuxiliar.ToString()) +
            ",@ID_Usuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()) +
            ",@ID_Transportista = " + (ID_Transportista <= 0 ? "NULL" : ID_Transportista.ToString()) +
            ",@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString()) +
            ",@ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'");
        return this.ExecConResultadoStd();
    }
    public bool Inhabilita()
    {
        // This is the same procedure as Agrega, but with status forced to 2 and no @ID_Incidencia
        // argument.
        Sentencia = "EXEC sp_MELVIFEN_ManifiestoAxuliares " +
            "@ID_Manifiesto = " + (ID_Manifiesto <= 0 ? "NULL" : ID_Manifiesto.ToString()) +
            ",@ID_Auxiliar = " + (ID_PersonaAuxiliar <= 0 ? "NULL" : ID_PersonaAuxiliar.ToString()) +
            ",@ID_Usuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()) +
            ",@ID_Transportista = " + (ID_Transportista <= 0 ? "NULL" : ID_Transportista.ToString()) +
            ",@ID_Estatus = 2";
        return this.ExecConResultadoStd();
    }
    public System.Data.DataSet ConsultaPorManifiesto()
    {
        // The lookup filters on ID_Incidencia, not ID_Manifiesto, and always asks for status 1.
        Sentencia = "EXEC sp_MELVIFEN_ManifiestoAuxiliar_Consulta @ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'") +
            ",@ID_Estatus = 1";

        return GeneraSet();
    }
    public int ID_Manifiesto { get; set; }

    public int ID_PersonaAuxiliar { get; set; }

    public int ID_PersonaUsuario { get; set; }

    public int ID_Transportista { get; set; }

    public int ID_Estatus { get; set; }
    public int ID_ManifiestoAuxiliar { get; set; }
    public string ID_Incidencia { get; set; }
}
