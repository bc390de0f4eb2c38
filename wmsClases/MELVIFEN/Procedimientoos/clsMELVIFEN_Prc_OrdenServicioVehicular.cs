/*
 * Builds and runs stored-procedure calls for vehicle service orders. Each public method writes one
 * statement into the inherited Sentencia and returns the DataSet that GeneraSet produces. Callers
 * fill the properties first. The load and save methods turn unset values into SQL NULL (ints of 0
 * or less, blank strings, dates that fail to parse) and quote text with its single quotes doubled.
 * EnviaNotificacionInicioServicio reloads an order by its ticket id, renders it as an HTML table
 * and mails it through ClsUtilities to the addresses held in a configuration parameter.
 * BasedeDatos reads and writes the base class's BaseDeDatos.
 */
using System;

namespace MELVIFEN.Procedimientoos
{
    public class clsMELVIFEN_Prc_OrdenServicioVehicular : clsMELVIFEN_ClaseBase
    {
        #region Variables Locales

        /// <summary>
        /// Ints default to 0. The load and save methods treat 0 the same as a negative value and
        /// send NULL for these ids.
        /// </summary>
        int _nID_OrdenServicioVehicular;
        int _nID_Vehiculo;
        int _nID_Procedimiento;

        int _nID_PersonaUsuariuo;
        int _nID_EntidadNegocioProveedor;
        int _nID_Moneda;
        int _nID_PersonaOperador;

        int _nID_Estatus;
        int _nID_CuentaContable;

        /// <summary>
        /// Unlike the ids above, GuardarServicioVehicular sends these three as raw numbers, so a
        /// default of 0 goes through as 0, not NULL.
        /// </summary>
        int _nOsv_Kilometraje;
        int _nID_PersonaEntidad;
        int _nID_NivelCombustible;

        string _sID_Incidencia;

        string _sOsv_ContactoProveedor;
        string _sOsv_Documento;
        /// <summary>
        /// Amounts are kept as text. GuardarServicioVehicular overwrites Osv_Importe and
        /// Osv_ImporteIVA with a two-decimal form or the literal NULL before building its
        /// statement.
        /// </summary>
        string _sOsv_IVApor;
        string _sOsv_Importe;
        string _sOsv_ImporteIVA;

        string _sReferencia;
        /// <summary>
        /// GuardarServicioVehicular calls Trim on Inc_Notas and Osv_TrabajoARealizar without a null
        /// check, so both must be set before saving.
        /// </summary>
        string _sInc_Notas;
        string _sOsv_TrabajoARealizar;

        bool _bSoloMantto;

        /// <summary>
        /// These are free-text date filters for CargaOrdenServicioVehicular. They are parsed with
        /// DateTime.TryParse under the current culture, and text that does not parse is sent as
        /// NULL, so it filters nothing.
        /// </summary>
        string _sFechaInicio;
        string _sFechaTermino;

        /// <summary>
        /// These default to DateTime.MinValue. For Osv_FechaTermino that value means no end date
        /// and is sent as NULL. The other three dates are always formatted, so MinValue goes out as
        /// 00010101.
        /// </summary>
        DateTime _Osv_FechaRegistro;
        DateTime _Osv_FechaInicio;
        DateTime _Osv_FechaEstimadaTerminoOperador;
        DateTime _Osv_FechaEstimadaTerminoVehiculo;
        DateTime _Osv_FechaTermino;

        /// <summary>
        /// Each of these is time-of-day text that is appended after its date's yyyyMMdd form and a
        /// space; for example, 14:30 gives a value such as '&lt;yyyyMMdd&gt; 14:30'. The text is
        /// sent as given, with only its quotes doubled.
        /// </summary>
        string _sOsv_HoraFechaInicio;
        string _sOsv_HoraFechaEstimadaTerminoOperador;
        string _sOsv_HoraFechaEstimadaTerminoVehiculo;
        string _Osv_HoraFechaTermino;

        bool _Osv_PreAprobar;
        int _ID_MotivoOrdServVehicular;

        ClsUtilities loUtils = new ClsUtilities();
        #endregion

        #region propiedades



