/*
 * Links operators and vehicles to an incidence by building an EXEC statement in the inherited
 * Sentencia, then running it through the base-class helpers. Agrega and Inhabilita share one
 * procedure and differ only in the record ID they pass and in the status. ConsultaPorManifiesto
 * returns the records with status 1 for an incidence. Integer properties of zero or below become
 * NULL, and strings are trimmed with single quotes doubled.
 */
using System;

public class clsMELVIFEN_ManifiestoOperador : clsMELVIFEN_ClaseBase
{
    public clsMELVIFEN_ManifiestoOperador()
	{

	}
    public bool Agrega()
    {
        // @ID_ManifiestoOperador is hard-coded to NULL here, so any value set in
        // ID_ManifiestoOperador is ignored when adding. The status is taken from ID_Estatus, so a
        // value of 0 is sent as NULL.
        Sentencia = "EXEC sp_MELVIFEN_ManifiestoOperador @ID_ManifiestoOperador = NULL,@ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'") +
            ",@ID_PersonaOperador = " + (ID_PersonaOperador <= 0 ? "NULL" : ID_PersonaOperador.ToString()) +
            ",@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString())+
            ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()) +
            ",@ID_Vehiculo = " + (ID_Vehiculo <= 0 ? "NULL" : ID_Vehiculo.ToString());
        return this.ExecConResultadoStd();
    }
    public bool Inhabilita()
    {
        // Unlike Agrega, this passes the existing record ID from ID_ManifiestoOperador and fixes
        // the status at 2.
        Sentencia = "EXEC sp_MELVIFEN_ManifiestoOperador @ID_ManifiestoOperador = " + (ID_ManifiestoOperador <= 0 ? "NULL" : ID_ManifiestoOperador.ToString()) +
            ",@ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'") +
            ",@ID_PersonaOperador = " + (ID_PersonaOperador <= 0 ? "NULL" : ID_PersonaOperador.ToString()) +
            ",@ID_Estatus = 2"+
            ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()) +
            ",@ID_Vehiculo = " + (ID_Vehiculo <= 0 ? "NULL" : ID_Vehiculo.ToString());
        return this.ExecConResultadoStd();
    }
    public System.Data.DataSet ConsultaPorManifiesto()
    {
        // The lookup is keyed only by the incidence, so an empty or blank ID_Incidencia is sent as
        // NULL.
        Sentencia = "EXEC sp_MELVIFEN_ManifiestoOperador_Consulta @ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'") +
            ",@ID_Estatus = 1";

        return GeneraSet();
    }

    public int ID_ManifiestoOperador { get; set; }

    public string ID_Incidencia { get; set; }

    public int ID_PersonaOperador { get; set; }

    public int ID_Estatus { get; set; }

    public int ID_PersonaUsuario { get; set; }

    public int ID_Vehiculo { get; set; }
}
