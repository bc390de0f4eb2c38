/*
 * Reads and saves working-hour records through the stored procedure sp_MELVIFEN_HorarioLabora, and
 * the @Tipo value picks the action: 3 lists, 1 inserts and 2 updates. Each method takes the
 * database name from the session key "sBase", sets Sentencia and BaseDeDatos on the base class and
 * then calls ExecConResultadoStd, whose output is read back from Resultado. CargarListaHorarios
 * turns that output into objects of this same class, while CargarHorario hands back the raw
 * DataSet for display in a table.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

//Descripción: Clase para la gestion de HorarioLaboral

namespace Wms_Classes
{
    public class clsMELVIFEN_Cat_HorarioLaboral : clsMELVIFEN_ClaseBase
    {
        #region Variables Globales

        private int ID_HorarioLaboral_; //Identificador de horario de la base de datos
        private int ID_Estatus_; //Identificador de estatus, recibido por parametro
        private string Est_Nombre_; //Nombre de estatus, recibido por parametro
        private int ID_PersonaUsuario_; //Id de persona usuario
        /// <summary>
        /// Null means no start time, and GuardarHorario then passes empty text for it. When a value
        /// is set, only its hours and minutes are saved.
        /// </summary>
        private DateTime? Hlb_HoraInicio_; //Hora inicio de horario laboral
        private DateTime? Hlb_HoraTermino_; //Hora termino de horario laboral
        private DateTime Hlb_FechaRegistro_; //Fecha de registro de horario
        public bool EsNuevo; //Indica si el registro es nuevo o se va a actualizar
        #endregion

        #region Propiedades
        public int ID_HorarioLaboral { get => ID_HorarioLaboral_; set => ID_HorarioLaboral_ = value; }
        public int ID_Estatus { get => ID_Estatus_; set => ID_Estatus_ = value; }
        public string Est_Nombre { get => Est_Nombre_; set => Est_Nombre_ = value; }
        public int ID_PersonaUsuario { get => ID_PersonaUsuario_; set => ID_PersonaUsuario_ = value; }
        public DateTime? Hlb_HoraInicio { get => Hlb_HoraInicio_; set => Hlb_HoraInicio_ = value; }
        public DateTime? Hlb_HoraTermino { get => Hlb_HoraTermino_; set => Hlb_HoraTermino_ = value; }
        public DateTime Hlb_FechaRegistro { get => Hlb_FechaRegistro_; set => Hlb_FechaRegistro_ = value; }


        #endregion

        #region Metodos

        /// <summary>
        /// Metodo para obtener lista de horario
        /// </summary>
        /// <returns></returns>
        public List<clsMELVIFEN_Cat_HorarioLaboral> CargarListaHorarios()
        {
            Sentencia = "exec sp_MELVIFEN_HorarioLabora @Tipo = 3";
            // If "sBase" is missing from the session, ToString throws NullReferenceException
            // before any query runs.
            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
            ExecConResultadoStd();
            List<clsMELVIFEN_Cat_HorarioLaboral> horarios = new List<clsMELVIFEN_Cat_HorarioLaboral>();

            // When there is no result set, the method returns an empty list rather than null.
            if (Resultado != null)
            {
                foreach (DataRow item in Resultado.Tables[0].Rows)
                {
                    clsMELVIFEN_Cat_HorarioLaboral horarioS = new clsMELVIFEN_Cat_HorarioLaboral();

                    // A null id column reads as empty text, and int.Parse then throws
                    // FormatException, so the three id columns must hold numbers in every row.
                    horarioS.ID_HorarioLaboral = int.Parse(item["ID_HorarioLaboral"].ToString());
                    horarioS.ID_Estatus = int.Parse(item["ID_Estatus"].ToString());
                    horarioS.Est_Nombre = item["Est_Nombre"].ToString() != "" ? item["Est_Nombre"].ToString() : "";
                    horarioS.ID_PersonaUsuario = int.Parse(item["ID_PersonaUsuario"].ToString());
                    // Empty text gives a null time. Otherwise DateTime.Parse uses the current
                    // culture, and a time-only value such as "07:30:00" comes back on today's
                    // date.
                    horarioS.Hlb_HoraInicio = item["Hlb_HoraInicio"].ToString() != "" ? DateTime.Parse(item["Hlb_HoraInicio"].ToString()) : (DateTime?)null;
                    horarioS.Hlb_HoraTermino = item["Hlb_HoraTermino"].ToString() != "" ? DateTime.Parse(item["Hlb_HoraTermino"].ToString()) : (DateTime?)null;
                    horarios.Add(horarioS);
                }
            }
            return horarios;
        }

        /// <summary>
        /// Metodo para obtener horario y presentar en tabla
        /// </summary>
        /// <returns></returns>
        public DataSet CargarHorario()
        {
            // Runs the same @Tipo = 3 query as CargarListaHorarios but returns the DataSet from
            // Resultado without converting it, so the result may be null.
            Sentencia = "exec sp_MELVIFEN_HorarioLabora @Tipo = 3";
            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
            ExecConResultadoStd();

            return Resultado;
        }

        /// <summary>
        /// Metodo para guardar un nuevo horario o actualizarlo
        /// </summary>
        /// <returns></returns>
        public bool GuardarHorario()
        {
            // Defaults to an update; EsNuevo switches it to an insert.
            String Tipo = "2";
            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
            if (EsNuevo) Tipo = "1";
            // Parameters are appended in this order through ValidaParametro. An id of 0 is turned
            // into empty text first. Times are formatted "H:mm", so 7:05 becomes "7:05" and 14:30
            // stays "14:30", and the seconds and date are dropped.
            Sentencia = "exec sp_MELVIFEN_HorarioLabora @Tipo = " + Tipo + 
                ValidaParametro(",@ID_HorarioLaboral", ID_HorarioLaboral.ToString() != "0" ? ID_HorarioLaboral.ToString() : "", false) +
                ValidaParametro(",@ID_Estatus", ID_Estatus.ToString(), false) +
                ValidaParametro(",@ID_PersonaUsuario", ID_PersonaUsuario.ToString(), false) +
                ValidaParametro(",@Hlb_HoraInicio ", Hlb_HoraInicio.HasValue == true ? Hlb_HoraInicio.Value.ToString("H:mm") : "", true) +
                ValidaParametro(",@Hlb_HoraTermino", Hlb_HoraTermino.HasValue == true ? Hlb_HoraTermino.Value.ToString("H:mm") : "", true);
            // Returns the success flag from ExecConResultadoStd.
            return ExecConResultadoStd();
        }
        #endregion
    }
}