        public int ID_OrdenServicioVehicular
        {
            get { return this._nID_OrdenServicioVehicular; }
            set { this._nID_OrdenServicioVehicular = value; }
        }

        public int ID_Vehiculo
        {
            get { return this._nID_Vehiculo; }
            set { this._nID_Vehiculo = value; }
        }

        public int ID_Procedimiento
        {
            get { return this._nID_Procedimiento; }
            set { this._nID_Procedimiento = value; }
        }

        public int ID_PersonaUsuariuo
        {
            get { return this._nID_PersonaUsuariuo; }
            set { this._nID_PersonaUsuariuo = value; }
        }

        public int ID_EntidadNegocioProveedor
        {
            get { return this._nID_EntidadNegocioProveedor; }
            set { this._nID_EntidadNegocioProveedor = value; }
        }

        public int ID_Moneda
        {
            get { return this._nID_Moneda; }
            set { this._nID_Moneda = value; }
        }

        public int ID_PersonaOperador
        {
            get { return this._nID_PersonaOperador; }
            set { this._nID_PersonaOperador = value; }
        }

        public int ID_Estatus
        {
            get { return this._nID_Estatus; }
            set { this._nID_Estatus = value; }
        }

        public int ID_CuentaContable
        {
            get { return this._nID_CuentaContable; }
            set { this._nID_CuentaContable = value; }
        }

        public int Osv_Kilometraje
        {
            get { return this._nOsv_Kilometraje; }
            set { this._nOsv_Kilometraje = value; }
        }

        public int ID_PersonaEntidad
        {
            get { return this._nID_PersonaEntidad; }
            set { this._nID_PersonaEntidad = value; }
        }

        public int ID_NivelCombustible
        {
            get { return this._nID_NivelCombustible; }
            set { this._nID_NivelCombustible = value; }
        }

        public string ID_Incidencia
        {
            get { return this._sID_Incidencia; }
            set { this._sID_Incidencia = value; }
        }

        public string Osv_ContactoProveedor
        {
            get { return this._sOsv_ContactoProveedor; }
            set { this._sOsv_ContactoProveedor = value; }
        }

        public string Osv_Documento
        {
            get { return this._sOsv_Documento; }
            set { this._sOsv_Documento = value; }
        }

        public string Osv_IVApor
        {
            get { return this._sOsv_IVApor; }
            set { this._sOsv_IVApor = value; }
        }

        public string Osv_Importe
        {
            get { return this._sOsv_Importe; }
            set { this._sOsv_Importe = value; }
        }

        public string Osv_ImporteIVA
        {
            get { return this._sOsv_ImporteIVA; }
            set { this._sOsv_ImporteIVA = value; }
        }

        public string Referencia
        {
            get { return this._sReferencia; }
            set { this._sReferencia = value; }
        }

        public string Inc_Notas
        {
            get { return this._sInc_Notas; }
            set { this._sInc_Notas = value; }
        }

        public string Osv_TrabajoARealizar
        {
            get { return this._sOsv_TrabajoARealizar; }
            set { this._sOsv_TrabajoARealizar = value; }
        }

        public bool SoloMantto
        {
            get { return this._bSoloMantto; }
            set { this._bSoloMantto = value; }
        }

        public string FechaInicio
        {
            get { return this._sFechaInicio; }
            set { this._sFechaInicio = value; }
        }

        public string FechaTermino
        {
            get { return this._sFechaTermino; }
            set { this._sFechaTermino = value; }
        }

        public DateTime Osv_FechaRegistro
        {
            get { return this._Osv_FechaRegistro; }
            set { this._Osv_FechaRegistro = value; }
        }

        public DateTime Osv_FechaInicio
        {
            get { return this._Osv_FechaInicio; }
            set { this._Osv_FechaInicio = value; }
        }

        public DateTime Osv_FechaEstimadaTerminoOperador
        {
            get { return this._Osv_FechaEstimadaTerminoOperador; }
            set { this._Osv_FechaEstimadaTerminoOperador = value; }
        }

