using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;

namespace clsXML_Functions
{
    public class clsMELVIFEN_ClaseBase : clsMELVIFEN_Bitacora_Base
    {
        public int ID_XML_Saliente { get; set; }

        public clsMELVIFEN_ClaseBase()
        {
        }

        public clsMELVIFEN_ClaseBase(string _BaseDeDatos)
        {
            BaseDeDatos = _BaseDeDatos;
        }

        public clsMELVIFEN_ClaseBase(string _BaseDeDatos, int _ID_Estatus)
        {
            BaseDeDatos = _BaseDeDatos;
            ID_Estatus = _ID_Estatus;
        }

        /// <summary>
        /// Logs the statement before running it. The shared transaction is used only when
        /// transaccionIniciada, oTran and oConexion are all set; otherwise DataAccess runs it on
        /// its own. Resultado is replaced on every call.
        /// </summary>
        public DataSet GeneraSet()
        {
            DataSet tmpRsltdoSet = new DataSet();
            Escribe(Sentencia);

            if (transaccionIniciada && oTran != null && oConexion != null)
            {
                oDataAccess.Sentencia = Sentencia;
                oDataAccess.DataBase = BaseDeDatos;
                tmpRsltdoSet = oDataAccess.GetData(oConexion, oTran);
            }
            else
            {
                oDataAccess.Sentencia = Sentencia;
                oDataAccess.DataBase = BaseDeDatos;
                oDataAccess.GetData(ref tmpRsltdoSet);
            }


            Resultado = tmpRsltdoSet;
            return tmpRsltdoSet;
        }

        protected bool ConnectionClose()
        {
            bool bWithout_Errors = false;
            // Returns false and records an error when the connection is missing or not open.
            if (oConexion != null && oConexion.State == ConnectionState.Open)
            {
                try
                {
                    oConexion.Close();
                }
                catch (Exception oErr)
                {
                    generaResultado(1, oErr.Message);
                    bWithout_Errors = false;
                }

                bWithout_Errors = true;
            }
            else
            {
                generaResultado(1, "La conexción no está abierta.");
                bWithout_Errors = false;
            }
            return bWithout_Errors;
        }

       

        public bool Commit()
        {
            return EndTran(true);
        }

        /// <summary>
        /// Hace un rollback de la transacción actual
        /// </summary>
        /// <returns>Falso indican que hubo un error, Verdadero si la accion se realiza corretamente</returns>
        public bool Rollback()
        {
            return EndTran(false); ;
        }

        /// <summary>
        /// Termina la transacción actual.
        /// </summary>
        /// <param name="isCommit">True para hacer COMMIT, false para hacer ROLLBACK</param>
        /// <returns>Falso indican que hubo un error, Verdadero si la accion se realiza corretamente</returns>
        private Boolean EndTran(bool isCommit)
        {
            Boolean Bandera = false;
            if (transaccionIniciada && oTran != null && oConexion != null)
            {
                try
                {
                    if (isCommit)
                        oTran.Commit();
                    else
                        oTran.Rollback();
                    // After commit or rollback both objects are disposed and nulled, so
                    // BeginTransaction can open a new one. transaccionIniciada is left as it was;
                    // GeneraSet runs without a transaction because oTran is null.
                    oTran.Dispose();
                    oTran = null;
                    oConexion.Close();
                    oConexion.Dispose();
                    oConexion = null;
                    Bandera = true;
                }
                catch (Exception Err)
                {
                    generaResultado(1, Err.Message);
                }
            }
            else
            {
                generaResultado(1, "No se encontró ninguna transacción iniciada.");
                Bandera = false;
            }
            return Bandera;
        }

