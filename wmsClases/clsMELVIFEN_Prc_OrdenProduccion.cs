/*
 * Builds T-SQL EXEC strings for stored procedures that save, change and query production orders
 * and their detail lines, station assignments, supplies, pallets and line-clearance selections,
 * using values a caller first sets on the public properties. Each method writes its statement into
 * the shared oData object and runs it through GeneraSet, which also copies the executed text back
 * into Sentencia. The write methods then go through ExecConResultadoStd, which reads an
 * Error/ErrorDesc row from the last returned table to decide success and to fill
 * MensajeDeResultado, while the query methods hand back the DataSet directly. Properties keep
 * their values between calls, so one instance can run several statements in a row that share keys
 * such as ID_Incidencia.
 */
using System;
using System.Data;

public class clsMELVIFEN_Prc_OrdenProduccion {

   /// <summary>
   /// In every statement builder an int at zero or below counts as unset: it is sent as NULL when
   /// it is the leading parameter, and left out otherwise so the procedure's own default applies.
   /// </summary>
   private int _ID_OrdenProduccion;
   /// <summary>
   /// ID_Incidencia is text: it is trimmed and its single quotes are doubled before quoting, and a
   /// null or whitespace-only value counts as unset.
   /// </summary>
   private string _ID_Incidencia;
   private int _ID_Procedimiento;
   private int _ID_Estatus;
   private int _ID_PersonaUsuario;
   private string _Opr_Referencia;
   /// <summary>
   /// The production start and end dates are sent only by GuardaCab, and only once they differ from
   /// DateTime.MinValue, which is the value an unassigned field holds.
   /// </summary>
   private DateTime _Opr_FechaInicioProduccion;
   private DateTime _Opr_FechaTerminoProduccion;
   private string _Opr_Observaciones;
   private DateTime _FechaInicioConsulta;
   private DateTime _FechaTerminoConsulta;

   private int _ID_OrdenProduccionDetalle;
   private int _ID_Producto;
   private int _Opd_Cantidad;
   private int _Opd_CantidadCajas;
   private string _Opd_Gtin14Case;
   private string _Opd_Gtin12;
   private string _Opd_PesoEnG;
   private int _Opd_MuestreoEnLineaPorcentaje;
   private int _Opd_MuestreoFueraLineaPorcentaje;

   /// <summary>
   /// ID_OrdenProduccionEstacionProduccion is the leading key (NULL when not positive) for
   /// GuardaEstacionProduccion and ConsultaEstacionProduccion, and an optional filter in
   /// ConsultaTarimas.
   /// </summary>
   private int _ID_OrdenProduccionEstacionProduccion;
   private int _Ope_Porcentaje;
   private int _Ope_CantidadTarimas;
   private int _ID_EstacionProduccion;
   private int _ID_OrdenProduccionTarima;
   private int _ID_DespejeLineaConcepto;
   private int _ID_OrdenProduccionSuministro;

   /// <summary>
   /// Copied onto oData.DataBase in GeneraSet before every run, so a change here takes effect on
   /// the next statement.
   /// </summary>
   private string _DataBase;
   /// <summary>
   /// Holds the DataSet from the last write call, or the single Error/ErrorDesc row built by
   /// generaResultado; the query methods never assign it.
   /// </summary>
   private DataSet _Resultado;
   /// <summary>
   /// When true, generaResultado raises a failure as an Exception carrying the message, rather than
   /// only reporting it through Resultado and a false return.
   /// </summary>
   private bool _lanzarExcepciones;
   /// <summary>
   /// Each write method first stores a fixed failure prefix here; ExecConResultadoStd replaces it
   /// with the procedure's ErrorDesc whenever a result row can be read.
   /// </summary>
   private string _MensajeDeResultado;
   private string _Opd_Unidades;
   private string _Opd_ConsumerCommodity;
   private int _Opd_MaximaDuracionLoteDias;
   private int _Opd_PiezasPorPersonaPorDia;
   /// <summary>
   /// Copy of the last statement oData ran; a caller can overwrite it to make
   /// ConsultaCabListadoGrid run custom text once.
   /// </summary>
   private string _Sentencia;
   /// <summary>
   /// One DataAccess per instance; its Sentencia carries each built statement to GeneraSet, so
   /// every call on this object shares and overwrites it.
   /// </summary>
   private DataAccess oData = new DataAccess();

