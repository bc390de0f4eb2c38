/*
 * Builds T-SQL EXECUTE statements for reception orders from the values held in its properties,
 * runs them through a DataAccess object and returns the resulting DataSet. Callers first set
 * BasedeDatos and the order or filter properties, then call one method. All six Carga and Guarda
 * methods call sp_MELVIFEN_OrdenRecepcionCab with @Tipo fixed at 1, 2 or 3, while the two query
 * methods call sp_MELVIFEN_Mnt_OrdenRecepcion with the Tipo property. In the Carga and Guarda
 * statements, text goes in as quoted literals with single quotes doubled by EscapaSql, most ids
 * are quoted as text, booleans become 'True' or 'False', and a few optional values become unquoted
 * NULL. Both query methods read ID_Persona from the current web session, so they need an HTTP
 * request whose session holds that key.
 */
using System;
using System.Web;
using System.Data;

/// <summary>
/// Holds one reception order's header values plus query filters as mutable properties. An instance
/// is filled and then executed, and it keeps the same ds and loData objects across calls.
/// </summary>
public class cls_MELVIFEN_Prc_OrdenRecepcion : clsMELVIFEN_ClaseBase
    {

        #region declaraciones
        private int m_Tipo = 0;
        /// <summary>
        /// Defaults to 0, which is also the value the two Todas builders always send.
        /// </summary>
        private int m_MostrarLog = 0;

        private int m_ID_OrdenRecepcion = 0;
        private int m_ID_Procedimiento = 0;
        /// <summary>
        /// The door, vehicle type, responsible-person and forklift-operator ids default to 0, which
        /// the Guarda builders send as NULL.
        /// </summary>
        private int m_ID_Puerta = 0;
        private int m_ID_Estatus = 0;
        private int m_ID_PersonaUsuario = 0;
        private int m_ID_Transportista = 0;
        private int m_ID_VehiculoTipo = 0;
        private int m_ID_PersonaResponsable = 0;
        private int m_ID_PersonaMontacarguista = 0;

        private bool m_RevisionCheckList = false;
        private bool m_EquipoSeguridad = false;
        private bool m_RevisionExteriorUnidad = false;
        private bool m_RevisionInteriorUnidad = false;

        /// <summary>
        /// The string fields start as empty strings because the builders call ToString and Trim on
        /// them. If one is set to null through its property, those calls throw
        /// NullReferenceException.
        /// </summary>
        private string m_ID_Incidencia = "";
        private string m_Operador = "";
        private string m_Referencia = "";
        private string m_FechaLlegada = "";
        private string m_FechaDescarga = "";
        /// <summary>
        /// Has no initializer, so it starts null. The Guarda builders check for null or blank
        /// before using it.
        /// </summary>
        private string m_FechaDescargaTermino;
        private string m_NumECO = "";
        private string m_NumTractor = "";
        private string m_NumRemolque = "";
        private string m_NumPuerta = "";
        private string m_Observaciones = "";
        private string m_TipoTransporte = "";
        private string m_PlacasUnidad = "";
        private string m_ResponsableInspeccion = "";
        /// <summary>
        /// Copied into loData.DataBase at the start of every call that uses loData.
        /// </summary>
        private string lSt_DataBase = "";

        /// <summary>
        /// These strings are expected as dd/MM/yyyy text for ConsultaMntRecepcion.
        /// </summary>
        string sFechaInicio = "";
        string sFechaTermino = "";
        /// <summary>
        /// Holds text, not a number. It is sent only by the two query methods.
        /// </summary>
        string lI_Color = "";


        /// <summary>
        /// These filters are read only by Consulta_OrdenRecepcion_SinEntrada. The two string
        /// filters start null.
        /// </summary>
        private string m_ID_Incidencia_OR;
        private string m_ID_Incidencia_OE;
        private int m_ID_Estatus_OR;

        /// <summary>
        /// Sent as its integer text on every SinEntrada query, including when it is 0.
        /// </summary>
        private int m_Muestra_Todo;
        /// <summary>
        /// Sent only by the three CIL builders, escaped but not trimmed.
        /// </summary>
        private string m_NumeroTracking = "";

        #endregion

        /// <summary>
        /// Each Carga and Guarda call passes this field to GetData by ref and returns whatever the
        /// field holds afterwards. Successive calls on one instance therefore work through the same
        /// field.
        /// </summary>
        DataSet ds = new DataSet();
        /// <summary>
        /// The single DataAccess object behind every loData-based call. Each call overwrites its
        /// DataBase and Sentencia before calling GetData.
        /// </summary>
        DataAccess loData = new DataAccess();


        /// <summary>
        /// Does nothing. All state comes from field initializers, so the properties must be set
        /// before any method is called.
        /// </summary>
        public cls_MELVIFEN_Prc_OrdenRecepcion() { }

        #region "Procesos"

        /// <summary>
        /// Doubles every single quote so the value stays inside its quoted T-SQL literal. For
        /// example, it's becomes it''s. Null yields an empty string.
        /// </summary>
        private static string EscapaSql(string valor)
        {
            return valor == null ? "" : valor.Replace("'", "''");
        }

        public DataSet GuardaOrdenRecepcionCIL()
        {
            loData.DataBase = BasedeDatos;
            // Example: ID_Puerta 0 produces "@ID_Puerta  = NULL" and 7 produces "@ID_Puerta  = 7".
            // A blank FechaDescargaTermino produces unquoted NULL. RevisionCheckList true produces
            // "'True'". ResponsableInspeccion and NumeroTracking are escaped without Trim, unlike
            // the other text values.
            loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenRecepcionCab @Tipo  = 2 , @ID_OrdenRecepcion  = '" + ID_OrdenRecepcion.ToString().Trim()
                                + "', @ID_Incidencia  = '" + EscapaSql(ID_Incidencia.ToString().Trim())
                                + "', @ID_Procedimiento  = '" + ID_Procedimiento.ToString().Trim()
                                + "', @ID_Puerta  = " + (ID_Puerta <= 0 ? "NULL" : ID_Puerta.ToString())
                                + ", @ID_PersonaResponsable  = " + (ID_PersonaResponsable <= 0 ? "NULL" : ID_PersonaResponsable.ToString())
                                + ", @ID_VehiculoTipo  = " + (ID_VehiculoTipo <= 0 ? "NULL" : ID_VehiculoTipo.ToString())
                                + ", @ID_Estatus  = '" + ID_Estatus.ToString().Trim()
                                + "', @ID_PersonaUsuario  = '" + ID_PersonaUsuario.ToString().Trim()
                                + "', @ID_Transportista  = '" + ID_Transportista.ToString().Trim()
                                + "', @Ore_Operador  = '" + EscapaSql(Operador.ToString().Trim())
                                + "', @Ore_Referencia  = '" + EscapaSql(Referencia.ToString().Trim())
                                + "', @Ore_FechaLlegada  = '" + EscapaSql(FechaLlegada.ToString().Trim())
                                + "', @Ore_FechaDescarga  = '" + EscapaSql(FechaDescarga.ToString().Trim())
                                + "', @Ore_FechaDescargaTermino = " + ((FechaDescargaTermino != null && FechaDescargaTermino.Trim().Length > 0) ? "'" + EscapaSql(FechaDescargaTermino) + "'" : "NULL")
                                + ", @Ore_NumECO  = '" + EscapaSql(NumECO.ToString().Trim())
                                + "', @Ore_NumTractor  = '" + EscapaSql(NumTractor.ToString().Trim())
                                + "', @Ore_NumRemolque  = '" + EscapaSql(NumRemolque.ToString().Trim())
                                + "', @Ore_NumPuerta  = '" + EscapaSql(NumPuerta.ToString().Trim())
                                + "', @Ore_Observaciones  = '" + EscapaSql(Observaciones.ToString().Trim())
                                + "', @Ore_TipoTransporte  = '" + EscapaSql(TipoTransporte.ToString().Trim())
                                + "', @Ore_PlacasUnidad  = '" + EscapaSql(PlacasUnidad.ToString().Trim())
                                + "', @Ore_RevisionCheckList = '" + RevisionCheckList
                                + "', @Ore_EquipoSeguridad  = '" + EquipoSeguridad
                                + "', @Ore_RevisionExteriorUnidad  = '" + RevisionExteriorUnidad
                                + "', @Ore_RevisionInteriorUnidad  = '" + RevisionInteriorUnidad
                                + "', @Ore_ResponsableInspeccion  = '" + EscapaSql(ResponsableInspeccion.ToString())
                                + "', @ID_Prioridad  = 0, @Error  = null, @ErrorDes = null, @MostrarLog = " + MostrarLog
                                + ", @NumeroTracking  = '" + EscapaSql(NumeroTracking.ToString())
                                + "'";
            // GetData receives ds by ref, so it may fill the existing object or replace it. Either
            // way, the method returns what the field holds after the call.
            loData.GetData(ref ds);

            return ds;
        }

        public DataSet CargaOrdenRecepcionTodasCIL()
        {
            loData.DataBase = BasedeDatos;
            // Passes the same header values the save builders use, including the four checks as
            // quoted True or False text.
            loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenRecepcionCab @Tipo  = 3 , @ID_OrdenRecepcion  = '" + ID_OrdenRecepcion.ToString().Trim()
                                + "', @ID_Incidencia  = '" + EscapaSql(ID_Incidencia.ToString().Trim())
                                + "', @ID_Procedimiento  = '" + ID_Procedimiento.ToString().Trim()
                                + "', @ID_Estatus  = '" + ID_Estatus.ToString().Trim()
                                + "', @ID_PersonaUsuario  = '" + ID_PersonaUsuario.ToString().Trim()
                                + "', @ID_Transportista  = '" + ID_Transportista.ToString().Trim()
                                + "', @Ore_Operador  = '" + EscapaSql(Operador.ToString().Trim())
                                + "', @Ore_Referencia  = '" + EscapaSql(Referencia.ToString().Trim())
                                + "', @Ore_FechaLlegada  = '" + EscapaSql(FechaLlegada.ToString().Trim())
                                + "', @Ore_FechaDescarga  = '" + EscapaSql(FechaDescarga.ToString().Trim())
                                + "', @Ore_NumECO  = '" + EscapaSql(NumECO.ToString().Trim())
                                + "', @Ore_NumTractor  = '" + EscapaSql(NumTractor.ToString().Trim())
                                + "', @Ore_NumRemolque  = '" + EscapaSql(NumRemolque.ToString().Trim())
                                + "', @Ore_NumPuerta  = '" + EscapaSql(NumPuerta.ToString().Trim())
                                + "', @Ore_Observaciones  = '" + EscapaSql(Observaciones.ToString().Trim())
                                + "', @Ore_TipoTransporte  = '" + EscapaSql(TipoTransporte.ToString().Trim())
                                + "', @Ore_PlacasUnidad  = '" + EscapaSql(PlacasUnidad.ToString().Trim())
                                + "', @Ore_RevisionCheckList = '" + RevisionCheckList
                                + "', @Ore_EquipoSeguridad  = '" + EquipoSeguridad
                                + "', @Ore_RevisionExteriorUnidad  = '" + RevisionExteriorUnidad
                                + "', @Ore_RevisionInteriorUnidad  = '" + RevisionInteriorUnidad
                                + "', @Ore_ResponsableInspeccion  = '" + EscapaSql(ResponsableInspeccion.ToString())
                                + "', @ID_Prioridad  = 0, @Error  = null, @ErrorDes = null, @MostrarLog = 0"
                                + ", @NumeroTracking  = '" + EscapaSql(NumeroTracking.ToString())
                                + "'";
            loData.GetData(ref ds);

            return ds;
        }

        public DataSet CargaOrdenRecepcionCIL()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenRecepcionCab @Tipo  = 1 , @ID_OrdenRecepcion  = '" + ID_OrdenRecepcion.ToString().Trim()
                                + "', @ID_Incidencia  = '" + EscapaSql(ID_Incidencia.ToString().Trim())
                                + "', @ID_Procedimiento  = '" + ID_Procedimiento.ToString().Trim()
                                + "', @ID_Estatus  = '" + ID_Estatus.ToString().Trim()
                                + "', @ID_PersonaUsuario  = '" + ID_PersonaUsuario.ToString().Trim()
                                + "', @ID_Transportista  = '" + ID_Transportista.ToString().Trim()
                                + "', @Ore_Operador  = '" + EscapaSql(Operador.ToString().Trim())
                                + "', @Ore_Referencia  = '" + EscapaSql(Referencia.ToString().Trim())
                                + "', @Ore_FechaLlegada  = '" + EscapaSql(FechaLlegada.ToString().Trim())
                                + "', @Ore_FechaDescarga  = '" + EscapaSql(FechaDescarga.ToString().Trim())
                                + "', @Ore_NumECO  = '" + EscapaSql(NumECO.ToString().Trim())
                                + "', @Ore_NumTractor  = '" + EscapaSql(NumTractor.ToString().Trim())
                                + "', @Ore_NumRemolque  = '" + EscapaSql(NumRemolque.ToString().Trim())
                                + "', @Ore_NumPuerta  = '" + EscapaSql(NumPuerta.ToString().Trim())
                                + "', @Ore_Observaciones  = '" + EscapaSql(Observaciones.ToString().Trim())
                                + "', @Ore_TipoTransporte  = '" + EscapaSql(TipoTransporte.ToString().Trim())
                                + "', @Ore_PlacasUnidad  = '" + EscapaSql(PlacasUnidad.ToString().Trim())
                                + "', @Ore_RevisionCheckList = '" + RevisionCheckList
                                + "', @Ore_EquipoSeguridad  = '" + EquipoSeguridad
                                + "', @Ore_RevisionExteriorUnidad  = '" + RevisionExteriorUnidad
                                + "', @Ore_RevisionInteriorUnidad  = '" + RevisionInteriorUnidad
                                + "', @Ore_ResponsableInspeccion  = '" + EscapaSql(ResponsableInspeccion.ToString())
                                + "', @ID_Prioridad  = 0, @Error  = null, @ErrorDes = null, @MostrarLog = " + MostrarLog
                                + ", @NumeroTracking  = '" + EscapaSql(NumeroTracking.ToString())
                                + "'";
            loData.GetData(ref ds);

            return ds;
        }

        public DataSet CargaOrdenRecepcion()
        {
            loData.DataBase = BasedeDatos;
            // Ends with the bare MostrarLog number and no closing quote, because @MostrarLog is
            // the last parameter and is numeric.
            loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenRecepcionCab @Tipo  = 1 , @ID_OrdenRecepcion  = '" + ID_OrdenRecepcion.ToString().Trim()
                                + "', @ID_Incidencia  = '" + EscapaSql(ID_Incidencia.ToString().Trim())
                                + "', @ID_Procedimiento  = '" + ID_Procedimiento.ToString().Trim()
                                + "', @ID_Estatus  = '" + ID_Estatus.ToString().Trim()
                                + "', @ID_PersonaUsuario  = '" + ID_PersonaUsuario.ToString().Trim()
                                + "', @ID_Transportista  = '" + ID_Transportista.ToString().Trim()
                                + "', @Ore_Operador  = '" + EscapaSql(Operador.ToString().Trim())
                                + "', @Ore_Referencia  = '" + EscapaSql(Referencia.ToString().Trim())
                                + "', @Ore_FechaLlegada  = '" + EscapaSql(FechaLlegada.ToString().Trim())
                                + "', @Ore_FechaDescarga  = '" + EscapaSql(FechaDescarga.ToString().Trim())
                                + "', @Ore_NumECO  = '" + EscapaSql(NumECO.ToString().Trim())
                                + "', @Ore_NumTractor  = '" + EscapaSql(NumTractor.ToString().Trim())
                                + "', @Ore_NumRemolque  = '" + EscapaSql(NumRemolque.ToString().Trim())
                                + "', @Ore_NumPuerta  = '" + EscapaSql(NumPuerta.ToString().Trim())
                                + "', @Ore_Observaciones  = '" + EscapaSql(Observaciones.ToString().Trim())
                                + "', @Ore_TipoTransporte  = '" + EscapaSql(TipoTransporte.ToString().Trim())
                                + "', @Ore_PlacasUnidad  = '" + EscapaSql(PlacasUnidad.ToString().Trim())
                                + "', @Ore_RevisionCheckList = '" + RevisionCheckList
                                + "', @Ore_EquipoSeguridad  = '" + EquipoSeguridad
                                + "', @Ore_RevisionExteriorUnidad  = '" + RevisionExteriorUnidad
                                + "', @Ore_RevisionInteriorUnidad  = '" + RevisionInteriorUnidad
                                + "', @Ore_ResponsableInspeccion  = '" + EscapaSql(ResponsableInspeccion.ToString())
                                + "', @ID_Prioridad  = 0, @Error  = null, @ErrorDes = null, @MostrarLog = " + MostrarLog;
            loData.GetData(ref ds);

            return ds;
        }

        public DataSet GuardaOrdenRecepcion()
        {
            loData.DataBase = BasedeDatos;
            // FechaDescargaTermino is checked after trimming but sent untrimmed, so surrounding
            // spaces reach the procedure inside the quotes.
            loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenRecepcionCab @Tipo  = 2 , @ID_OrdenRecepcion  = '" + ID_OrdenRecepcion.ToString().Trim()
                                + "', @ID_Incidencia  = '" + EscapaSql(ID_Incidencia.ToString().Trim())
                                + "', @ID_Procedimiento  = '" + ID_Procedimiento.ToString().Trim()
                                + "', @ID_Puerta  = " + (ID_Puerta <= 0 ? "NULL" : ID_Puerta.ToString())
                                + ", @ID_PersonaResponsable  = " + (ID_PersonaResponsable <= 0 ? "NULL" : ID_PersonaResponsable.ToString())
                                + ", @ID_PersonaMontacarguista  = " + (ID_PersonaMontacarguista <= 0 ? "NULL" : ID_PersonaMontacarguista.ToString())
                                + ", @ID_VehiculoTipo  = " + (ID_VehiculoTipo <= 0 ? "NULL" : ID_VehiculoTipo.ToString())
                                + ", @ID_Estatus  = '" + ID_Estatus.ToString().Trim()
                                + "', @ID_PersonaUsuario  = '" + ID_PersonaUsuario.ToString().Trim()
                                + "', @ID_Transportista  = '" + ID_Transportista.ToString().Trim()
                                + "', @Ore_Operador  = '" + EscapaSql(Operador.ToString().Trim())
                                + "', @Ore_Referencia  = '" + EscapaSql(Referencia.ToString().Trim())
                                + "', @Ore_FechaLlegada  = '" + EscapaSql(FechaLlegada.ToString().Trim())
                                + "', @Ore_FechaDescarga  = '" + EscapaSql(FechaDescarga.ToString().Trim())
                                + "', @Ore_FechaDescargaTermino = " + ((FechaDescargaTermino != null && FechaDescargaTermino.Trim().Length > 0) ? "'" + EscapaSql(FechaDescargaTermino) + "'" : "NULL")
                                + ", @Ore_NumECO  = '" + EscapaSql(NumECO.ToString().Trim())
                                + "', @Ore_NumTractor  = '" + EscapaSql(NumTractor.ToString().Trim())
                                + "', @Ore_NumRemolque  = '" + EscapaSql(NumRemolque.ToString().Trim())
                                + "', @Ore_NumPuerta  = '" + EscapaSql(NumPuerta.ToString().Trim())
                                + "', @Ore_Observaciones  = '" + EscapaSql(Observaciones.ToString().Trim())
                                + "', @Ore_TipoTransporte  = '" + EscapaSql(TipoTransporte.ToString().Trim())
                                + "', @Ore_PlacasUnidad  = '" + EscapaSql(PlacasUnidad.ToString().Trim())
                                + "', @Ore_RevisionCheckList = '" + RevisionCheckList
                                + "', @Ore_EquipoSeguridad  = '" + EquipoSeguridad
                                + "', @Ore_RevisionExteriorUnidad  = '" + RevisionExteriorUnidad
                                + "', @Ore_RevisionInteriorUnidad  = '" + RevisionInteriorUnidad
                                + "', @Ore_ResponsableInspeccion  = '" + EscapaSql(ResponsableInspeccion.ToString())
                                + "', @ID_Prioridad  = 0, @Error  = null, @ErrorDes = null, @MostrarLog = " + MostrarLog;
            loData.GetData(ref ds);

            return ds;
        }

        public DataSet CargaOrdenRecepcionTodas()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenRecepcionCab @Tipo = 3 , @ID_OrdenRecepcion = '" + ID_OrdenRecepcion.ToString().Trim()
                                + "', @ID_Incidencia = '" + EscapaSql(ID_Incidencia.ToString().Trim())
                                + "', @ID_Procedimiento = '" + ID_Procedimiento.ToString().Trim()
                                + "', @ID_Estatus = '" + ID_Estatus.ToString().Trim()
                                + "', @ID_PersonaUsuario = '" + ID_PersonaUsuario.ToString().Trim()
                                + "', @ID_Transportista = '" + ID_Transportista.ToString().Trim()
                                + "', @Ore_Operador = '" + EscapaSql(Operador.ToString().Trim())
                                + "', @Ore_Referencia = '" + EscapaSql(Referencia.ToString().Trim())
                                + "', @Ore_FechaLlegada = '" + EscapaSql(FechaLlegada.ToString().Trim())
                                + "', @Ore_FechaDescarga = '" + EscapaSql(FechaDescarga.ToString().Trim())
                                + "', @Ore_NumECO = '" + EscapaSql(NumECO.ToString().Trim())
                                + "', @Ore_NumTractor = '" + EscapaSql(NumTractor.ToString().Trim())
                                + "', @Ore_NumRemolque = '" + EscapaSql(NumRemolque.ToString().Trim())
                                + "', @Ore_NumPuerta = '" + EscapaSql(NumPuerta.ToString().Trim())
                                + "', @Ore_Observaciones = '" + EscapaSql(Observaciones.ToString().Trim())
                                + "', @Ore_TipoTransporte = '" + EscapaSql(TipoTransporte.ToString().Trim())
                                + "', @Ore_PlacasUnidad = '" + EscapaSql(PlacasUnidad.ToString().Trim())
                                + "', @Ore_RevisionCheckList = '" + RevisionCheckList
                                + "', @Ore_EquipoSeguridad = '" + EquipoSeguridad
                                + "', @Ore_RevisionExteriorUnidad = '" + RevisionExteriorUnidad
                                + "', @Ore_RevisionInteriorUnidad = '" + RevisionInteriorUnidad
                                + "', @Ore_ResponsableInspeccion = '" + EscapaSql(ResponsableInspeccion.ToString())
                                + "', @ID_Prioridad = 0, @Error = null, @ErrorDes = null, @MostrarLog = 0";
            loData.GetData(ref ds);

            return ds;
        }


        /// <summary>
        /// Queries sp_MELVIFEN_Mnt_OrdenRecepcion by date range, colour and status for the
        /// session's user. Empty date text becomes NULL, and other date text is converted through
        /// EvaluaFecha into a quoted yyyyMMdd HH:mm literal.
        /// </summary>
        public DataSet ConsultaMntRecepcion()
        {
            string FechaIn = "";
            string FechaFn = "";

            // This local hides the ds field. The result is built in a new DataSet, and the shared
            // field is left unchanged.
            DataSet ds = new DataSet();

            //Ajuste Fechas
            if (FechaInicio.ToString().Trim() != "")
            {
                // The start is pinned to 00:00 so the range begins at the start of that day. For
                // example, DD/MM/YYYY becomes 'YYYYMMDD 00:00' including the quotes. Text that
                // fails to parse comes back as DateTime.MinValue and is sent as that value, not as
                // NULL.
                DateTime dt = EvaluaFecha(FechaInicio, "00:00");
                FechaIn = dt.ToString("yyyyMMdd HH:mm");
                FechaIn = "'" + FechaIn + "'";
            }
            else
            {
                // Left unquoted so the procedure receives a SQL null rather than the text NULL.
                FechaIn = "NULL";
            }

            if (FechaTermino.ToString().Trim() != "")
            {
                // The end is pinned to 23:59. Only the blank check chooses between a literal and
                // NULL, so whitespace-only input counts as blank after Trim.
                DateTime dt = EvaluaFecha(FechaTermino, "23:59");
                FechaFn = dt.ToString("yyyyMMdd HH:mm");
                FechaFn = "'" + FechaFn + "'";
            }
            else
            {
                FechaFn = "NULL";
            }

            loData.DataBase = BasedeDatos;
            // Color has its single quotes removed rather than doubled. Because ID_Estatus is an
            // int, its Replace has no effect. The user id comes from Session["ID_Persona"]; if
            // that entry is missing, ToString throws NullReferenceException.
            loData.Sentencia = "Execute sp_MELVIFEN_Mnt_OrdenRecepcion " +
                               " @Tipo = " + Tipo.ToString().Trim() +
                               ", @FechaInicio = " + FechaIn.ToString().Trim() +
                               ", @FechaTermino = " + FechaFn.ToString().Trim() +
                               ", @Color = '" + ((Color.ToString().Trim()).Replace("'", "")) + "'" +
                               ", @ID_Estatus = " + (ID_Estatus.ToString().Trim()).Replace("'", "") +
                               ", @ID_PersonaUsuario = " + System.Web.HttpContext.Current.Session["ID_Persona"].ToString();
            // Runs on the shared loData, so its DataBase and Sentencia stay set to this query
            // afterwards.
            loData.GetData(ref ds);

            return ds;
        }

        /// <summary>
        /// Joins the date text and a time, then parses the result with the exact pattern dd/MM/yyyy
        /// HH:mm. In that pattern '/' stands for the current culture's date separator, so the input
        /// must use it. Any failure, including a null _Fecha whose Trim throws inside the try,
        /// returns DateTime.MinValue.
        /// </summary>
        private DateTime EvaluaFecha(string _Fecha, string _Hora)
        {
            try
            {
                DateTime dt = DateTime.ParseExact(_Fecha.Trim() + " " + _Hora.Trim(), "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                return dt;
            }
            catch
            {
                DateTime dt = DateTime.MinValue;
                return dt;
            }
        }

        /// <summary>
        /// Builds the parameter list one validarParametro call at a time and runs it through
        /// Sentencia and GeneraSet instead of loData. BasedeDatos and the ds field therefore play
        /// no part here. The dates are passed as raw text without EvaluaFecha.
        /// </summary>
        public DataSet Consulta_OrdenRecepcion_SinEntrada()
        {
            string Sent = "exec sp_MELVIFEN_Mnt_OrdenRecepcion ";
            string Parametros = "";
            Parametros += validarParametro("@Tipo", Tipo.ToString(), false);
            // Requires an HTTP request whose session holds ID_Persona; otherwise ToString throws.
            Parametros += validarParametro("@ID_PersonaUsuario", System.Web.HttpContext.Current.Session["ID_Persona"].ToString(), false);

            Parametros += validarParametro("@FechaInicio", FechaInicio, true);
            Parametros += validarParametro("@FechaTermino", FechaTermino, true);
            Parametros += validarParametro("@Color", Color, true);
            Parametros += validarParametro("@ID_Incidencia_OE", ID_Incidencia_OE, true);
            Parametros += validarParametro("@ID_Incidencia_OR", ID_Incidencia_OR, true);
            // Status filters of 0 are turned into empty strings before being passed. For example,
            // ID_Estatus 0 is passed as "" while 4 is passed as "4".
            Parametros += validarParametro("@ID_Estatus", ID_Estatus.ToString() == "0" ? "" : ID_Estatus.ToString(), false);
            Parametros += validarParametro("@ID_Estatus_OR", ID_Estatus_OR.ToString() == "0" ? "" : ID_Estatus_OR.ToString(), false);
            Parametros += validarParametro("@Muestra_Todo", Muestra_Todo.ToString(), false);

            // The accumulated text goes through RemoverUltimaComa before being joined to the exec
            // prefix.
            Sentencia = Sent + RemoverUltimaComa(Parametros);

            // Returns the DataSet from GeneraSet, which runs the statement just assigned to
            // Sentencia.
            return GeneraSet();
        }

        #endregion

        #region "Asignaciones y Retornos"
        /// <summary>
        /// Not read by any Carga or Guarda method, so setting it has no effect on them.
        /// </summary>
        public int Tipo
        {
            get { return this.m_Tipo; }
            set { m_Tipo = value; }
        }

        /// <summary>
        /// Read by Carga, CargaCIL, Guarda and GuardaCIL only.
        /// </summary>
        public int MostrarLog
        {
            get { return this.m_MostrarLog; }
            set { m_MostrarLog = value; }
        }

        /// <summary>
        /// Sent quoted, as text, to every Carga and Guarda builder.
        /// </summary>
        public int ID_OrdenRecepcion
        {
            get { return this.m_ID_OrdenRecepcion; }
            set { m_ID_OrdenRecepcion = value; }
        }

        public int ID_Procedimiento
        {
            get { return this.m_ID_Procedimiento; }
            set { m_ID_Procedimiento = value; }
        }

        public int ID_Estatus
        {
            get { return this.m_ID_Estatus; }
            set { m_ID_Estatus = value; }
        }

        /// <summary>
        /// No Carga method sends this. Only the two Guarda builders do.
        /// </summary>
        public int ID_Puerta
        {
            get { return this.m_ID_Puerta; }
            set { m_ID_Puerta = value; }
        }

        public int ID_PersonaResponsable
        {
            get { return this.m_ID_PersonaResponsable; }
            set { m_ID_PersonaResponsable = value; }
        }

        /// <summary>
        /// Sent only by GuardaOrdenRecepcion; the CIL save leaves it out.
        /// </summary>
        public int ID_PersonaMontacarguista
        {
            get { return this.m_ID_PersonaMontacarguista; }
            set { m_ID_PersonaMontacarguista = value; }
        }

        public int ID_VehiculoTipo
        {
            get { return this.m_ID_VehiculoTipo; }
            set { m_ID_VehiculoTipo = value; }
        }

        public int ID_PersonaUsuario
        {
            get { return this.m_ID_PersonaUsuario; }
            set { m_ID_PersonaUsuario = value; }
        }

        public int ID_Transportista
        {
            get { return this.m_ID_Transportista; }
            set { m_ID_Transportista = value; }
        }

        /// <summary>
        /// Must not be null: every Carga and Guarda builder calls ToString on it before escaping.
        /// </summary>
        public string ID_Incidencia
        {
            get { return this.m_ID_Incidencia; }
            set { m_ID_Incidencia = value; }
        }

        public string Operador
        {
            get { return this.m_Operador; }
            set { m_Operador = value; }
        }

        public string Referencia
        {
            get { return this.m_Referencia; }
            set { m_Referencia = value; }
        }

        public string FechaLlegada
        {
            get { return this.m_FechaLlegada; }
            set { m_FechaLlegada = value; }
        }

        public string FechaDescarga
        {
            get { return this.m_FechaDescarga; }
            set { m_FechaDescarga = value; }
        }

        /// <summary>
        /// Read only by the two Guarda methods, which treat null and blank alike.
        /// </summary>
        public string FechaDescargaTermino
        {
            get { return this.m_FechaDescargaTermino; }
            set { m_FechaDescargaTermino = value; }
        }

        public string NumECO
        {
            get { return this.m_NumECO; }
            set { m_NumECO = value; }
        }

        public string NumTractor
        {
            get { return this.m_NumTractor; }
            set { m_NumTractor = value; }
        }

        public string NumRemolque
        {
            get { return this.m_NumRemolque; }
            set { m_NumRemolque = value; }
        }

        public string NumPuerta
        {
            get { return this.m_NumPuerta; }
            set { m_NumPuerta = value; }
        }

        public string Observaciones
        {
            get { return this.m_Observaciones; }
            set { m_Observaciones = value; }
        }

        public string TipoTransporte
        {
            get { return this.m_TipoTransporte; }
            set { m_TipoTransporte = value; }
        }

        public string PlacasUnidad
        {
            get { return this.m_PlacasUnidad; }
            set { m_PlacasUnidad = value; }
        }

        /// <summary>
        /// Not trimmed when sent, unlike most other text fields.
        /// </summary>
        public string ResponsableInspeccion
        {
            get { return this.m_ResponsableInspeccion; }
            set { m_ResponsableInspeccion = value; }
        }

        /// <summary>
        /// Each of the four checks goes into the statement as the text True or False inside quotes.
        /// </summary>
        public bool RevisionCheckList
        {
            get { return this.m_RevisionCheckList; }
            set { m_RevisionCheckList = value; }
        }

        public bool EquipoSeguridad
        {
            get { return this.m_EquipoSeguridad; }
            set { m_EquipoSeguridad = value; }
        }

        public bool RevisionExteriorUnidad
        {
            get { return this.m_RevisionExteriorUnidad; }
            set { m_RevisionExteriorUnidad = value; }
        }

        public bool RevisionInteriorUnidad
        {
            get { return this.m_RevisionInteriorUnidad; }
            set { m_RevisionInteriorUnidad = value; }
        }

        /// <summary>
        /// Must be set before any loData-based call, because each such call copies it over
        /// loData.DataBase. The default is an empty string.
        /// </summary>
        public string BasedeDatos
        {
            get { return this.lSt_DataBase; }
            set { this.lSt_DataBase = value; }
        }

        /// <summary>
        /// Must not be null, because ConsultaMntRecepcion calls ToString on it. SinEntrada passes
        /// it to validarParametro unchanged.
        /// </summary>
        public string FechaInicio
        {
            get { return this.sFechaInicio; }
            set { this.sFechaInicio = value; }
        }

        public string FechaTermino
        {
            get { return this.sFechaTermino; }
            set { this.sFechaTermino = value; }
        }

        /// <summary>
        /// ConsultaMntRecepcion strips single quotes from this value, and SinEntrada passes it
        /// unchanged.
        /// </summary>
        public string Color
        {
            get { return this.lI_Color; }
            set { this.lI_Color = value; }
        }

        /// <summary>
        /// Passed to the SinEntrada query as given, including when it is null.
        /// </summary>
        public string ID_Incidencia_OR
        {
            get { return this.m_ID_Incidencia_OR; }
            set { m_ID_Incidencia_OR = value; }
        }

        public string ID_Incidencia_OE
        {
            get { return this.m_ID_Incidencia_OE; }
            set { m_ID_Incidencia_OE = value; }
        }

        /// <summary>
        /// A value of 0 is turned into an empty string before being passed, like ID_Estatus.
        /// </summary>
        public int ID_Estatus_OR
        {
            get { return this.m_ID_Estatus_OR; }
            set { m_ID_Estatus_OR = value; }
        }

        /// <summary>
        /// Passed to validarParametro on every SinEntrada query, with no zero check.
        /// </summary>
        public int Muestra_Todo
        {
            get { return this.m_Muestra_Todo; }
            set { m_Muestra_Todo = value; }
        }

        /// <summary>
        /// Read only by the three CIL builders, where it is escaped but not trimmed.
        /// </summary>
        public string NumeroTracking
        {
            get { return this.m_NumeroTracking; }
            set { m_NumeroTracking = value; }
        }
        #endregion

    }