        /// <summary>
        /// Empieza un nuevo transaccion.
        /// </summary>
        /// <returns>Falso indican que hubo un error, Verdadero si la accion se realiza corretamente</returns>
        public Boolean BeginTransaction()
        {
            Boolean bRsltdo = false;
            // A connection is opened only when neither oTran nor oConexion exists. An already
            // running transaction returns true without opening another. If only one of the two is
            // set, the result is false and transaccionIniciada is cleared.
            if (oTran == null && oConexion == null)
            {
                try
                {
                    // The connection string comes from DataAccess for the current BaseDeDatos.
                    String connectionString = new DataAccess() { DataBase = BaseDeDatos }.CadenaConeccion();
                    oConexion = new SqlConnection(connectionString);
                    oConexion.Open();
                    oTran = oConexion.BeginTransaction();
                    bRsltdo = true;
                }
                catch (Exception Err)
                {
                    generaResultado(1, Err.Message);
                    bRsltdo = false;
                }
            }
            else if (transaccionIniciada && oTran != null && oConexion != null)
                bRsltdo = true;

            transaccionIniciada = bRsltdo;
            return bRsltdo;
        }

        /// <summary>
        /// Ejecuta la sentencia sql en la base de datos, cuando el resultado es estándar en Error y ErrorDesc.
        /// </summary>
        /// <returns>Verdadero si el valor devuelto en la columna Error es 0</returns>
        public bool ExecConResultadoStd()
        {
            bool bRsltdo = false;
            try
            {
                GeneraSet();
                // & does not short-circuit, so every operand is evaluated. With no table or no
                // row, the indexing throws and the catch leaves the result false. Success means
                // Error "0" in the first row of the last table.
                bRsltdo = Resultado != null &
                    Resultado.Tables.Count > 0 &
                    Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0 &
                    Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["Error"].ToString() == "0";
                MensajeDeResultado = Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim();

                Escribe("Error : " + Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["Error"].ToString() +
                    "\r\n\tMensajeDeResultado :\r\n\t" + MensajeDeResultado.Replace(". ", ".\r\n\t\t") + "\r\n");
            }
            catch (Exception Err)
            {MensajeDeResultado += Err.Message;
                // generaResultado replaces Resultado with an error table and rethrows when
                // lanzarExcepciones is true.
                generaResultado(1, MensajeDeResultado + Err.Message);
            }
            return bRsltdo;
        }

        /// <summary>
        /// Escribe el resultado en objeto this.Resultado (DataSet) para devolverlo al formulario y regresa un booleano si el número de error es 0.
        /// </summary>
        /// <param name="Error">Número de error</param>
        /// <param name="ErrorDesc">Descripción del error</param>
        /// <returns>True si es exitoso, false en caso contrario</returns>
        public Boolean generaResultado(int Error, string ErrorDesc)
        {
            // Resultado is always replaced by a one-row Error/ErrorDesc table. Only Error 0
            // returns true. The exception is thrown only for Error above 0 with lanzarExcepciones
            // set, after the log entry and OnGeneraResultado.
            lastErrorCode = Error;

            DataTable dtError = new DataTable();
            dtError.Columns.Add("Error", typeof(System.Int32));
            dtError.Columns.Add("ErrorDesc", typeof(System.String));
            DataRow renglon = dtError.NewRow();
            renglon["Error"] = Error;
            renglon["ErrorDesc"] = ErrorDesc;

            this.MensajeDeResultado = ErrorDesc;

            Escribe("Error : " + Error.ToString() +
                "\r\n\tMensajeDeResultado :\r\n\t" + this.MensajeDeResultado.Replace(". ", ".\r\n\t\t") + "\r\n");
            if (OnGeneraResultado != null)
                OnGeneraResultado(this, Error, "Error : " + Error.ToString() + "\r\n\tMensajeDeResultado :\r\n\t" + this.MensajeDeResultado.Replace(". ", ".\r\n\t\t") + "\r\n");

            dtError.Rows.Add(renglon);
            DataSet dsError = new DataSet();
            dsError.Tables.Add(dtError);
            this.Resultado = dsError;

            if (Error > 0 && this.lanzarExcepciones)
            {
                throw new Exception(ErrorDesc);
            }
            
            if (Error == 0)
                return true;
            else
                return false;
        }