        public DateTime Osv_FechaEstimadaTerminoVehiculo
        {
            get { return this._Osv_FechaEstimadaTerminoVehiculo; }
            set { this._Osv_FechaEstimadaTerminoVehiculo = value; }
        }

        public DateTime Osv_FechaTermino
        {
            get { return this._Osv_FechaTermino; }
            set { this._Osv_FechaTermino = value; }
        }

        public string Osv_HoraFechaInicio
        {
            get { return this._sOsv_HoraFechaInicio; }
            set { this._sOsv_HoraFechaInicio = value; }
        }

        public string Osv_HoraFechaEstimadaTerminoOperador
        {
            get { return this._sOsv_HoraFechaEstimadaTerminoOperador; }
            set { this._sOsv_HoraFechaEstimadaTerminoOperador = value; }
        }

        public string Osv_HoraFechaEstimadaTerminoVehiculo
        {
            get { return this._sOsv_HoraFechaEstimadaTerminoVehiculo; }
            set { this._sOsv_HoraFechaEstimadaTerminoVehiculo = value; }
        }

        public string Osv_HoraFechaTermino
        {
            get { return this._Osv_HoraFechaTermino; }
            set { this._Osv_HoraFechaTermino = value; }
        }

        public bool Osv_PreAprobar
        {
            get { return this._Osv_PreAprobar; }
            set { this._Osv_PreAprobar = value; }
        }

        public int ID_MotivoOrdServVehicular
        {
            get { return this._ID_MotivoOrdServVehicular; }
            set { this._ID_MotivoOrdServVehicular = value; }
        }

        /// <summary>
        /// This is another name for the base class's BaseDeDatos, so setting either name changes
        /// the same stored value.
        /// </summary>
        public string BasedeDatos
        {
            get { return BaseDeDatos; }
            set { BaseDeDatos = value; }
        }
        #endregion

        #region Inicio Metodos Publicos

        public System.Data.DataSet CargaVehiculoProcedimiento()
        {
            // This statement has no EXEC keyword, which works because the procedure name is the
            // first thing in the batch. ID_Procedimiento is sent even when it is 0 or -1.
            Sentencia = "sp_MELVIFEN_CargaComboVehiculoProcedimiento " + ID_Procedimiento.ToString();
            return GeneraSet();
        }

        public System.Data.DataSet CargaOrdenServicioVehicular()
        {
            DateTime oFecha;

            // Every filter is passed by name. Ints of 0 or less and blank strings become NULL. A
            // date that fails to parse, or parses to MinValue, also becomes NULL; otherwise it is
            // sent as 'yyyyMMdd HH:mm:ss'. SoloMantto is always sent as 1 or 0.
            Sentencia = @"EXEC sp_MELVIFEN_OrdenServicioVehicularCab @ID_OrdenServicioVehicular = "
                + (this.ID_OrdenServicioVehicular <= 0 ? "NULL" : this.ID_OrdenServicioVehicular.ToString().Trim())

                + ",@ID_Incidencia = "
                + ((this.ID_Incidencia != null && this.ID_Incidencia.Trim().Length > 0) ? ("'" + this.ID_Incidencia.ToString().Trim().Replace("'", "''") + "'") : "NULL")

                + ",@ID_Estatus = "
                + (this.ID_Estatus <= 0 ? "NULL" : this.ID_Estatus.ToString().Trim())

                + ",@FechaInicio = "
                + ((DateTime.TryParse(FechaInicio, out oFecha)) ? (oFecha != DateTime.MinValue ? ("'" + oFecha.ToString("yyyyMMdd HH:mm:ss") + "'") : "NULL") : "NULL")

                + ",@FechaTermino = "
                + ((DateTime.TryParse(FechaTermino, out oFecha)) ? (oFecha != DateTime.MinValue ? ("'" + oFecha.ToString("yyyyMMdd HH:mm:ss") + "'") : "NULL") : "NULL")

                + ",@Referencia = "
                + ((this.Referencia != null && this.Referencia.Trim().Length > 0) ? ("'" + this.Referencia.ToString().Trim().Replace("'", "''") + "'") : "NULL")

                + ",@SoloMantto = "
                + (this.SoloMantto == true ? "1" : "0")

                + ",@ID_Vehiculo = "
                + (this.ID_Vehiculo <= 0 ? "NULL" : this.ID_Vehiculo.ToString().Trim());

            return GeneraSet();
        }