   private DateTime _Odl_FechaDespejeLinea;
   /// <summary>
   /// The expiry date is kept as text and is sent quoted exactly as trimmed, with no date
   /// formatting.
   /// </summary>
   private string _Opd_FechaCaducidad;

   public clsMELVIFEN_Prc_OrdenProduccion() {
   }

   public Boolean DivideOrdenDeProduccion() {
      this.oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionDividir "
         + (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "@ID_Incidencia = NULL" : "@ID_Incidencia = '" + this.ID_Incidencia.Trim().Replace("'", "''") + "'")
         + (this.ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString().Trim());

      // This text stays in MensajeDeResultado only if no result row can be read; otherwise the
      // procedure's ErrorDesc replaces it.
      this.MensajeDeResultado = "No se pudo dividir la Orden de Producción. ";
      return this.ExecConResultadoStd();
   }

   public Boolean Ejecuta() {
      this.oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionEjecuta "
         + "@ID_PersonaUsuario = '" + this.ID_PersonaUsuario.ToString() + "'"
         + (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + this.ID_Incidencia.Trim().Replace("'", "''") + "'");

      this.MensajeDeResultado = "No se pudo ejecutar la Orden de Producción. ";
      return this.ExecConResultadoStd();
   }

   public Boolean GeneraTicketEnvio() {
      this.oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionTicketEnvio "
         + "@ID_OrdenProduccion = " + (this.ID_OrdenProduccion <= 0 ? "NULL" : this.ID_OrdenProduccion.ToString())
         + (this.ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString());

      this.MensajeDeResultado = "No se pudo generar la cabecera de la Orden de Salida.";
      return this.ExecConResultadoStd();
   }


   /// <summary>
   /// Each optional value is appended only when set. Strings are trimmed and their single quotes
   /// doubled, so AB'C is sent as 'AB''C'. Dates use the yyyyMMdd HH:mm:ss pattern, which SQL
   /// Server reads the same way whatever the session language.
   /// </summary>
   public Boolean GuardaCab() {
      this.oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccion "
         + "@ID_OrdenProduccion = " + (this.ID_OrdenProduccion <= 0 ? "NULL" : this.ID_OrdenProduccion.ToString())
         + (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + this.ID_Incidencia.Trim().Replace("'", "''") + "'")
         + (this.ID_Procedimiento <= 0 ? "" : ",@ID_Procedimiento = " + this.ID_Procedimiento.ToString())
         + (this.ID_Estatus <= 0 ? "" : ",@ID_Estatus = " + this.ID_Estatus.ToString())
         + (this.ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString())
         + (this.Opr_Referencia == null || this.Opr_Referencia.Trim().Length == 0 ? "" : ",@Opr_Referencia = '" + this.Opr_Referencia.Trim().Replace("'", "''") + "'")
         + (this.Opr_FechaInicioProduccion == DateTime.MinValue ? "" : ",@Opr_FechaInicioProduccion = '" + this.Opr_FechaInicioProduccion.ToString("yyyyMMdd HH:mm:ss") + "'")
         + (this.Opr_FechaTerminoProduccion == DateTime.MinValue ? "" : ",@Opr_FechaTerminoProduccion = '" + this.Opr_FechaTerminoProduccion.ToString("yyyyMMdd HH:mm:ss") + "'")
         + (this.Opr_Observaciones == null || this.Opr_Observaciones.Trim().Length == 0 ? "" : ",@Opr_Observaciones = '" + this.Opr_Observaciones.Trim().Replace("'", "''") + "'");

      this.MensajeDeResultado = "No se pudo guardar la cabecera de la Orden de Producción. ";
      return this.ExecConResultadoStd();
   }

