/*
 * Reads and writes work calendar dates through sp_MELVIFEN_Calendario, using the inherited
 * Sentencia, BaseDeDatos, ExecConResultadoStd and Resultado members. @Tipo picks the action: 3 to
 * load, 1 to save a new entry, 2 to save any other entry, and 4 in EliminarFecha. Every method
 * takes its database from Session["sBase"], so each needs an active HTTP session.
 * CargarListaCalendario turns the rows into new instances, while CargarCalendario returns the raw
 * DataSet from the same query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

namespace Wms_Classes
{
    public class clsMELVIFEN_Cat_Calendario : clsMELVIFEN_ClaseBase
    {
        public int ID_Calendario;
        public int ID_PersonaUsuario;
        public string Est_Nombre;
        public DateTime? Cal_Fecha;
        public DateTime? Cal_HoraInicioLaboral;
        public DateTime? Cal_HoraTerminoLaboral;
        public bool EsNuevo;
        public bool TodoElDia;

        public List<clsMELVIFEN_Cat_Calendario> CargarListaCalendario() {
            Sentencia = "exec sp_MELVIFEN_Calendario @Tipo = 3";
            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
            ExecConResultadoStd();

            List<clsMELVIFEN_Cat_Calendario> Lista = new List<clsMELVIFEN_Cat_Calendario>();
            // When Resultado is null the method returns an empty list, not null.
            if (Resultado != null) {
                clsMELVIFEN_Cat_Calendario aux;
                DateTime d;
                // Only the first table is read. int.Parse, DateTime.Parse and bool.Parse throw on
                // an empty or malformed id, date or Cal_TodoelDia value. The two work-hour columns
                // use TryParse and stay null when they cannot be parsed; a database null becomes
                // an empty string through ToString.
                foreach (DataRow r in Resultado.Tables[0].Rows) {
                    aux = new clsMELVIFEN_Cat_Calendario();
                    aux.ID_Calendario = int.Parse(r["ID_Calendario"].ToString());
                    aux.ID_PersonaUsuario = int.Parse(r["ID_PersonaUsuario"].ToString());
                    aux.Cal_Fecha = DateTime.Parse(r["Cal_Fecha"].ToString());
                    aux.TodoElDia = bool.Parse(r["Cal_TodoelDia"].ToString());
                    if (DateTime.TryParse(r["Cal_HoraInicioLaboral"].ToString(), out d))
                        aux.Cal_HoraInicioLaboral = d;
                    if (DateTime.TryParse(r["Cal_HoraTerminoLaboral"].ToString(), out d))
                        aux.Cal_HoraTerminoLaboral = d;
                    aux.Est_Nombre = r["Est_Nombre"].ToString() != "" ? r["Est_Nombre"].ToString() : "";
                    Lista.Add(aux);
                }
            }
            return Lista;
        }

        public DataSet CargarCalendario() {
            Sentencia = "exec sp_MELVIFEN_Calendario @Tipo = 3";
            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
            ExecConResultadoStd();

            return Resultado;
        }

        public bool GuardarCalendario() {
            string Tipo = "2";
            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
            // EsNuevo selects @Tipo 1; any other save sends 2.
            if (EsNuevo)
                Tipo = "1";
            Sentencia = "exec sp_MELVIFEN_Calendario @Tipo = " + Tipo + ",@TodoElDia = " + TodoElDia +
                ValidaParametro(",@ID_Calendario", ID_Calendario.ToString() != "0" ? ID_Calendario.ToString() : "") +
                ValidaParametro(",@ID_PersonaUsuario", ID_PersonaUsuario.ToString()) +
                ValidaParametro(",@Cal_Fecha", Cal_Fecha.HasValue ? Cal_Fecha.Value.ToShortDateString() : "", true) +
                ValidaParametro(",@Cal_HoraInicioLaboral ", Cal_HoraInicioLaboral.HasValue ? Cal_HoraInicioLaboral.Value.ToString("H:mm") : "", true) +
                ValidaParametro(",@Cal_HoraTerminoLaboral ", Cal_HoraTerminoLaboral.HasValue ? Cal_HoraTerminoLaboral.Value.ToString("H:mm") : "", true);

            return ExecConResultadoStd();
        }

        public bool EliminarFecha() {
            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
            // Deleting needs ID_Calendario set; an id of 0 is passed as an empty value.
            Sentencia = "exec sp_MELVIFEN_Calendario @Tipo = 4 "
                + ValidaParametro(",@ID_Calendario", ID_Calendario.ToString() != "0" ? ID_Calendario.ToString() : "");
            return ExecConResultadoStd();
        }
    }
}