        public System.Data.DataSet CargaIVA()
        {
            Sentencia = "sp_MELVIFEN_ConsultaIVA ";
            return GeneraSet();
        }

        public System.Data.DataSet CargaProcesosProcedimientos()
        {
            Sentencia = "Execute sp_MELVIFEN_CargaGridProcedimientoDetalle " + ID_Procedimiento.ToString();
            return GeneraSet();
        }

        public void EnviaNotificacionInicioServicio()
        {
            // Sends the notification for the ticket id already set on ID_Incidencia.
            this.EnviaNotificacionInicioServicio(this.ID_Incidencia);
        }
        public void EnviaNotificacionInicioServicio(string nID_Incidencia)
        {

            // Recipients come from a configuration parameter. If that parameter is blank, the
            // method returns and no notification is sent.
            string _sCorreoDestino = clsMELVIFEN_Cat_GestionParametro.ObtieneParametro("ID_CorreosNotificacionServicoVehicularInicia").ToString();
            if (_sCorreoDestino.Trim().Length == 0)
            {
                return;
            }
            System.Data.DataSet oDataSet = new System.Data.DataSet();
            // Only @ID_Incidencia is passed; every other parameter takes the procedure's own
            // default. A blank ticket id is sent as NULL.
            Sentencia = "EXEC sp_MELVIFEN_OrdenServicioVehicularCab @ID_Incidencia = " + ((nID_Incidencia != null && nID_Incidencia.Trim().Length > 0) ? ("'" + nID_Incidencia.ToString().Trim().Replace("'", "''") + "'") : "NULL");
            oDataSet = GeneraSet();
            // Three guards return without sending: no DataSet, no tables, or an empty last table.
            // Rows are then read from the first table, which is the same table when only one comes
            // back.
            if (oDataSet == null)
            {
                return;
            }
            if (oDataSet.Tables.Count == 0)
            {
                return;
            }
            if (oDataSet.Tables[oDataSet.Tables.Count - 1].Rows.Count == 0)
            {
                return;
            }
            // These are inline style attributes: one for the outer table, one for the header cells
            // and one for the data cells, each placed into the style attribute of its tag.
            string sTablaParam = "style='border-width: 1px;border-spacing: 3px;border-style: outset;border-color: black;border-collapse: collapse;background-color: white;'";
            string sCelda = "style='height: 20px;background: #6699FF;color: #FFFFFF;font-size: 12px;font-family: Verdana;font-weight: normal;text-align: center;vertical-align: middle;border-width: 1px;padding: 5px;border-style: inset;border-color: black;'";
            string sCelda_ = "style='background: #FFFFFF;color: #000018;font-size: 11px;font-family: Verdana;font-weight: normal;text-align: center;vertical-align: middle;border-width: 1px;padding: 5px;border-style: inset;border-color: black;'";

            string HTML = "<HTML><BODY>";
            HTML = HTML + "<table><tr><td>";
            HTML = HTML + "<table " + sTablaParam + " ><tr><td " + sCelda + " >Ticket</td>";
            HTML = HTML + "<td " + sCelda + " >ECO</td>";
            HTML = HTML + "<td " + sCelda + " >Vehiculo</td>";
            HTML = HTML + "<td " + sCelda + " >Operador</td>";
            HTML = HTML + "<td " + sCelda + " >Servicio</td>";
            HTML = HTML + "<td " + sCelda + " >Fecha Inicio</td>";
            HTML = HTML + "<td " + sCelda + " >Fecha Término</td>";
            HTML = HTML + "<td " + sCelda + " >Estado</td></tr>";
            // Writes one HTML row per returned order. The start and estimated end dates are parsed
            // back from their text with DateTime.Parse and shown as dd/MM/yyyy HH:mm, so an empty
            // or null date column throws. The Estado cell is fixed text, not read from the data.
            foreach (System.Data.DataRow oRow in oDataSet.Tables[0].Rows)
            {
                HTML = HTML + "<tr><td " + sCelda_ + " >" + oRow["ID_Incidencia"].ToString().Trim() + "</td>";
                HTML = HTML + "<td " + sCelda_ + " >" + oRow["ECO"].ToString().Trim() + "</td>";
                HTML = HTML + "<td " + sCelda_ + " >" + oRow["Vit_Descripcion"].ToString().Trim() + "</td>";
                HTML = HTML + "<td " + sCelda_ + " >" + oRow["PersonaOperador"].ToString().Trim() + "</td>";
                HTML = HTML + "<td " + sCelda_ + " >" + oRow["Pro_Nombre"].ToString().Trim() + "</td>";
                HTML = HTML + "<td " + sCelda_ + " >" + DateTime.Parse(oRow["Osv_FechaInicio"].ToString().Trim()).ToString("dd/MM/yyyy HH:mm") + "</td>";
                HTML = HTML + "<td " + sCelda_ + " >" + DateTime.Parse(oRow["Osv_FechaEstimadaTerminoVehiculo"].ToString().Trim()).ToString("dd/MM/yyyy HH:mm") + "</td>";
                HTML = HTML + "<td " + sCelda_ + " >" + "Pendiente de aprobación" + "</td></tr>";
            }
            HTML = HTML + "</table>";
            HTML = HTML + "</td></tr><tr><td>";
            HTML = HTML + "<BR/>";
            HTML = HTML + "</td></tr></table>";
            HTML = HTML + "<BODY><HTML>";

            // The subject ends with the trimmed ticket id, and the body is the HTML built above.
            loUtils.EnviaNotificacion(
                this.BasedeDatos,
                _sCorreoDestino,
                "Notificación de Programación de Servicio Vehicular. Ticket " + nID_Incidencia.Trim() + ".",
                HTML);
        }