   /// <summary>
   /// Follows the same rules as GuardaCab, so a count, percentage, day span or pieces value of
   /// exactly 0 is never sent from here; it is omitted like an unset field.
   /// </summary>
   public Boolean GuardaDet() {
      // Opd_CantidadCajas is the one integer here that goes out quoted, for example '24', and
      // Opd_FechaCaducidad goes out as the raw text it holds.
      this.oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionDet "
         + "@ID_OrdenProduccionDetalle = " + (this.ID_OrdenProduccionDetalle <= 0 ? "NULL" : this.ID_OrdenProduccionDetalle.ToString())
         + (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + this.ID_Incidencia.Trim().Replace("'", "''") + "'")
         + (this.ID_Producto <= 0 ? "" : ",@ID_Producto = " + this.ID_Producto.ToString())
         + (this.ID_Estatus <= 0 ? "" : ",@ID_Estatus = " + this.ID_Estatus.ToString())
         + (this.ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString())
         + (this.Opd_Cantidad <= 0 ? "" : ",@Opd_Cantidad = " + this.Opd_Cantidad.ToString())
         + (this.Opd_Gtin14Case == null || this.Opd_Gtin14Case.Trim().Length == 0 ? "" : ",@Opd_Gtin14Case = '" + this.Opd_Gtin14Case.Trim().Replace("'", "''") + "'")
         + (this.Opd_Gtin12 == null || this.Opd_Gtin12.Trim().Length == 0 ? "" : ",@Opd_Gtin12 = '" + this.Opd_Gtin12.Trim().Replace("'", "''") + "'")
         + (this.Opd_PesoEnG == null || this.Opd_PesoEnG.Trim().Length == 0 ? "" : ",@Opd_PesoEnG = '" + this.Opd_PesoEnG.Trim().Replace("'", "''") + "'")
         + (this.Opd_MuestreoEnLineaPorcentaje <= 0 ? "" : ",@Opd_MuestreoEnLineaPorcentaje = " + this.Opd_MuestreoEnLineaPorcentaje.ToString())
         + (this.Opd_MuestreoFueraLineaPorcentaje <= 0 ? "" : ",@Opd_MuestreoFueraLineaPorcentaje = " + this.Opd_MuestreoFueraLineaPorcentaje.ToString())
         + (this.Opd_MaximaDuracionLoteDias <= 0 ? "" : ",@Opd_MaximaDuracionLoteDias = " + this.Opd_MaximaDuracionLoteDias.ToString())
         + (this.Opd_PiezasPorPersonaPorDia <= 0 ? "" : ",@Opd_PiezasPorPersonaPorDia = " + this.Opd_PiezasPorPersonaPorDia.ToString())
         + (this.Opd_Unidades == null || this.Opd_Unidades.Trim().Length == 0 ? "" : ",@Opd_Unidades = '" + this.Opd_Unidades.Trim().Replace("'", "''") + "'")
         + (this.Opd_ConsumerCommodity == null || this.Opd_ConsumerCommodity.Trim().Length == 0 ? "" : ",@Opd_ConsumerCommodity = '" + this.Opd_ConsumerCommodity.Trim().Replace("'", "''") + "'")
         + (this.Opd_CantidadCajas <= 0 ? "" : ",@Opd_CantidadCajas = '" + this.Opd_CantidadCajas.ToString().Trim() + "'")
         + (this.Opd_FechaCaducidad == null || this.Opd_FechaCaducidad.Trim().Length == 0 ? "" : ",@Opd_FechaCaducidad = '" + this.Opd_FechaCaducidad.Trim().Replace("'", "''") + "'");

      this.MensajeDeResultado = "No se pudo guardar el Detalle de la Orden de Producción. ";
      return this.ExecConResultadoStd();
   }

   /// <summary>
   /// Sends the supply key (NULL when not positive) plus the optional incidence, product and user
   /// values.
   /// </summary>
   public Boolean GuardaOrdenProduccionSuministro() {
      this.oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionSuministro "
         + "@ID_OrdenProduccionSuministro = " + (this.ID_OrdenProduccionSuministro <= 0 ? "NULL" : this.ID_OrdenProduccionSuministro.ToString())
         + (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + this.ID_Incidencia.Trim().Replace("'", "''") + "'")
         + (this.ID_Producto <= 0 ? "" : ",@ID_Producto = " + this.ID_Producto.ToString())
         + (this.ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString());

      this.MensajeDeResultado = "No se pudo guardar el Suministro de la Orden de Producción. ";
      return this.ExecConResultadoStd();
   }