        /// <summary>
        /// Obtiene la fecha y hora del servidor SQL
        /// </summary>
        /// <returns></returns>
        public static DateTime ServerGetDate()
        {
            clsMELVIFEN_ClaseBase oMELVIFEN_ClaseBase = new clsMELVIFEN_ClaseBase();
            oMELVIFEN_ClaseBase.BaseDeDatos = "FH_ADS";
            oMELVIFEN_ClaseBase.Sentencia = "SELECT GETDATE() AS [GETDATE]";
            // GeneraSet runs outside the try, so its exceptions propagate. Only a failure reading
            // the value falls back to the web server's local clock.
            oMELVIFEN_ClaseBase.GeneraSet();
            try
            {
                return ((DateTime)(oMELVIFEN_ClaseBase.Resultado.Tables[oMELVIFEN_ClaseBase.Resultado.Tables.Count - 1].Rows[0]["GETDATE"]));
            }
            catch
            {
                return DateTime.Now;
            }
        }

        public string obtenerBaseDeDatos()
        {
            clsMELVIFEN_ClaseBase oMELVIFEN_ClaseBase = new clsMELVIFEN_ClaseBase();
            oMELVIFEN_ClaseBase.BaseDeDatos = "FH_ADS";
            // A non-positive ID_PersonaEntidad is sent as "= NULL", which matches no row under
            // standard null comparison. LastRow then gives a row with no columns, and the catch
            // returns "".
            oMELVIFEN_ClaseBase.Sentencia = "SELECT * FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + (ID_PersonaEntidad <= 0 ? "NULL" : ID_PersonaEntidad.ToString());
            oMELVIFEN_ClaseBase.GeneraSet();
            try
            {
                return oMELVIFEN_ClaseBase.LastRow()["Pem_BaseDatos"].ToString().Trim();
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Valida si el parámetro es nulo o vacio y lo concatena a parámetro enviado.
        /// </summary>
        /// <param name="Parametro">Parametro</param>
        /// <param name="value">valor a preguntar</param>
        /// <param name="conApostrofe">Si es numerico o datatime se envía en falso (además de los otros)</param>
        /// <returns></returns>        
        public static String ValidaParametro(String Parametro, String value, bool conApostrofe)
        {
            // Null or blank values return null so the caller can omit the condition. Example:
            // ("Nombre", " a'b ", true) gives "Nombre = 'a''b'"; with false the trimmed value is
            // inserted unquoted.
            if (string.IsNullOrEmpty(value))
                return null;

            if (conApostrofe)
            {
                if (string.IsNullOrEmpty(value.Trim()))
                    return null;
                return Parametro + " = '" + value.Trim().Replace("'", "''") + "'";
            }
            else
            {
                if (string.IsNullOrEmpty(value.Trim()))
                    return null;
                return Parametro + " = " + value.Trim();
            }            
        }

        /// <summary>
        /// Valida si el parámetro es nulo o vacio y lo concatena a parámetro enviado.
        /// </summary>
        /// <param name="Parametro">Parametro</param>
        /// <param name="value">valor a preguntar</param>
        ///<param name="conApostrofe">Si es numerico o datatime se envía en falso (además de los otros)</param>
        /// <returns></returns>            
        public static String validarParametro(String Parametro, String value, bool conApostrofe)
        {
            // Same as ValidaParametro, plus a trailing comma for building lists; RemoverUltimaComa
            // strips it from the last item.
            if (string.IsNullOrEmpty(value))
                return null;

            if (conApostrofe)
            {
                if (string.IsNullOrEmpty(value.Trim()))
                    return null;
                return Parametro + " = '" + value.Trim().Replace("'", "''") + "',";
            }
            else
            {
                if (string.IsNullOrEmpty(value.Trim()))
                    return null;
                return Parametro + " = " + value.Trim() + ",";
            }
        }

        public static string RemoverUltimaComa(string query)
        {
            if (!string.IsNullOrEmpty(query))
            {
                // TrimEnd removes every trailing comma: "A = 1,B = 2," becomes "A = 1,B = 2".
                return query.TrimEnd(',');
            }
            else
            {
                return string.Empty;
            }
        }

        public bool asignaValores()
        {
            try
            {
                // Uses the first row of the last table. With no result or no row it returns false.
                return asignaValores(Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Copies each column into the public instance property of the same name. A column with no
        /// such property, or a value the property can't take (such as DBNull into a string), throws
        /// inside the try and is logged and skipped. The method always returns true.
        /// </summary>
        public bool asignaValores(System.Data.DataRow dr)
        {
            foreach (System.Data.DataColumn dc in dr.Table.Columns)
            {
                String PropiedadDeBD = dc.ColumnName;
                PropertyInfo Propiedad = GetType().GetProperty(PropiedadDeBD, BindingFlags.Instance | BindingFlags.Public);
                try {
                    switch (Propiedad.PropertyType.FullName)
                    {
                        case "System.Double":
                            // DBNull converts to an empty string, so a null numeric column leaves
                            // the property unchanged.
                            if (dr[PropiedadDeBD] != null && dr[PropiedadDeBD].ToString().Length > 0)
                                Propiedad.SetValue(this, double.Parse(dr[PropiedadDeBD].ToString()), null);
                            break;
                        case "System.Int32":
                            if (dr[PropiedadDeBD] != null && dr[PropiedadDeBD].ToString().Length > 0)
                                Propiedad.SetValue(this, Int32.Parse(dr[PropiedadDeBD].ToString()), null);
                            break;
                        default:
                            Propiedad.SetValue(this, dr[PropiedadDeBD], null);
                            break;
                    }
                } catch (Exception Err) {
                    Escribe("AsignaValores.Error: " + Err.Message); 
                }
            }
            return true;
        }

        public delegate void GeneraResultadoEventHandler(object sender, int Error, string ErrorDesc);
        public event GeneraResultadoEventHandler OnGeneraResultado;

        public String BaseDeDatos { get; set; }
        public String Sentencia { get; set; }
        public String MensajeDeResultado { get; set; }
        /// <summary>
        /// Regresa el objeto DataSet con el resultado de la diagramación y ejecución del SQL.
        /// Este puede cambiar en cada llamado a GeneraSet.
        /// </summary>
        public System.Data.DataSet Resultado { get; set; }
        /// <summary>
        /// Sí lanzarExcepciones es verdadero, el sistema lanzará excepciones para que los formularios puedan ser controlados a través de un Try... Catch...
        /// </summary>
        public Boolean lanzarExcepciones { get; set; }
        /// <summary>
        /// Sí transaccionIniciada es verdadero, indica que un BeginTran fue declarado/ejecutado y se esta en espera de un COMMIT o ROLLBACK.
        /// </summary>
        public bool transaccionIniciada { get; set; }
        /// <summary>
        /// Esta transacción es requerida para algunos cálculos
        /// </summary>
        public Int32 ID_PersonaEntidad { get; set; }
        /// <summary>
        /// Esta transacción es requerida para algunos cálculos
        /// </summary>
        public Int32 ID_Persona { get; set; }
        /// <summary>
        /// Tipo 
        /// </summary>
        public Int32 Tipo { get; set; }
        /// <summary>
        /// ID_Estatus 
        /// </summary>
        public int ID_Estatus { get; set; }
        /// <summary>
        /// Este propiedad sólo tiene valor haber invocado GeneraResultado +Error
        /// </summary>
        public int lastErrorCode { get; set; }

        #region Miembros para conexion, ligados solo para que no truene otros form's que usan esta base.
        /// <summary>
        /// La conexión que se debe utilizar, sirve para acceder a un DataBase si hay transacción iniciada.
        /// </summary>
        public System.Data.IDbConnection oConexion;
        public System.Data.IDbTransaction oTran;
        #endregion

        /// <summary>
        /// El control que hizo el postback
        /// </summary>
        public static System.Web.UI.Control ControlPostback(System.Web.UI.Page page)
        {
            if (!page.IsPostBack)
                return null;

            System.Web.UI.Control control = null;
            try
            {
                // __EVENTTARGET names controls that post back through script. Any exception in the
                // lookup returns null.
                String ctrlName = page.Request.Params["__EVENTTARGET"];
                if (!String.IsNullOrEmpty(ctrlName))
                {
                    control = page.FindControl(ctrlName);
                }
                // if __EVENTTARGET is null, the control is a button type and we need to
                // iterate over the form collection to find it
                else
                {
                    string ctrlStr = String.Empty;
                    System.Web.UI.Control candidato;

                    // Buttons submit their own name as a form key, and image buttons submit name.x
                    // and name.y. The first Button or ImageButton in form order wins.
                    foreach (String ctl in page.Request.Form)
                    {
                        // handle ImageButton controls ...
                        if (ctl.EndsWith(".x") || ctl.EndsWith(".y"))
                        {
                            ctrlStr = ctl.Substring(0, ctl.Length - 2);
                            candidato = page.FindControl(ctrlStr);
                        }
                        else
                        {
                            candidato = page.FindControl(ctl);
                        }

                        if (candidato is System.Web.UI.WebControls.Button ||
                                 candidato is System.Web.UI.WebControls.ImageButton)
                        {
                            control = candidato;
                            break;
                        }
                    }
                }
                if (control == null)
                    return null;
                return control;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private DataAccess oDataAccess = new DataAccess();

        #region Metodos publicos de utilerias

        /// <summary>
        /// Convierte un documento a bytes
        /// </summary>
        /// <param name="ruta_documento"></param>
        /// <returns></returns>
        public static byte[] ConvertiraBytes(string ruta_documento)
        {
            byte[] fileData = null;

            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                // FileMode.Open throws when the file does not exist.
                using (System.IO.FileStream fs = System.IO.File.Open(ruta_documento, System.IO.FileMode.Open))
                {
                    ms.SetLength(fs.Length);
                    fs.Read(ms.GetBuffer(), 0, (int)fs.Length);
                    fileData = ms.ToArray();
                    fs.Close();
                }
            }
            return fileData;
        }

        /// <summary>
        /// Recibe como parámetros una cadena concatenada por separador, un índice y un separador y te lo regresa como diferentes columnas.
        /// Ejemplo: "Cadena".Obten_ValueArray(1, '_') obtener el segundo valor (lo numeras desde el cero).
        /// </summary>
        /// <param name="cadena">Es la cadena a desglosar.</param>
        /// <param name="index">Es el índice, la numeración del valor de la cadena que se devolverá.</param>
        /// <param name="separador">Es el separador que indica los valores en la cadena, esto puede estar definido desde el que lo llama (el método lo llama).</param>
        /// <returns></returns>
        public static string Obten_ValueArray(string cadena, int index, char separador)
        {
            if (!string.IsNullOrEmpty(cadena))
                return cadena.Trim().Split(separador)[index].Trim();
            return null;
        }

        /// <summary>
        /// Valida la fecha por medio de una cadena que te indica si es una fecha de inicio o de termino.
        /// Si se trata de una fecha de iniciio la hora será 00:00:00 (de la madrugada), en cambio,
        /// si es la fecha de termino, la hora será 23:59:59 (del mismo día, 23 hrs, 59 min).
        /// </summary>
        /// <param name="Fecha">Fecha a convertir (viene de un objeto SiComponent).</param>
        /// <param name="Tipo">Indica el tipo de fecha a convertir, ya sea inicio o fin de la fecha en cuestión.</param>
        /// <returns></returns>
        public string Valida_Fecha(string Fecha, string Tipo)
        {
            // The empty input mask counts as no date. An empty date or an unknown Tipo returns "".
            if (Fecha.Trim() == "__/__/____")
                Fecha = "";

            if (Fecha.Trim() != "")
            {
                if (Tipo == "Inicio")
                    return EvaluaFecha(Fecha, "00:00").ToString("yyyyMMdd HH:mm").ToString();
                else if (Tipo == "Termino")
                    return EvaluaFecha(Fecha, "23:59").ToString("yyyyMMdd HH:mm");
            }
            return "";
        }

        /// <summary>
        /// Evalua si la fecha que se pasa sea convertible a fecha y hora válidas.
        /// Esta convierte la cadena a una fecha de c# (DateTime).
        /// </summary>
        /// <param name="_Fecha">Fecha a convertir.</param>
        /// <param name="_Hora">Hora a convertir.</param>
        /// <returns></returns>        
        private DateTime EvaluaFecha(string _Fecha, string _Hora)
        {
            try
            {
                // In this format "/" is the current culture's date separator, so the input must
                // use that separator. Any parse failure returns DateTime.MinValue, which
                // Valida_Fecha formats as "00010101 00:00".
                return DateTime.ParseExact(_Fecha.Trim() + " " + _Hora.Trim(), "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.CurrentCulture);
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Regresa la última fila del último datatable en Resultado.
        /// </summary>
        /// <returns></returns>
        public DataRow LastRow()
        {
            try
            {
                // With no table or no rows, a detached row from a column-less table is returned,
                // so reading any column from it throws.
                return LastTable().Rows[LastTable().Rows.Count - 1];
            }
            catch
            {
                DataTable dt = new DataTable();
                return dt.NewRow();
            }
        }

        /// <summary>
        /// Regresa el último datatable en Resultado.
        /// </summary>
        /// <returns></returns>
        public DataTable LastTable()
        {
            try
            {
                return Resultado.Tables[Resultado.Tables.Count - 1];
            }
            catch
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// Para asociarlo a las transacciones iniciada de parte del formulario.
        /// </summary>
        /// <param name="oBaseWithTran"></param>
        /// <returns></returns>
        public bool getTran(clsMELVIFEN_ClaseBase oBaseWithTran)
        {
            // Both instances then hold the same transaction and connection objects. EndTran clears
            // the fields only on the instance it runs on; the other keeps references to the
            // disposed objects.
            if (oBaseWithTran == null)
                return false;
            if (!oBaseWithTran.transaccionIniciada || oBaseWithTran.oTran == null || oBaseWithTran.oConexion == null)
                return false;
            try
            {
                this.transaccionIniciada = oBaseWithTran.transaccionIniciada;
                this.oTran = oBaseWithTran.oTran;
                this.oConexion = oBaseWithTran.oConexion;
            }
            catch
            {
                return false;
            }
            return true;
        }

        protected void ParamAdd(string paramName)
        {
            string pRuta = paramName.Replace("@", "").Trim();
            PropertyInfo theProperty;
            theProperty = this.GetType().GetProperty(pRuta, BindingFlags.Instance | BindingFlags.Public);
            if (theProperty != null)
            {
                switch (theProperty.PropertyType.FullName)
                {
                    case "System.Double":
                        ParamAdd(paramName, double.Parse(theProperty.GetValue(this, null).ToString()));
                        break;
                    case "System.Int32":
                        ParamAdd(paramName, int.Parse(theProperty.GetValue(this, null).ToString()));
                        break;
                    case "System.Single":
                        ParamAdd(paramName, float.Parse(theProperty.GetValue(this, null).ToString()));
                        break;
                    case "System.DateTime":
                        ParamAdd(paramName, DateTime.Parse(theProperty.GetValue(this, null).ToString()));
                        break;
                    case "System.String":
                        ParamAdd(paramName, (theProperty.GetValue(this, null) == null ? "" : theProperty.GetValue(this, null)).ToString());
                        break;
                    case "System.Boolean":
                        ParamAdd(paramName, Boolean.Parse(theProperty.GetValue(this, null).ToString()));
                        break;
                    // The case string embeds the mscorlib identity, so it matches only when the
                    // runtime reports exactly this full name.
                    case "System.Nullable`1[[System.Boolean, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089]]":
                        if (theProperty.GetValue(this, null) == null)
                            ParamAdd(paramName, (Boolean?)null);
                        else
                            ParamAdd(paramName, Boolean.Parse(theProperty.GetValue(this, null).ToString()));
                        break;
                    default:
                        // Any other type is sent as quoted text. A null value here throws
                        // NullReferenceException.
                        ParamAdd(paramName, theProperty.GetValue(this, null).ToString());
                        break;
                }
            }
            else
            {
                ParamAdd(paramName, -1);
                Escribe("\r\nNo existe la propiedad " + pRuta + "\r\n");
            }
        }

        protected void ParamAdd(string paramName, float value)
        {
            ParamAdd(paramName, value, false);
        }
        protected void ParamAdd(string paramName, float value, bool requerido)
        {
            ParamAdd(paramName, value, requerido, false);
        }
        protected void ParamAdd(string paramName, float value, bool requerido, bool permiteMenorIgualCero)
        {
            // Values at or below zero become NULL unless permiteMenorIgualCero is true; e.g. 0
            // gives "@p = NULL". ToString uses the current culture, so 1.5 may be written with a
            // decimal comma.
            if (value > 0 || (value <= 0 && permiteMenorIgualCero))
                ParamAddValue(paramName, value.ToString());
            else
                ParamAddNullValue(paramName);
        }

        protected void ParamAdd(string paramName, double value)
        {
            ParamAdd(paramName, value, false);
        }
        protected void ParamAdd(string paramName, double value, bool requerido)
        {
            ParamAdd(paramName, value, requerido, false);
        }
        protected void ParamAdd(string paramName, double value, bool requerido, bool permiteMenorIgualCero)
        {
            // Same rule and culture formatting as the float overload.
            if (value > 0 || (value <= 0 && permiteMenorIgualCero))
                ParamAddValue(paramName, value.ToString());
            else
                ParamAddNullValue(paramName);
        }
        protected void ParamAdd(string paramName, int value)
        {
            ParamAdd(paramName, value, false);
        }
        protected void ParamAdd(string paramName, int value, bool requerido)
        {
            ParamAdd(paramName, value, requerido, false);
        }
        protected void ParamAdd(string paramName, int value, bool requerido, bool permiteMenorIgualCero)
        {
            // Same rule for int: 0 and negatives are sent as NULL by default.
            if (value > 0 || (value <= 0 && permiteMenorIgualCero))
                ParamAddValue(paramName, value.ToString());
            else
                ParamAddNullValue(paramName);
        }
        protected void ParamAdd(string paramName, DateTime value)
        {
            ParamAdd(paramName, value, false);
        }
        protected void ParamAdd(string paramName, DateTime value, bool requerido)
        {
            // DateTime.MinValue stands for no date and becomes NULL. Other values are sent quoted
            // as yyyyMMdd HH:mm:ss.
            if (value != DateTime.MinValue)
                ParamAddValue(paramName, "'" + value.ToString("yyyyMMdd HH:mm:ss") + "'");
            else
                ParamAddNullValue(paramName);
        }
        protected void ParamAdd(string paramName, string value)
        {
            ParamAdd(paramName, value, false);
        }
        protected void ParamAdd(string paramName, string value, bool requerido)
        {
            // Null or blank text becomes NULL. Text is trimmed and single quotes are doubled, so
            // a'b is sent as 'a''b'.
            if (value != null && value.Trim().Length > 0)
                ParamAddValue(paramName, "'" + value.Trim().Replace("'", "''") + "'");
            else
                ParamAddNullValue(paramName);
        }

        protected void ParamAdd(string paramName, Boolean? value)
        {
            ParamAdd(paramName, value, false);
        }
        protected void ParamAdd(string paramName, Boolean? value, bool requerido)
        {
            // true and false are written as 1 and 0; no value becomes NULL.
            if (value.HasValue)
                ParamAddValue(paramName, value.Value ? "1" : "0");
            else
                ParamAddNullValue(paramName);
        }

        private void ParamAddNullValue(string paramName)
        {
            ParamAddValue(paramName, "NULL");
        }

        private void ParamAddValue(string paramName, string p)
        {
            // A comma is added only once Sentencia already holds a parameter marker. Example:
            // "EXEC p" plus @A = 1 gives "EXEC p\r\n@A = 1"; then @B = 'x' appends "\r\n,@B =
            // 'x'". Text that already contains " @" before the first parameter also gets a leading
            // comma.
            if (Sentencia.Contains(" @") || Sentencia.Contains(",@") || Sentencia.Contains("\r\n@"))
                Sentencia += "\r\n," + paramName + " = " + p;
            else
                Sentencia += "\r\n" + paramName + " = " + p;
        }
        #endregion Metodos publicos de utilerias
    }
}