        public System.Data.DataSet GuardarServicioVehicular()
        {
            float nValor;

            // Normalizes the amounts in place. Text that parses as a float is rewritten with two
            // decimals in the current culture, so 1234.5 becomes 1234.50. Text that does not parse
            // becomes the literal NULL and is later sent unquoted.
            Osv_Importe = (float.TryParse(Osv_Importe, out nValor) ? nValor.ToString("0.00") : "NULL");
            Osv_ImporteIVA = (float.TryParse(Osv_ImporteIVA, out nValor) ? nValor.ToString("0.00") : "NULL");

            System.Data.DataSet oDataSet;

            // Ids of 0 or less and blank contact text become NULL. Osv_FechaInicio is always sent
            // as its yyyyMMdd form, a space and Osv_HoraFechaInicio; a null time becomes an empty
            // string.
            Sentencia = @"EXEC sp_MELVIFEN_OrdenServicioVehicularCabEdit @ID_OrdenServicioVehicular = "
                + (this.ID_OrdenServicioVehicular <= 0 ? "NULL" : this.ID_OrdenServicioVehicular.ToString().Trim())

                + ",@ID_Incidencia = "
                + ((this.ID_Incidencia != null && this.ID_Incidencia.Trim().Length > 0) ? ("'" + this.ID_Incidencia.ToString().Trim().Replace("'", "''") + "'") : "NULL")

                + ",@ID_Vehiculo = "
                + (this.ID_Vehiculo <= 0 ? "NULL" : this.ID_Vehiculo.ToString().Trim())

                + ",@ID_Procedimiento = "
                + (this.ID_Procedimiento <= 0 ? "NULL" : this.ID_Procedimiento.ToString().Trim())

                + ",@ID_PersonaUsuariuo = "
                + (this.ID_PersonaUsuariuo <= 0 ? "NULL" : this.ID_PersonaUsuariuo.ToString().Trim())

                + ",@ID_EntidadNegocioProveedor = "
                + (this.ID_EntidadNegocioProveedor <= 0 ? "NULL" : this.ID_EntidadNegocioProveedor.ToString().Trim())

                + ",@ID_Moneda = "
                + (this.ID_Moneda <= 0 ? "NULL" : this.ID_Moneda.ToString().Trim())

                + ",@ID_PersonaOperador = "
                + (this.ID_PersonaOperador <= 0 ? "NULL" : this.ID_PersonaOperador.ToString().Trim())

                + ",@ID_Estatus = "
                + (this.ID_Estatus <= 0 ? "NULL" : this.ID_Estatus.ToString().Trim())

                + ",@Osv_ContactoProveedor = "
                + ((this.Osv_ContactoProveedor != null && this.Osv_ContactoProveedor.Trim().Length > 0) ? ("'" + this.Osv_ContactoProveedor.ToString().Trim().Replace("'", "''") + "'") : "NULL")

                + ",@Osv_FechaInicio = '" + String.Format("{0:yyyyMMdd}", this.Osv_FechaInicio) + " " + (this.Osv_HoraFechaInicio ?? "").Replace("'", "''") + "'";

            // Osv_FechaTermino is sent as NULL only when it equals MinValue; both estimated end
            // dates are always quoted. A null Osv_Documento is sent as '' rather than NULL. The
            // amounts are sent unquoted, as numbers or NULL.
            Sentencia += (this.Osv_FechaTermino == DateTime.MinValue ? ",@Osv_FechaTermino = NULL" : ",@Osv_FechaTermino = '" + String.Format("{0:yyyyMMdd}", this.Osv_FechaTermino) + " " + (this.Osv_HoraFechaTermino ?? "").Replace("'", "''") + "'")

                + ",@Osv_FechaEstimadaTerminoVehiculo = '" + String.Format("{0:yyyyMMdd}", this.Osv_FechaEstimadaTerminoVehiculo) + " " + (this.Osv_HoraFechaEstimadaTerminoVehiculo ?? "").Replace("'", "''") + "'"

                + ",@Osv_FechaEstimadaTerminoOperador = '" + String.Format("{0:yyyyMMdd}", this.Osv_FechaEstimadaTerminoOperador) + " " + (this.Osv_HoraFechaEstimadaTerminoOperador ?? "").Replace("'", "''") + "'"

                + ",@Osv_Documento = '" + (this.Osv_Documento != null ? this.Osv_Documento.ToString().Trim().Replace("'", "''") : "") + "'"

                + ",@Osv_Importe = " + (this.Osv_Importe != null ? this.Osv_Importe : "0.00")
                + ",@Osv_ImporteIVA = " + (this.Osv_ImporteIVA != null ? this.Osv_ImporteIVA : "0.00")

                + ",@Osv_Kilometraje = " + this.Osv_Kilometraje.ToString().Trim()

                + ",@Inc_Notas = '" + this.Inc_Notas.ToString().Trim().Replace("'", "''") + "'"

                + ",@ID_PersonaEntidad = " + this.ID_PersonaEntidad.ToString().Trim()

                + ",@ID_NivelCombustible = " + this.ID_NivelCombustible.ToString().Trim()

                + ",@Osv_TrabajoARealizar = '" + this.Osv_TrabajoARealizar.ToString().Trim().Replace("'", "''") + "'";

            // PreAprobar is sent as 1 or 0, and a motive id of 0 or less is sent as NULL.
            Sentencia += ",@Osv_PreAprobar = " + (this.Osv_PreAprobar == true ? "1" : "0");

            Sentencia += ",@ID_MotivoOrdServVehicular = " + (this.ID_MotivoOrdServVehicular > 0 ? (this.ID_MotivoOrdServVehicular + "") : "NULL");

            // The DataSet is returned exactly as GeneraSet produced it, including null, and the
            // caller reads the result from it.
            oDataSet = GeneraSet();
            if (oDataSet != null)
            {
                if (oDataSet.Tables.Count > 0)
                {
                    if (oDataSet.Tables[oDataSet.Tables.Count - 1].Rows.Count > 0)
                    {
                        try
                        {
                            if (oDataSet.Tables[oDataSet.Tables.Count - 1].Rows[0]["Error"].ToString().Trim() == "0")
                            {
                            }
                        }
                        catch 
                        {
                        
                        }
                    }
                }
            }
            return oDataSet;
        }

        #endregion
    }
}
