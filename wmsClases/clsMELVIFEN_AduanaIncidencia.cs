/*
 * Turns the object's properties into a T-SQL EXEC string and runs it through DataAccess against
 * the database named in BasedeDatos. Guarda sends the save procedure with only the parameters that
 * hold a value. It then judges success from the Error and ErrorDesc columns of the last returned
 * table. Consulta sends a lookup and hands back the raw DataSet. Guarda's outcome is kept in
 * Resultado and MensajeDeResultado; a failed call replaces Resultado with a one-row error table
 * and also throws when lanzarExcepciones is set. BasedeDatos must be set before either call,
 * because it is copied into the data object each time.
 */
using System;

using System.Data;

public class clsMELVIFEN_AduanaIncidencia
    {
        int ID_AduanaIncidencia_;
        string ID_Incidencia_;
        string ID_IncidenciaOrdenEntrada_;
        string ID_IncidenciaOrdenSalida_;
        int ID_Aduana_;
        int ID_Unidad_;
        int ID_Estatus_;
        int ID_PersonaUsuario_;
        int ID_EntidadNegocioImportador_;
        int ID_MaterialPeligroso_;
        string Ain_GUIAmaster_;
        string Ain_GUIAHouse_;
        string Ain_Pedimento_;
        string Ain_Control_;
        float Ain_Peso_;
        float Ain_Bultos_;
        float Ain_Volumen_;
        float Ain_Alto_;
        float Ain_Largo_;
        float Ain_Ancho_;
        long Ain_RecID_;
        DateTime Ain_FechaRegistro_;
        DateTime Ain_FechaEnvioSistemaContable_;
        string BasedeDatos_;
        DataSet Resultado_;
        bool lanzarExcepciones_;
        string MensajeDeResultado_;



        /// <summary>
        /// Shared by Guarda and Consulta: each one overwrites Sentencia just before GeneraSet runs
        /// it, so a statement only lives for one call.
        /// </summary>
        DataAccess oData = new DataAccess();
        public clsMELVIFEN_AduanaIncidencia()
        { }

        public bool Guarda()
        {
            // ID_AduanaIncidencia is always sent, even when it is 0. Every other field is left out
            // when its string is null or blank, its number is zero or negative, or its date is
            // MinValue, so a zero can never be passed on purpose. Text is trimmed and its single
            // quotes doubled, and the date goes as 'yyyyMMdd HH:mm:ss'. For example, ID 5,
            // ID_Aduana 3 and Ain_Control A'B give EXEC sp_MELVIFEN_AduanaIncidencia
            // @ID_AduanaIncidencia = 5,@ID_Aduana = 3,@Ain_Control = 'A''B',@DevuelveSet = 1; the
            // @DevuelveSet flag is always appended.
            oData.Sentencia = "EXEC sp_MELVIFEN_AduanaIncidencia @ID_AduanaIncidencia = "
                        + ID_AduanaIncidencia.ToString() +

              ((ID_Incidencia == null || ID_Incidencia.Trim().Length == 0) ? "" : ",@ID_Incidencia = '" + ID_Incidencia.ToString().Trim().Replace("'", "''") + "'") +
              ((ID_IncidenciaOrdenEntrada == null || ID_IncidenciaOrdenEntrada.Trim().Length == 0) ? "" : ",@ID_IncidenciaOrdenEntrada = '" + ID_IncidenciaOrdenEntrada.ToString().Trim().Replace("'", "''") + "'") +
              ((ID_IncidenciaOrdenSalida == null || ID_IncidenciaOrdenSalida.Trim().Length == 0) ? "" : ",@ID_IncidenciaOrdenSalida = '" + ID_IncidenciaOrdenSalida.ToString().Trim().Replace("'", "''") + "'") +
              ((ID_Aduana <= 0) ? "" : ",@ID_Aduana = " + ID_Aduana.ToString().Trim()) +
              ((ID_Unidad <= 0) ? "" : ",@ID_Unidad  = " + ID_Unidad.ToString().Trim()) +
              ((ID_Estatus <= 0) ? "" : ",@ID_Estatus = " + ID_Estatus.ToString().Trim()) +
              ((ID_PersonaUsuario <= 0) ? "" : ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim()) +
    ((ID_EntidadNegocioImportador <= 0) ? "" : ",@ID_EntidadNegocioImportador = " + ID_EntidadNegocioImportador.ToString().Trim()) +
              ((ID_MaterialPeligroso <= 0) ? "" : ",@ID_MaterialPeligroso = " + ID_MaterialPeligroso.ToString().Trim()) +
              ((Ain_GUIAMaster == null || Ain_GUIAMaster.Trim().Length == 0) ? "" : ",@Ain_GUIAMaster = '" + Ain_GUIAMaster.ToString().Trim().Replace("'", "''") + "'") +
              ((Ain_GUIAHouse == null || Ain_GUIAHouse.Trim().Length == 0) ? "" : ",@Ain_GUIAHouse = '" + Ain_GUIAHouse.ToString().Trim().Replace("'", "''") + "'") +
              ((Ain_Pedimento == null || Ain_Pedimento.Trim().Length == 0) ? "" : ",@Ain_Pedimento = '" + Ain_Pedimento.ToString().Trim().Replace("'", "''") + "'") +
              ((Ain_Control == null || Ain_Control.Trim().Length == 0) ? "" : ",@Ain_Control = '" + Ain_Control.ToString().Trim().Replace("'", "''") + "'") +
              ((Ain_Peso <= 0) ? "" : ",@Ain_Peso = " + Ain_Peso.ToString().Trim()) +
              ((Ain_Bultos <= 0) ? "" : ",@Ain_Bultos = " + Ain_Bultos.ToString().Trim()) +
              ((Ain_Volumen <= 0) ? "" : ",@Ain_Volumen = " + Ain_Volumen.ToString().Trim()) +
              ((Ain_Alto <= 0) ? "" : ",@Ain_Alto = " + Ain_Alto.ToString().Trim()) +
              ((Ain_Largo <= 0) ? "" : ",@Ain_Largo = " + Ain_Largo.ToString().Trim()) +
              ((Ain_Ancho <= 0) ? "" : ",@Ain_Ancho = " + Ain_Ancho.ToString().Trim()) +
              ((Ain_FechaRegistro == System.DateTime.MinValue) ? "" : ",@Ain_FechaRegistro = '" + Ain_FechaRegistro.ToString("yyyyMMdd HH:mm:ss") + "'")
              + ",@DevuelveSet = 1 "
              + ((ID_IncidenciaOrdenPrevio == null || ID_IncidenciaOrdenPrevio.Trim().Length == 0) ? "" : ",@ID_IncidenciaOrdenPrevio = '" + ID_IncidenciaOrdenPrevio.ToString().Trim().Replace("'", "''") + "'")
               + ((ID_UnidadMedidaPeso  <= 0) ? "" : ",@ID_UnidadMedidaPeso  = " + ID_UnidadMedidaPeso.ToString().Trim())
                + ((ID_UnidadMedidaDimension <= 0) ? "" : ",@ID_UnidadMedidaDimension  = " + ID_UnidadMedidaDimension.ToString().Trim())

        ;

            // The returned set is parsed by ExecConResultadoStd, which also fills Resultado and
            // MensajeDeResultado.
            return ExecConResultadoStd();
        }



        public DataSet Consulta()
        {

            // An id of zero or less becomes NULL here rather than being left out, and Ain_Control
            // is passed under the name @Referencia. The set is returned as is, with no Error check
            // and without touching Resultado.
            oData.Sentencia = "EXEC sp_MELVIFEN_AduanaIncidenciaConsulta @ID_AduanaIncidencia = "
                        + ((ID_AduanaIncidencia <= 0) ? "NULL" : ID_AduanaIncidencia.ToString()) +
                ((ID_Incidencia == null || ID_Incidencia.Trim().Length == 0) ? "" : ",@ID_Incidencia = '" + ID_Incidencia.ToString().Trim().Replace("'", "''") + "'") +
              ((Ain_Control == null || Ain_Control.Trim().Length == 0) ? "" : ",@Referencia = '" + Ain_Control.ToString().Trim().Replace("'", "''") + "'")
        ;

            return GeneraSet();

        }



        /// <summary>
        /// Builds a new DataSet on each call, points oData at BasedeDatos and fills the set from
        /// whatever Sentencia was last assigned.
        /// </summary>
        private DataSet GeneraSet()
        {


            DataSet ds = new DataSet();

            oData.DataBase = BasedeDatos;
            oData.GetData(ref ds);



            return ds;

        }




        /// <summary>
        /// Runs the current Sentencia and reads the status row that the procedure returns as its
        /// last table.
        /// </summary>
        private bool ExecConResultadoStd()
        {
            bool ret = false;
            try
            {
                Resultado = GeneraSet();
                // True only if the last table has a first row whose Error column reads exactly
                // "0". For example, Error 0 with ErrorDesc OK gives true, while Error 2 gives
                // false.
                ret = (Resultado != null && Resultado.Tables.Count > 0 && Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0
                    && Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["Error"].ToString() == "0");
                // This line is read even when ret is false. If the set is null or its last table
                // is missing or empty, the line throws, and the catch then records error 1 with
                // the old MensajeDeResultado followed by the exception text.
                MensajeDeResultado = Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim();
            }
            catch (Exception ex)
            { generaResultado(1, MensajeDeResultado + ex.Message); }
            // Stays false after any exception. When lanzarExcepciones is set, generaResultado
            // throws instead and this line is not reached.
            return ret;
        }

        /// <summary>
        /// Replaces Resultado with a one-row table shaped like the procedure's status table (Error,
        /// ErrorDesc), so callers read an error the same way on either path.
        /// </summary>
        private void generaResultado(int Error, string ErrorDesc)
        {

            DataTable dt0 = new DataTable();

            //Columnas

            //Error
            dt0.Columns.Add("Error", System.Type.GetType("System.Int32"));
            //Descripcion de Error
            dt0.Columns.Add("ErrorDesc", System.Type.GetType("System.String"));

            //Agrego registro en blanco y lleno sus datos
            DataRow dr0 = dt0.NewRow();
            dr0["Error"] = Error;
            dr0["ErrorDesc"] = ErrorDesc;
            dt0.Rows.Add(dr0);


            DataSet ds = new DataSet();
            ds.Tables.Add(dt0);
            Resultado = ds;

            // Resultado is set first, so it still holds the error row when the exception is
            // thrown; an Error of 0 never throws.
            if (Error > 0 && lanzarExcepciones)
            {
                throw new System.Exception(ErrorDesc);
            }

        }

        public int ID_AduanaIncidencia { get { return ID_AduanaIncidencia_; } set { ID_AduanaIncidencia_ = value; } }
        public string ID_Incidencia { get { return ID_Incidencia_; } set { ID_Incidencia_ = value; } }
        public string ID_IncidenciaOrdenEntrada { get { return ID_IncidenciaOrdenEntrada_; } set { ID_IncidenciaOrdenEntrada_ = value; } }
        public string ID_IncidenciaOrdenSalida { get { return ID_IncidenciaOrdenSalida_; } set { ID_IncidenciaOrdenSalida_ = value; } }
        public string ID_IncidenciaOrdenPrevio { get; set; }
        public int ID_Aduana { get { return ID_Aduana_; } set { ID_Aduana_ = value; } }
        public int ID_Unidad { get { return ID_Unidad_; } set { ID_Unidad_ = value; } }
        public int ID_UnidadMedidaPeso { get; set; }
        public int ID_UnidadMedidaDimension { get; set; }
        public int ID_Estatus { get { return ID_Estatus_; } set { ID_Estatus_ = value; } }
        public int ID_PersonaUsuario { get { return ID_PersonaUsuario_; } set { ID_PersonaUsuario_ = value; } }
        public int ID_EntidadNegocioImportador { get { return ID_EntidadNegocioImportador_; } set { ID_EntidadNegocioImportador_ = value; } }
        public int ID_MaterialPeligroso { get { return ID_MaterialPeligroso_; } set { ID_MaterialPeligroso_ = value; } }
        public string Ain_GUIAMaster { get { return Ain_GUIAmaster_; } set { Ain_GUIAmaster_ = value; } }
        public string Ain_GUIAHouse { get { return Ain_GUIAHouse_; } set { Ain_GUIAHouse_ = value; } }
        public string Ain_Pedimento { get { return Ain_Pedimento_; } set { Ain_Pedimento_ = value; } }
        public string Ain_Control { get { return Ain_Control_; } set { Ain_Control_ = value; } }
        public float Ain_Peso { get { return Ain_Peso_; } set { Ain_Peso_ = value; } }
        public float Ain_Bultos { get { return Ain_Bultos_; } set { Ain_Bultos_ = value; } }
        public float Ain_Volumen { get { return Ain_Volumen_; } set { Ain_Volumen_ = value; } }
        public float Ain_Alto { get { return Ain_Alto_; } set { Ain_Alto_ = value; } }
        public float Ain_Largo { get { return Ain_Largo_; } set { Ain_Largo_ = value; } }
        public float Ain_Ancho { get { return Ain_Ancho_; } set { Ain_Ancho_ = value; } }
        public long Ain_RecID { get { return Ain_RecID_; } set { Ain_RecID_ = value; } }
        public DateTime Ain_FechaRegistro { get { return Ain_FechaRegistro_; } set { Ain_FechaRegistro_ = value; } }
        public DateTime Ain_FechaEnvioSistemaContable { get { return Ain_FechaEnvioSistemaContable_; } set { Ain_FechaEnvioSistemaContable_ = value; } }
        public string BasedeDatos { get { return BasedeDatos_; } set { BasedeDatos_ = value; } }
        public DataSet Resultado { get { return Resultado_; } set { Resultado_ = value; } }
        public bool lanzarExcepciones { get { return lanzarExcepciones_; } set { lanzarExcepciones_ = value; } }
        public string MensajeDeResultado { get { return MensajeDeResultado_; } set { MensajeDeResultado_ = value; } }


    }