   /// <summary>
   /// Sends the assignment key (NULL when not positive) with the detail, station, Ope_Porcentaje,
   /// Ope_CantidadTarimas and user values, each left out when zero or below.
   /// </summary>
   public Boolean GuardaEstacionProduccion() {
      this.oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionEstacionProduccion "
         + "@ID_OrdenProduccionEstacionProduccion = " + (this.ID_OrdenProduccionEstacionProduccion <= 0 ? "NULL" : this.ID_OrdenProduccionEstacionProduccion.ToString())
         + (this.ID_OrdenProduccionDetalle <= 0 ? "" : ",@ID_OrdenProduccionDetalle = " + this.ID_OrdenProduccionDetalle.ToString())
         + (this.ID_EstacionProduccion <= 0 ? "" : ",@ID_EstacionProduccion = " + this.ID_EstacionProduccion.ToString())
         + (this.Ope_Porcentaje <= 0 ? "" : ",@Ope_Porcentaje = " + this.Ope_Porcentaje.ToString())
         + (this.Ope_CantidadTarimas <= 0 ? "" : ",@Ope_CantidadTarimas = " + this.Ope_CantidadTarimas.ToString())
         + (this.ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString());

      this.MensajeDeResultado = "No se pudo guardar la asignación de Estacion de Produccion. ";
      return this.ExecConResultadoStd();
   }

   /// <summary>
   /// ID_Incidencia leads as NULL when blank, and Odl_FechaDespejeLinea is included only when it is
   /// not DateTime.MinValue.
   /// </summary>
   public Boolean GuardaSeleccionDespejeLinea() {
      this.oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionDespejeLinea "
         + (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "@ID_Incidencia = NULL" : "@ID_Incidencia = '" + this.ID_Incidencia.Trim().Replace("'", "''") + "'")
         + (this.ID_DespejeLineaConcepto <= 0 ? "" : ",@ID_DespejeLineaConcepto = " + this.ID_DespejeLineaConcepto.ToString().Trim())
         + (this.Odl_FechaDespejeLinea == DateTime.MinValue ? "" : ",@Odl_FechaDespejeLinea = '" + this.Odl_FechaDespejeLinea.ToString("yyyyMMdd HH:mm:ss") + "'")
         + (this.ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString().Trim());

      this.MensajeDeResultado = "No se pudo eliminar la selección de Despeje de Linea. ";
      return this.ExecConResultadoStd();
   }

   /// <summary>
   /// Only ID_Incidencia is passed, as NULL when blank.
   /// </summary>
   public Boolean EliminaSeleccionDespejeLinea() {
      this.oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionDespejeLineaEliminaSeleccion "
         + (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "@ID_Incidencia = NULL" : "@ID_Incidencia = '" + this.ID_Incidencia.Trim().Replace("'", "''") + "'");

      this.MensajeDeResultado = "No se pudo eliminar la selección de Despeje de Linea. ";
      return this.ExecConResultadoStd();
   }

   /// <summary>
   /// The query methods bypass ExecConResultadoStd: they have no try/catch, they leave Resultado
   /// and MensajeDeResultado unchanged, and any exception raised while running the statement
   /// reaches the caller.
   /// </summary>
   public DataSet ConsultaEstacionProduccion() {
      this.oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionEstacionProduccionConsulta @ID_OrdenProduccionEstacionProduccion = " + (this.ID_OrdenProduccionEstacionProduccion <= 0 ? "NULL" : this.ID_OrdenProduccionEstacionProduccion.ToString())
         + (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + this.ID_Incidencia.Trim().Replace("'", "''") + "'");
      return this.GeneraSet();
   }
   /// <summary>
   /// Filters by the supply key (NULL when not positive), optionally narrowed by incidence and
   /// product.
   /// </summary>
   public DataSet ConsultaOrdenProduccionSuministro() {
      this.oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionSuministroConsulta @ID_OrdenProduccionSuministro = " + (this.ID_OrdenProduccionSuministro <= 0 ? "NULL" : this.ID_OrdenProduccionSuministro.ToString())
         + (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + this.ID_Incidencia.Trim().Replace("'", "''") + "'")
         + (this.ID_Producto <= 0 ? "" : ",@ID_Producto = " + this.ID_Producto.ToString());

      return this.GeneraSet();
   }


