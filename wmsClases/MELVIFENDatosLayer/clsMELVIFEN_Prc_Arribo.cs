/*
 * Queries sp_MELVIFEN_Mnt_Arribo with an optional date range and a reference text.
 * ConsultaMntEmbarqueCarga turns the FechaInicio and FechaTermino strings into SQL date literals
 * through EvaluaFecha, or into NULL when they are blank. It then runs the statement through
 * DataAccess into a shared DataSet field. Of the properties, only BasedeDatos, FechaInicio,
 * FechaTermino and Referencia feed the query.
 */
using System;
using System.Data;

namespace MELVIFENDatosLayer
{
    public class clsMELVIFEN_Prc_Arribo
    {
        int m_Tipo;
        int m_ID_Estatus;
        int m_ID_PersonaUsuario;
        int m_MostrarLog;

        DataSet ds = new DataSet();
        DataAccess loData = new DataAccess();

        string m_Referencia = "";
        string lSt_DataBase = "";
        string sFechaInicio = "";
        string sFechaTermino = "";

        public clsMELVIFEN_Prc_Arribo()
        { }

        public DataSet ConsultaMntEmbarqueCarga()
        {
            string fechaInicio = "";
            string fechaTermino = "";
            DataSet oDataSet = new DataSet();
            // A blank start date, after trimming, is sent as NULL. Otherwise the start date is
            // pinned to 00:00 and the end date to 23:59, so the range spans both days from their
            // first minute to their last. Input text in day/month/year order becomes a quoted
            // 'yyyyMMdd HH:mm' literal.
            if (FechaInicio.Trim() != "")
            {
                fechaInicio = EvaluaFecha(FechaInicio, "00:00").ToString("yyyyMMdd HH:mm");
                fechaInicio = "'" + fechaInicio + "'";
            }
            else
            {
                fechaInicio = "NULL";
            }

            if (FechaTermino.Trim() != "")
            {
                fechaTermino = EvaluaFecha(FechaTermino, "23:59").ToString("yyyyMMdd HH:mm");
                fechaTermino = "'" + fechaTermino + "'";
            }
            else
            {
                fechaTermino = "NULL";
            }

            // Propiedades Consulta
            loData.DataBase = BasedeDatos;
            // Referencia is always sent as a quoted string, trimmed and with each ' doubled. An
            // empty Referencia goes out as '', and a null one throws at Trim.
            loData.Sentencia = "EXECUTE sp_MELVIFEN_Mnt_Arribo "
                                + "@FechaInicio = " + fechaInicio
                                + ",@FechaTermino = " + fechaTermino
                                + ",@Referencia = '" + Referencia.Trim().Replace("'", "''") + "'";

            loData.GetData(ref ds);

            return ds;
        }

        /// <summary>
        /// Appends the given time and parses exactly against "dd/MM/yyyy HH:mm", where the / stands
        /// for the current culture's date separator. Any text that fails to match yields
        /// DateTime.MinValue instead of an exception. The caller then sends that as '00010101
        /// 00:00', not as NULL.
        /// </summary>
        DateTime EvaluaFecha(string _Fecha, string _Hora)
        {
            DateTime fecha;
            try
            {
                fecha = DateTime.ParseExact(_Fecha.Trim() + " " + _Hora.Trim(), "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                return fecha;
            }
            catch
            {
                return System.DateTime.MinValue;
            }
        }
        #region Propiedades

        public string BasedeDatos
        {
            get { return lSt_DataBase; }
            set { lSt_DataBase = value; }
        }

        public int Tipo
        {
            get { return m_Tipo; }
            set { m_Tipo = value; }
        }     

        public int MostrarLog
        {
            get { return m_MostrarLog; }
            set { m_MostrarLog = value; }
        }        

        public int ID_estatus
        {
            get { return m_ID_Estatus; }
            set { m_ID_Estatus = value; }
        }
        public int ID_PersonaUsuario
        {
            get { return m_ID_PersonaUsuario; }
            set { m_ID_PersonaUsuario = value; }
        }
        public string Referencia
        {
            get { return m_Referencia; }
            set { m_Referencia = value; }
        }
        public string FechaInicio
        {
            get { return sFechaInicio; }
            set { sFechaInicio = value; }
        }

        public string FechaTermino
        {
            get { return sFechaTermino; }
            set { sFechaTermino = value; }
        }
        #endregion
    }
}