   /// <summary>
   /// Builds the same header query as ConsultaCab, but a Sentencia set by the caller takes
   /// precedence for one run.
   /// </summary>
   public DataSet ConsultaCabListadoGrid() {
      // Captures the statement oData ran last; because GeneraSet copies it into Sentencia, the two
      // match unless the caller has changed Sentencia since then.
      string SentenciaAnterior = this.oData.Sentencia;
      this.oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionConsulta "
         + "@ID_OrdenProduccion = " + (this.ID_OrdenProduccion <= 0 ? "NULL" : this.ID_OrdenProduccion.ToString())
         + (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + this.ID_Incidencia.Trim().Replace("'", "''") + "'")
         + (this.ID_Procedimiento <= 0 ? "" : ",@ID_Procedimiento = " + this.ID_Procedimiento.ToString())
         + (this.ID_Estatus <= 0 ? "" : ",@ID_Estatus = " + this.ID_Estatus.ToString())
         + (this.Opr_Referencia == null || this.Opr_Referencia.Trim().Length == 0 ? "" : ",@Opr_Referencia = '" + this.Opr_Referencia.Trim().Replace("'", "''") + "'")
         + (this.FechaInicioConsulta == DateTime.MinValue ? "" : ",@Opr_FechaInicio = '" + this.FechaInicioConsulta.ToString("yyyyMMdd HH:mm:ss") + "'")
         + (this.FechaTerminoConsulta == DateTime.MinValue ? "" : ",@Opr_FechaTermino = '" + this.FechaTerminoConsulta.ToString("yyyyMMdd HH:mm:ss") + "'")
      ;

      // Trace: the caller sets Sentencia to some text X, and the first call finds X differs from
      // the previous statement, so it runs X. GeneraSet then stores X in both places, so a second
      // call finds them equal and runs the generated query. A null or blank Sentencia always runs
      // the generated query.
      if (this.Sentencia != null && this.Sentencia.Trim().Length > 0 && this.Sentencia != SentenciaAnterior) {
         this.oData.Sentencia = this.Sentencia;
      }
      return this.GeneraSet();
   }

   public DataSet ConsultaDisponible() {
      this.oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionConsultaDisponible "
         + (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "@ID_Incidencia = NULL" : "@ID_Incidencia = '" + this.ID_Incidencia.Trim().Replace("'", "''") + "'")
         + ",@DevuelveSet = 1";
      return this.GeneraSet();
   }

   /// <summary>
   /// Only ID_Incidencia is passed, written as NULL when blank.
   /// </summary>
   public DataSet ConsultaPropuestos() {
      this.oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionSugerido "
         + (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "@ID_Incidencia = NULL" : "@ID_Incidencia = '" + this.ID_Incidencia.Trim().Replace("'", "''") + "'");
      return this.GeneraSet();
   }

   public DataSet ConsultaValidacionBasica() {
      this.oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionValidacionBasica "
         + (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "@ID_Incidencia = NULL" : "@ID_Incidencia = '" + this.ID_Incidencia.Trim().Replace("'", "''") + "'")
         + ",@DevuelveSet = 1";
      return this.GeneraSet();
   }

   public DataSet ConsultaEstacionProduccionValida() {
      this.oData.Sentencia = "EXEC sp_OrdenProduccionEstacionProduccionValida "
         + (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "@ID_Incidencia = NULL" : "@ID_Incidencia = '" + this.ID_Incidencia.Trim().Replace("'", "''") + "'")
         + ",@DevuelveSet = 1";
      return this.GeneraSet();
   }


   /// <summary>
   /// OPEnEjecucion also calls this, so every read of EnEjecucion runs this query and overwrites
   /// Sentencia.
   /// </summary>
   public DataSet ConsultaCab() {
      this.oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionConsulta "
         + "@ID_OrdenProduccion = " + (this.ID_OrdenProduccion <= 0 ? "NULL" : this.ID_OrdenProduccion.ToString())
         + (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + this.ID_Incidencia.Trim().Replace("'", "''") + "'")
         + (this.ID_Procedimiento <= 0 ? "" : ",@ID_Procedimiento = " + this.ID_Procedimiento.ToString())
         + (this.ID_Estatus <= 0 ? "" : ",@ID_Estatus = " + this.ID_Estatus.ToString())
         + (this.Opr_Referencia == null || this.Opr_Referencia.Trim().Length == 0 ? "" : ",@Opr_Referencia = '" + this.Opr_Referencia.Trim().Replace("'", "''") + "'")
         + (this.FechaInicioConsulta == DateTime.MinValue ? "" : ",@Opr_FechaInicio = '" + this.FechaInicioConsulta.ToString("yyyyMMdd HH:mm:ss") + "'")
         + (this.FechaTerminoConsulta == DateTime.MinValue ? "" : ",@Opr_FechaTermino = '" + this.FechaTerminoConsulta.ToString("yyyyMMdd HH:mm:ss") + "'")
      ;

      return this.GeneraSet();
   }

   /// <summary>
   /// A positive ID_OrdenProduccionEstacionProduccion narrows the pallet query to that station
   /// assignment.
   /// </summary>
   public DataSet ConsultaTarimas() {
      this.oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionTarimaConsulta "
         + (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "@ID_Incidencia = NULL" : "@ID_Incidencia = '" + this.ID_Incidencia.Trim().Replace("'", "''") + "'")
         + (this.ID_OrdenProduccionEstacionProduccion <= 0 ? "" : ",@ID_OrdenProduccionEstacionProduccion = " + this.ID_OrdenProduccionEstacionProduccion.ToString())
      ;

      return this.GeneraSet();
   }

   /// <summary>
   /// Only ID_Incidencia is passed; the trailing space in the NULL branch does not change the
   /// statement.
   /// </summary>
   public DataSet ConsultaDespejeDeLinea() {
      this.oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionDespejeLineaConsulta "
         + (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "@ID_Incidencia = NULL " : "@ID_Incidencia = '" + this.ID_Incidencia.Trim().Replace("'", "''") + "'")
      ;

      return this.GeneraSet();
   }

   /// <summary>
   /// The detail id is added only when positive; otherwise the query covers the whole incidence.
   /// </summary>
   public DataSet ConsultaTarimasAProducir() {
      this.oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionTarimasAProducir "
         + (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "@ID_Incidencia = NULL" : "@ID_Incidencia = '" + this.ID_Incidencia.Trim().Replace("'", "''") + "'")
         + (this.ID_OrdenProduccionDetalle <= 0 ? "" : ",@ID_OrdenProduccionDetalle = " + this.ID_OrdenProduccionDetalle.ToString())
      ;
      return this.GeneraSet();
   }

   /// <summary>
   /// The detail key is NULL when not positive, which leaves ID_Incidencia, when it is set, as the
   /// only filter.
   /// </summary>
   public DataSet ConsultaDet() {
      this.oData.Sentencia = "EXEC sp_MELVIFEN_OrdenProduccionDetConsulta @ID_OrdenProduccionDetalle = " + (this.ID_OrdenProduccionDetalle <= 0 ? "NULL" : this.ID_OrdenProduccionDetalle.ToString())
         + (this.ID_Incidencia == null || this.ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + this.ID_Incidencia.Trim().Replace("'", "''") + "'");
      return this.GeneraSet();
   }

   /// <summary>
   /// Runs every statement in the class: it points oData at DataBase, lets GetData fill a fresh
   /// DataSet passed by ref, then copies the statement just run into Sentencia so that
   /// ConsultaCabListadoGrid can detect later changes.
   /// </summary>
   private DataSet GeneraSet() {
      DataSet Resultado = new DataSet();
      this.oData.DataBase = this.DataBase;
      this.oData.GetData(ref Resultado);
      this.Sentencia = this.oData.Sentencia;
      return Resultado;
   }


   /// <summary>
   /// Shared tail of every write method; it expects the last returned table's first row to carry
   /// Error and ErrorDesc columns.
   /// </summary>
   private Boolean ExecConResultadoStd() {
      Boolean Resultado = false;

      try {
         this.Resultado = this.GeneraSet();
         // Success requires a returned set with at least one table, rows in its last table, and an
         // Error value that reads "0" in that table's first row. Error 0 gives true; Error 1 gives
         // false without any exception.
         Resultado = (this.Resultado != null) && (this.Resultado.Tables.Count > 0) && (this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows.Count > 0) && (this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows[0]["Error"].ToString() == "0");
         // This runs after a rejected call too, so the procedure's ErrorDesc reaches
         // MensajeDeResultado either way. An empty last table or a missing column makes this line
         // throw, and the catch takes over.
         this.MensajeDeResultado = this.Resultado.Tables[this.Resultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim();
      } catch (Exception E) {
         // Replaces Resultado with a one-row set where Error is 1 and ErrorDesc is the preset
         // prefix plus the exception text. MensajeDeResultado itself keeps only the prefix. The
         // method returns the flag computed before the throw, which is false if the check itself
         // failed, unless generaResultado throws first.
         this.generaResultado(1, this.MensajeDeResultado + E.Message);
      }
      return Resultado;
   }

   /// <summary>
   /// Builds a DataSet shaped like a procedure result, with an int Error column, a string ErrorDesc
   /// column and one row, so callers can read Resultado the same way after a local failure.
   /// </summary>
   private void generaResultado(int Error, String ErrorDesc) {
      DataTable Tabla;
      DataRow Fila;
      DataSet Set;

      Tabla = new DataTable();
      Tabla.Columns.Add("Error", typeof(System.Int32));
      Tabla.Columns.Add("ErrorDesc", typeof(System.String));

      Fila = Tabla.NewRow();
      Fila["Error"] = Error;
      Fila["ErrorDesc"] = ErrorDesc;
      Tabla.Rows.Add(Fila);

      // Resultado is stored before any throw, so it holds the error row even when an exception
      // leaves this method.
      Set = new DataSet();
      Set.Tables.Add(Tabla);
      this.Resultado = Set;

      // Throws only for a positive Error code, and only when lanzarExcepciones is set.
      if ((Error > 0) && (this.lanzarExcepciones)) {
         throw new Exception(ErrorDesc);
      }
   }
   /// <summary>
   /// Treats the order as under way when the first row of the header query's last table has a
   /// positive CantidadTarimas: "4" gives true, while "0", empty text or DBNull give false. Text
   /// that is not an integer makes Int32.Parse throw FormatException out of the EnEjecucion getter.
   /// </summary>
   private Boolean OPEnEjecucion() {
      DataSet Ds; 
      Boolean Resultado;

      Ds = this.ConsultaCab();
      Resultado = (Ds != null) && (Ds.Tables.Count > 0) && (Ds.Tables[Ds.Tables.Count - 1].Rows.Count > 0) &&
         (Ds.Tables[Ds.Tables.Count - 1].Rows[0]["CantidadTarimas"] != System.DBNull.Value) &&
         (Ds.Tables[Ds.Tables.Count - 1].Rows[0]["CantidadTarimas"].ToString().Trim().Length > 0) &&
         (Int32.Parse(Ds.Tables[Ds.Tables.Count - 1].Rows[0]["CantidadTarimas"].ToString().Trim()) > 0)
      ;
      return Resultado;
   }

   public int ID_OrdenProduccion { get => _ID_OrdenProduccion; set => _ID_OrdenProduccion = value; }
   public string ID_Incidencia { get => _ID_Incidencia; set => _ID_Incidencia = value; }
   public int ID_Procedimiento { get => _ID_Procedimiento; set => _ID_Procedimiento = value; }
   public int ID_Estatus { get => _ID_Estatus; set => _ID_Estatus = value; }
   public int ID_PersonaUsuario { get => _ID_PersonaUsuario; set => _ID_PersonaUsuario = value; }
   public string Opr_Referencia { get => _Opr_Referencia; set => _Opr_Referencia = value; }
   public DateTime Opr_FechaInicioProduccion { get => _Opr_FechaInicioProduccion; set => _Opr_FechaInicioProduccion = value; }
   public DateTime Opr_FechaTerminoProduccion { get => _Opr_FechaTerminoProduccion; set => _Opr_FechaTerminoProduccion = value; }
   public string Opr_Observaciones { get => _Opr_Observaciones; set => _Opr_Observaciones = value; }
   public DateTime FechaInicioConsulta { get => _FechaInicioConsulta; set => _FechaInicioConsulta = value; }
   public DateTime FechaTerminoConsulta { get => _FechaTerminoConsulta; set => _FechaTerminoConsulta = value; }
   public int ID_OrdenProduccionDetalle { get => _ID_OrdenProduccionDetalle; set => _ID_OrdenProduccionDetalle = value; }
   public int ID_Producto { get => _ID_Producto; set => _ID_Producto = value; }
   public int Opd_Cantidad { get => _Opd_Cantidad; set => _Opd_Cantidad = value; }
   public int Opd_CantidadCajas { get => _Opd_CantidadCajas; set => _Opd_CantidadCajas = value; }
   public string Opd_Gtin14Case { get => _Opd_Gtin14Case; set => _Opd_Gtin14Case = value; }
   public string Opd_Gtin12 { get => _Opd_Gtin12; set => _Opd_Gtin12 = value; }
   public string Opd_PesoEnG { get => _Opd_PesoEnG; set => _Opd_PesoEnG = value; }
   public int Opd_MuestreoEnLineaPorcentaje { get => _Opd_MuestreoEnLineaPorcentaje; set => _Opd_MuestreoEnLineaPorcentaje = value; }
   public int Opd_MuestreoFueraLineaPorcentaje { get => _Opd_MuestreoFueraLineaPorcentaje; set => _Opd_MuestreoFueraLineaPorcentaje = value; }
   public int ID_OrdenProduccionEstacionProduccion { get => _ID_OrdenProduccionEstacionProduccion; set => _ID_OrdenProduccionEstacionProduccion = value; }
   public int Ope_Porcentaje { get => _Ope_Porcentaje; set => _Ope_Porcentaje = value; }
   public int Ope_CantidadTarimas { get => _Ope_CantidadTarimas; set => _Ope_CantidadTarimas = value; }
   public int ID_EstacionProduccion { get => _ID_EstacionProduccion; set => _ID_EstacionProduccion = value; }
   public int ID_OrdenProduccionTarima { get => _ID_OrdenProduccionTarima; set => _ID_OrdenProduccionTarima = value; }
   public int ID_DespejeLineaConcepto { get => _ID_DespejeLineaConcepto; set => _ID_DespejeLineaConcepto = value; }
   public int ID_OrdenProduccionSuministro { get => _ID_OrdenProduccionSuministro; set => _ID_OrdenProduccionSuministro = value; }
   public string DataBase { get => _DataBase; set => _DataBase = value; }
   public DataSet Resultado { get => _Resultado; set => _Resultado = value; }
   public Boolean lanzarExcepciones { get => _lanzarExcepciones; set => _lanzarExcepciones = value; }
   public String MensajeDeResultado { get => _MensajeDeResultado; set => _MensajeDeResultado = value; }
   public string Opd_Unidades { get => _Opd_Unidades; set => _Opd_Unidades = value; }
   public string Opd_ConsumerCommodity { get => _Opd_ConsumerCommodity; set => _Opd_ConsumerCommodity = value; }
   public int Opd_MaximaDuracionLoteDias { get => _Opd_MaximaDuracionLoteDias; set => _Opd_MaximaDuracionLoteDias = value; }
   public int Opd_PiezasPorPersonaPorDia { get => _Opd_PiezasPorPersonaPorDia; set => _Opd_PiezasPorPersonaPorDia = value; }
   public string Sentencia { get => _Sentencia; set => _Sentencia = value; }
   /// <summary>
   /// Not cached: every read runs the header query again with the current filter properties and
   /// replaces Sentencia.
   /// </summary>
   public Boolean EnEjecucion { get => OPEnEjecucion(); private set { } }
   public DateTime Odl_FechaDespejeLinea { get => _Odl_FechaDespejeLinea; set => _Odl_FechaDespejeLinea = value; }
   public string Opd_FechaCaducidad { get => _Opd_FechaCaducidad; set => _Opd_FechaCaducidad = value; }
}
