/*
 * Builds and runs the SQL statements behind inbound warehouse orders (entradas): the order header,
 * its detail lines, per-line nonconformities, pallet and carton labels, and the step that posts
 * stock into inventory. Callers set the public properties, pick a database through BasedeDatos,
 * then call one method. That method concatenates the properties into a stored-procedure call and
 * runs it through the per-instance DataAccess object. It reads success or an error code from the
 * first or last result table. Most write methods then record the statement in the log through
 * BitacoraEntradas. After posting, some paths email an HTML summary or send an XML message to an
 * external interface inside a transaction they commit or roll back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using MELVIFEN.wmsClases;
namespace Fletera
{
    /// <summary>
    /// Holds the state of one inbound order and its current detail line at once, so one instance is
    /// filled, saved and reused across calls. Header fields and detail fields live side by side and
    /// many methods read both.
    /// </summary>
    public class clsMELVIFEN_prc_OrdenEntrada:clsMELVIFEN_ClaseBase
    {
        #region PARAMETROS

        /* CABECERO ORDEN ENTRADA */
        private string lSt_ID_Incidencia;
        /// <summary>
        /// Header strings that default to null are inserted through EscapaSql, which keeps null as
        /// null; concatenating null into the quoted literal gives an empty '' value in the SQL
        /// text.
        /// </summary>
        private string lSt_Oen_Orden = null;
        private string lSt_Oen_Referencia = null;
        private string lSt_Oen_Job = null;
        private string lSt_Oen_PackingList = null;
        private string lSt_Oen_PedimentoAmericano = null;
        private string lSt_Oen_Pedimento = null;
        private string lSt_Oen_Observaciones = null;
        private string lSt_Oen_Documento = null;
        private string lSt_Oen_NumeroControl = null;
        private string lSt_Oen_Factura = null;
        private string lSt_Oen_SalesOrdeNumber = null;
        private string lSt_Oen_GuiaAmericana = null;
        private string lSt_Oen_NumeroRemolque = null;
        /// <summary>
        /// These two start as empty strings rather than null and are concatenated without escaping,
        /// so they reach the header procedures as '' when unset.
        /// </summary>
        private string lSt_Oen_GuiaMaster = "";
        private string lSt_Oen_GuiaHouse = "";

        /// <summary>
        /// Stays 0 until a header save creates the order. GuardaOrdenEntrada and
        /// GuardaOrdenEntradaCIL treat 0 as "new" and read the generated key back from the result.
        /// </summary>
        private Int64 lLng_ID_OrdenEntrada = 0;
        private float lFl_Oen_ValorFactura;
        private float lFl_Oen_TipoCambio;
        private float lFl_Oen_CostoTotalFlete;
        private float lFl_Oen_PesoNetoTotal;
        private float lFl_Oen_PesoBrutoTotal;
        private DateTime lDt_Oen_FechaRegistro;
        /// <summary>
        /// Dates that are never set stay at this 1900 default and are sent formatted as '19000101'
        /// in the header save.
        /// </summary>
        private DateTime lDt_Oen_FechaFactura = DateTime.Parse("1900/01/01");
        private DateTime lDt_Oen_FechaLlegadaMexico = DateTime.Parse("1900/01/01");
        private DateTime lDt_Oen_FechaSalidaMexico = DateTime.Parse("1900/01/01");
        private DateTime lDt_Oen_FechaLlegadaAlmacen = DateTime.Parse("1900/01/01");
        private DateTime lDt_Oen_FechaPedimento = DateTime.Parse("1900/01/01");
        private int lIn_ID_Procedimiento;
        private int lIn_ID_PersonaEntidad;
        private int lIn_ID_PersonaUsuario ;
        private int lIn_ID_Estatus;
        private int lIn_ID_EntidadNegocioProveedor = 0;
        private int lIn_ID_EntidadNegocioCliente;
        private int lIn_ID_Transportista;
        private int lIn_ID_DivisaFlete;
        private int lIn_ID_TipoEnvio;
        private int lIn_ID_Moneda;
        private int lIn_ID_UnidadMedidaPesoNeto;
        private int lIn_ID_UnidadMedidaPesoBruto;
        private int lIn_Oen_Incoterm;
        private int lIn_Aduana=0;
        private int lIn_Oen_Compex;
        /// <summary>
        /// Starts at -1; the shown code only exposes it through the ID_Proveedor property and no
        /// shown statement sends it.
        /// </summary>
        private int m_ID_Proveedor = -1;
        private int lIn_EntidadRelacionada = 0;
        /// <summary>
        /// Sent as-is, so an unset value reaches the header procedure as -1.
        /// </summary>
        private int m_id_MaterialPeligroso = -1;
        private int m_NoBultos = 0;
        private string m_Sello = "";
        private int lIn_ID_InconformidadCIL = 0;
        private int lIn_ID_Inconformidad = 0;
        private int lIn_Id_OrdenEntradaDetalleInconformidad = 0;
        /// <summary>
        /// Day and month are both 1 here, so the result is the same whichever day/month order the
        /// current culture parses.
        /// </summary>
        private DateTime lDt_Oen_FechaEmbarque = DateTime.Parse("01/01/1900");
        private float lFl_Oed_CantidadUnidaVenta = 0;
        private int Lin_IdEstado = 0;
        private int lIn_ID_EntidadNegocioProveedoretalle = 0;
        private int lin_ID_Ingeniero = 0;

        /* DETALLE ORDEN ENTRADA */
        private long lLo_ID_OrdenEntrada;
        private long lLo_ID_OrdenEntradaDetalle = 0;
        private long lLo_ID_OrdenEntradaDetallePadre;
        private long lLo_ID_Producto;
        private long lLo_ID_ProductoKit;
        private string lSt_ID_Localidad;
        private string lSt_ID_Pais;
        private string lSt_Oed_Lote;
        private string lSt_Oed_Serie;
        private string lSt_Oed_SerieKit;
        private string lSt_Oed_SerieFabrica;
        private string lSt_Oed_Tarima = "";
        /// <summary>
        /// Defaults to null and GuardaOrdenEntradaDetalle calls ToString on it while building its
        /// statement, so it must be assigned before that call. A successful detail save overwrites
        /// it with the TarimaFH column returned by the procedure when that column exists.
        /// </summary>
        public string oed_TarimaFH { get; set; }
        private string lSt_Oed_NOM;
        private string lSt_Oed_Pedimento;
        private string lSt_Oed_PedimentoAduana;
        private string lSt_oed_PO;
        private string lSt_oed_SalesOrder;
        /// <summary>
        /// The "0" default is what ConsultaOrdenEntradaDetalle sends as the product key when the
        /// caller sets nothing.
        /// </summary>
        private string lSt_ClaveProducto = "0";
        private string lSt_Oed_ProductoKit = "";
        private string lSt_Oed_Carton= "";
        private string lSt_Oed_Proyecto = "";
        private decimal lDc_Oed_PesoBruto;
        private decimal lDc_Oed_PesoNeto;
        private decimal ldc_Oed_Peso;
        private decimal ldc_Oed_PrecioUnitarioCompra;
        private decimal ldc_Oed_PrecioUnitarioVenta;
        private DateTime  lDt_Oed_FechaFabricacion;
        private DateTime lDt_Oed_FechaCaducidad;
        private DateTime lDt_Oed_FechaAntiguedad;
        private DateTime lDt_Oed_FeStringegistro;
        private DateTime lDt_Oed_FechaAfectacionInventario;
        private DateTime lDt_Oed_PedimentoFecha;
        private float lFl_Oed_CantidadAsn;
        /// <summary>
        /// Detail quantities are floats and are written into the statement with ToString, so the
        /// text form follows the current culture.
        /// </summary>
        private float lFl_Oed_CantidadRecibida=0;
        private float lFl_Oed_CantidadDisponible;
        private float lFl_Oed_CantidadApartada;
        private int Lin_ID_Estatus;
        private int Lin_ID_Almacen;
        private int Lin_ID_UnidadMedida;
        private int Lin_ID_PersonaUsuario;
        private int Lin_ID_UnidadMedidaPesoBruto;
        private int Lin_ID_UnidadMedidaPesoNeto;
        private int Lin_Oed_SecuenciaFactura;
        private int lIn_ID_ProductoPresentacion;


        /// <summary>
        /// Receives the error code and description of the last failing call. Most methods assign it
        /// on every path, but some branches return without touching it.
        /// </summary>
        private string lSt_Error_OrdenEntrada = "";
        private string lSt_FechaInicio = "";
        private string lSt_FechaTermino = "";
        private string lSt_EstatusEntrada = "";
        private string lSt_Busqueda = "";
        /// <summary>
        /// Concatenated straight into the detail query, so it reaches SQL as the text True or
        /// False.
        /// </summary>
        private bool lBol_MostrarSoloCantidadRecibida = false;

        private int lI_ID_Roll;
        private int lI_ID_Menu;
        /// <summary>
        /// Text status written to the log: "0" on success, "1" on failure, or the error code the
        /// procedure returned.
        /// </summary>
        private string lI_EstatusBitacora;

        /// <summary>
        /// One DataAccess per instance. Every method resets its DataBase from BasedeDatos before
        /// running, so changing BasedeDatos between calls redirects the next query.
        /// </summary>
        private DataAccess loData = new DataAccess();
        clsFH_Cat_Procedimiento loProcedimiento = new clsFH_Cat_Procedimiento();
        clsMELVIFEN_Bitacora oBitacora = new clsMELVIFEN_Bitacora();
        ClsUtilities loUtils = new ClsUtilities();
        clsMELVIFEN_Cat_Producto lo_Producto = new clsMELVIFEN_Cat_Producto();
        /// <summary>
        /// Instance-wide result flag used by the save methods. ElminaPartida and AfectaPartida
        /// declare a local of the same name that hides it, so those two never change this field.
        /// </summary>
        private bool lb_Retorno = false;
        /// <summary>
        /// Shared result holder. Most query methods pass it by ref to GetData and return this same
        /// field. After any later call the field holds that call's result, so callers should keep
        /// the returned reference instead of reading the field.
        /// </summary>
        System.Data.DataSet lds_Ordenentrada ;
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Does nothing beyond field initialisers; all inputs come in through properties.
        /// </summary>
        public clsMELVIFEN_prc_OrdenEntrada()
        {

        }
        #endregion

        #region MÉTODOS
        #region METODOS DE DATOS

     
        /// <summary>
        /// EditaOrdeneEntradaDetalleIncoformidades
        /// </summary>
        /// <returns></returns>
        public System.Data.DataSet EditaOrdeneEntradaDetalleIncoformidades()
        {
            // Uses a fresh local DataSet, so this result is not replaced by later calls that reuse
            // the shared lds_Ordenentrada.
            System.Data.DataSet ldsOrdenEntradaDetallaInconfoemidad= new System.Data.DataSet();
            loData.DataBase = BasedeDatos;
            // Passes the escaped ticket id and the current detail line id as positional arguments
            // to the nonconformity query.
            loData.Sentencia = "exec sp_MELVIFEN_OrdenentradaDetalleInconformidadConsulta '" + EscapaSql(ID_Incidencia) + "'," + ID_OrdenEntradaDetalle.ToString();
            loData.GetData(ref ldsOrdenEntradaDetallaInconfoemidad);
            return ldsOrdenEntradaDetallaInconfoemidad;
        }

        /// <summary>
        /// MuestraAgrupamiento
        /// </summary>
        /// <returns></returns>
        public System.Data.DataSet MuestraAgrupamiento()
        {
            loData.DataBase = BasedeDatos;
            // The second argument is always an empty string, so only the ticket id varies.
            loData.Sentencia = "sp_MELVIFEN_OrdenEntradaAgrupamiento '" + EscapaSql(ID_Incidencia) + "',''";
            loData.GetData(ref lds_Ordenentrada);
            return lds_Ordenentrada;
        }



        public System.Data.DataSet ConsultaAgrupamiento()
        {
            loData.DataBase = BasedeDatos;
            // Asks the detail procedure for the 'Detalle' view of the whole ticket, with product
            // key '0' and the current Oed_Lote in the fifth position. ConsultaOrdenEntradaDetalle
            // fills that fifth position with the pallet instead.
            loData.Sentencia = "Sp_MELVIFEN_OrdenEntradaDetConsulta '" + EscapaSql(ID_Incidencia) + "','0',"+"'Detalle'" +",'','"+ Oed_Lote + "'";
            loData.GetData(ref lds_Ordenentrada);
            return lds_Ordenentrada;
        }


        /// <summary>
        /// ConsultaOrdenesEntradaxIncidencia
        /// </summary>
        /// <returns></returns>
        public System.Data.DataSet ConsultaOrdenesEntradaxIncidencia()
        {
            loData.DataBase = BasedeDatos;
            // Returns every header row for the ticket, joined to the client name, warehouse
            // description (ALMACEN) and procedure name (Procedimiento). Left joins keep the header
            // even when those lookups find nothing. EnviaNotificacionEntradaAfectada reads the
            // ALMACEN, oen_referencia and procedimiento columns from this result.
            loData.Sentencia = "select oen.*,Ene_RazonSocial,alm_descripcion ALMACEN,PR.Pro_Nombre Procedimiento";
            loData.Sentencia += " from melvifen_ordenentrada  oen with (nolock) ";
            loData.Sentencia += " left outer join MELVIFEN_EntidadNegocio en with (nolock) on en.ID_EntidadNegocio=oen.ID_EntidadNegocioCliente ";
            loData.Sentencia += " left outer join MELVIFEN_Almacen AL with (nolock) on oen.ID_Almacen=AL.ID_Almacen ";
            loData.Sentencia += " left outer join MELVIFEN_Procedimiento PR with (nolock) on oen.ID_Procedimiento=PR.ID_Procedimiento ";
            // The ticket is the only filter, so a ticket with several headers returns several
            // rows.
            loData.Sentencia +=  " where id_incidencia='" + EscapaSql(ID_Incidencia) + "'";
            loData.GetData(ref lds_Ordenentrada);
            return lds_Ordenentrada;
        }

        /// <summary>
        /// ConsultaProductosAgrupadoOrdenesEntrada
        /// </summary>
        /// <returns></returns>
        public System.Data.DataSet ConsultaProductosAgrupadoOrdenesEntrada()
        {
            loData.DataBase = BasedeDatos;
            // Takes only the ticket id and returns the detail grouped by the procedure.
            loData.Sentencia = "sp_MELVIFEN_ConsultaOrdEntDetalleAgrupado '" + EscapaSql(ID_Incidencia) + "'";
            loData.GetData(ref lds_Ordenentrada);
            return lds_Ordenentrada;
        
        }

        /// <summary>
        /// ConsultaOrdenesEntradaConDisponible
        /// </summary>
        /// <returns></returns>
        public System.Data.DataSet ConsultaOrdenesEntradaConDisponible()
        {
            loData.DataBase = BasedeDatos;
            // Runs without arguments and so does not depend on any property except BasedeDatos.
            loData.Sentencia = "sp_MELVIFEN_OrdenEntrada_TicketsConDisponible";
            loData.GetData(ref lds_Ordenentrada);
            return lds_Ordenentrada;
        }

        /// <summary>
        /// ConsultaOrdenesEntrada
        /// </summary>
        /// <returns></returns>
        public System.Data.DataSet ConsultaOrdenesEntrada()
        {
            loData.DataBase = BasedeDatos;
            // Positional header search: order id (0 when unset), escaped reference, the start and
            // end date strings exactly as the caller formatted them, status, an empty slot, the
            // user and the role. The overload that takes tipo adds one more argument.
            loData.Sentencia = "sp_MELVIFEN_OrdenEntradaCabConsulta " +
                ID_OrdenEntrada.ToString() + ", '" +
                EscapaSql(Oen_Referencia) + "','" +
                EscapaSql(FechaInicio) + "','" +
                EscapaSql(FechaTermino) + "','" +
                ID_Estatus.ToString() + "','',"+
                ID_PersonaUsuario.ToString()+","+
                ID_Roll.ToString();

                loData.GetData(ref lds_Ordenentrada);

            return lds_Ordenentrada;

        }

        public System.Data.DataSet ConsultaOrdenEntradaDetalle(bool Detallado)
        {
            loData.DataBase = BasedeDatos;
            // Detallado picks the 'Detalle' view or an empty view name. The culture 'es-MX' is
            // fixed. Pallet, detail id and the boolean filter follow, with the boolean rendered as
            // True/False.
            loData.Sentencia = "Sp_MELVIFEN_OrdenEntradaDetConsulta '" + EscapaSql(ID_Incidencia) + "','" + ClaveProducto + "'," + (Detallado ? "'Detalle'" : "''") + ",'es-MX','" + Oed_Tarima + "'," + ID_OrdenEntradaDetalle.ToString() + "," + MostrarSoloCantidadRecibida;
            loData.GetData(ref lds_Ordenentrada);
            return lds_Ordenentrada;
        }
        public System.Data.DataSet ConsultaTarimaPorTicket()
        {
            loData.DataBase = BasedeDatos;
                // Pallet label data uses named parameters. ID_Incidencia and Oed_Tarima are
                // trimmed, so both must be non-null.
                loData.Sentencia = "Exec sp_MELVIFEN_Rpt_EtiquetaTarima "
                                 + "@id_incidencia = '" + ID_Incidencia.ToString().Trim() +"'"
                                 + ", @Tarima = '" + Oed_Tarima.ToString().Trim() + "'";

            loData.GetData(ref lds_Ordenentrada);
            return lds_Ordenentrada;
        }

        public System.Data.DataSet ConsultaTarimaPorTicketElverix()
        {
            loData.DataBase = BasedeDatos;
            // Same label procedure as ConsultaTarimaPorTicket plus a purchase-order filter, so
            // Oed_PO must also be non-null.
            loData.Sentencia = "Exec sp_MELVIFEN_Rpt_EtiquetaTarima "
                             + "@id_incidencia = '" + ID_Incidencia.ToString().Trim() + "'"
                             + ", @Tarima = '" + Oed_Tarima.ToString().Trim() + "'"
                             + ", @Oed_PO = '" + Oed_PO.ToString().Trim() + "'";

            loData.GetData(ref lds_Ordenentrada);
            return lds_Ordenentrada;
        }

        public System.Data.DataSet ConsultaCartonPorTicket()
        {
            loData.DataBase = BasedeDatos;
                // Carton label: ticket, pallet and carton, each trimmed. Oed_Carton defaults to ""
                // and so is safe to leave unset.
                loData.Sentencia = "Exec sp_MELVIFEN_Rpt_EtiquetaCarton "
                                 + "@id_incidencia = '" + ID_Incidencia.ToString().Trim() + "'"
                                 + ", @Tarima = '" + Oed_Tarima.ToString().Trim() + "'"
                                 + ", @Carton = '" + Oed_Carton.ToString().Trim() + "'";

            loData.GetData(ref lds_Ordenentrada);
            return lds_Ordenentrada;
        }

        public bool ElminaPartida()
        {
            // Local flag. The instance field of the same name is left as it was.
            bool lb_Retorno = false;

            loData.DataBase = BasedeDatos;
            // Deletes one detail line, identified by ticket, product and detail id together.
            loData.Sentencia = "Exec sp_MELVIFEN_BorraOrdenEntradaDet "
                             + "@id_incidencia = '" + ID_Incidencia.ToString().Trim() + "'"
                             + ", @id_producto = " + ID_Producto.ToString() +""
                             + ", @id_ordenentradadetalle = "+ ID_OrdenEntradaDetalle.ToString().Trim() + "";
        try
        {
                loData.GetData(ref lds_Ordenentrada);

                // An Error value above 0 is turned into an exception carrying the procedure's
                // Descripcion, so the catch below becomes the single failure path. Zero or a
                // negative value counts as success. A missing row or a non-numeric value also
                // lands in the catch.
                if (int.Parse(lds_Ordenentrada.Tables[0].Rows[0]["Error"].ToString()) > 0)
                {
                    throw new System.InvalidProgramException(lds_Ordenentrada.Tables[0].Rows[0]["Descripcion"].ToString().Trim());
                }
                // On success Error_OrdenEntrada holds the returned code itself, typically "0", not
                // an empty string.
                Error_OrdenEntrada = lds_Ordenentrada.Tables[0].Rows[0]["Error"].ToString();
                lb_Retorno = true;
            }
            catch (System.Exception ex)
            {
                lb_Retorno = false;
                Error_OrdenEntrada = ex.Message;
            }
        return lb_Retorno;
        }

        public bool AfectaPartida()
        {
            loData.DataBase = BasedeDatos;
            
            bool lb_Retorno = false;
            // Posts one detail line. Only the detail id and the acting user are sent.
            loData.Sentencia = "sp_MELVIFEN_OrdenEntradaDetAfectaPartida " +
                                ID_OrdenEntradaDetalle.ToString() + "," +
                                ID_PersonaUsuario.ToString();

        try
        {                
                // Correo de notificación de entrada afectada
                string Destinatarios;
                string  MensajeHtml;

                loData.GetData(ref lds_Ordenentrada);

                // When the first table has no rows, none of the branches below run and the method
                // returns false without setting Error_OrdenEntrada.
                if (lds_Ordenentrada.Tables[0].Rows.Count > 0)
                {
                    // A single result table means an error or status report. More than one table
                    // means the line was posted and the last table says whether the whole ticket
                    // is now affected.
                    if (lds_Ordenentrada.Tables.Count == 1)
                    {
                        // An empty or whitespace ErrorAfectaPartida value counts as success. A
                        // numeric value above 0 is a failure shown as "No. de error:
                        // <code><br><Descripcion>". A non-numeric value throws and lands in the
                        // catch.
                        if (lds_Ordenentrada.Tables[0].Rows[0]["ErrorAfectaPartida"].ToString().Trim().Length > 0)
                        {
                            if (lds_Ordenentrada.Tables[0].Rows[0]["ErrorAfectaPartida"] != null)
                            {
                                if (int.Parse(lds_Ordenentrada.Tables[0].Rows[0]["ErrorAfectaPartida"].ToString()) > 0)
                                {
                                    Error_OrdenEntrada = "No. de error: " + lds_Ordenentrada.Tables[0].Rows[0]["ErrorAfectaPartida"].ToString().Trim() + "<br>" + lds_Ordenentrada.Tables[0].Rows[0]["Descripcion"].ToString().Trim();
                                    lb_Retorno = false;
                                }
                                else
                                {
                                    Error_OrdenEntrada = "";
                                    lb_Retorno = true;
                                }
                            }
                            else
                            {
                                Error_OrdenEntrada = "";
                                lb_Retorno = true;
                            }
                        }
                        else
                        {
                            Error_OrdenEntrada = "";
                            lb_Retorno = true;
                        }
                    }
                    else
                    {
                        // Only when the last table's TicketAfectado equals 1 is a notification
                        // sent. Any other value still returns success without an email.
                        if (int.Parse(lds_Ordenentrada.Tables[lds_Ordenentrada.Tables.Count-1].Rows[0]["TicketAfectado"].ToString()) == 1)
                        {
                            Destinatarios = "";


                            // The recipients come from the parameter table. This query replaces
                            // the contents of the shared lds_Ordenentrada.
                            loData.Sentencia = "select pag_valor from melvifen_gestionparametro where pag_parametro='ID_CorreosNotificacionEntrada'";
                            loData.GetData(ref lds_Ordenentrada);

                            // With no recipients row configured, the method returns true at once.
                            // This skips the EstatusBitacora update and the BitacoraEntradas call
                            // at the end.
                            if (lds_Ordenentrada.Tables[0].Rows.Count == 0)
                            {
                                Error_OrdenEntrada = "";
                                return true;
                            }

                            // Only the first row's pag_valor is used as the recipient list.
                            Destinatarios = lds_Ordenentrada.Tables[0].Rows[0]["pag_valor"].ToString();

                            // Chooses the notification by exact database name. The listed database
                            // gets the compact summary built inline. Every other database gets
                            // EnviaNotificacionEntradaAfectada, which also filters by warehouse.
                            switch (BasedeDatos)
                            {
                                case "FH_RENVEVEL":
                                    // Aggregates the ticket's detail lines, grouped by invoice,
                                    // document, reference, client and warehouse. Only Almacen and
                                    // Factura from the first group are put into the message below.
                                    loData.Sentencia = "select SUM(oed_cantidadrecibida) Cantidadrecibida,SUM(isnull(Oed_CantidadAsn,0)) CantidadEsperada,isnull(oe.Oen_Factura,'') Factura, isnull(oe.Oen_Documento,'') oen_Documento, isnull(oe.Oen_Referencia,'') Oen_Referencia, isnull(Ene_RazonSocial  ,'') Cliente,";
                                    loData.Sentencia += " rtrim(Alm_Descripcion) Almacen";
                                    loData.Sentencia += " from MELVIFEN_OrdenEntradaDetalle oed";
                                    loData.Sentencia += " inner join MELVIFEN_OrdenEntrada oe on oed.ID_Incidencia =oe.ID_Incidencia ";
                                    loData.Sentencia += " left outer join MELVIFEN_EntidadNegocio en on en.ID_EntidadNegocio =oed.ID_EntidadNegociocliente";
                                    loData.Sentencia += " inner join MELVIFEN_Almacen a on a.ID_Almacen =oed.ID_Almacen ";
                                    loData.Sentencia += " where oed.ID_Incidencia='" + EscapaSql(ID_Incidencia) + "'";
                                    loData.Sentencia += " group by oe.Oen_Factura,oe.Oen_Documento,oe.Oen_Referencia,Ene_RazonSocial,Alm_Descripcion";

                                    loData.GetData(ref lds_Ordenentrada);

                                    if (lds_Ordenentrada.Tables[0].Rows.Count > 0)
                                    {
                                        // When the aggregate query returns no rows, no email is
                                        // sent and the method still reports success.
                                        MensajeHtml = "<HTML><BODY><Table>";
                                        MensajeHtml += "<tr><td><font face='Tahoma' Size=2>Ticket:</font></td><td><font face='Tahoma' Size=2>" + ID_Incidencia + "</Font></td></tr>";
                                        MensajeHtml += "<tr><td>&nbsp;</td><td>&nbsp;</td></tr>";
                                        MensajeHtml += "<tr><td><font face='Tahoma' Size=2>Entidad:</font></td><td><font face='Tahoma' Size=2>" + BasedeDatos + "</Font></td></tr>";
                                        MensajeHtml += "<tr><td><font face='Tahoma' Size=2>Almacen:</font></td><td><font face='Tahoma' Size=2>" + lds_Ordenentrada.Tables[0].Rows[0]["Almacen"].ToString() + "</Font></td></tr>";
                                        MensajeHtml += "<tr><td><font face='Tahoma' Size=2>Identificador:</font></td><td><font face='Tahoma' Size=2>" + lds_Ordenentrada.Tables[0].Rows[0]["Factura"].ToString() + "</Font></td></tr>";
                                        MensajeHtml += "<tr><td><font face='Tahoma' Size=2>Servicio:</font></td><td><font face='Tahoma' Size=2>Entrada a Almacen</Font></td></tr>";
                                        MensajeHtml += "<tr><td><font face='Tahoma' Size=2>Proceso:</font></td><td><font face='Tahoma' Size=2>Pick</Font></td></tr>";
                                        MensajeHtml += "<tr><td>&nbsp;</td><td>&nbsp;</td></tr>";
                                        MensajeHtml += "<tr><td><font face='Tahoma' Size=2>Codigo de alerta</font></td><td><font face='Tahoma' Size=2>WMS</font></td></tr>";
                                        MensajeHtml += "</Table></BODY></HTML>";
                                        // The subject repeats the database label and the ticket
                                        // id. The body is the small fixed-font table assembled
                                        // above.
                                        loUtils.EnviaNotificacion(BasedeDatos, Destinatarios, "Administrador de Servicios MELVIFEN.   FH_RENVEVEL   Ticket " + ID_Incidencia + " Orden de Entrada", MensajeHtml);
                                    }


                                    break;
                                // Any database not matched above goes through the
                                // warehouse-filtered notification, which requires at least one
                                // header row for the ticket.
                                default:
                                    EnviaNotificacionEntradaAfectada();
                                    break;

                            }
                        }
                        // Reached for every multi-table result, whether or not an email went out.
                        Error_OrdenEntrada = "";
                        lb_Retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Error_OrdenEntrada = ex.Message;
                lb_Retorno = false;
            }
        // Maps the outcome to the log status text: "0" for success and "1" for failure.
        if (lb_Retorno)
        {
        EstatusBitacora = "0";
        }
        else
        EstatusBitacora = "1";
        
        // The log records loData.Sentencia as it stands now. After a notification this is the last
        // query the notification ran, not the posting call.
        BitacoraEntradas();
            return lb_Retorno;
        }


      
        #endregion METODOS DE DATOS

        #region MÉTODOS PARA CONSUMO DE DATOS

        public bool GuardaOrdenEntrada()
        {
            loData.DataBase = BasedeDatos;
            // Saves the order header with named parameters. Client, freight currency, shipping
            // type and customs key are always sent as null. The dates use yyyyMMdd, except arrival
            // at the warehouse, which also carries HH:mm (the 1900 default becomes '19000101
            // 00:00'). Numeric properties are written with ToString, and most free-text fields are
            // escaped.
            loData.Sentencia = "sp_MELVIFEN_OrdenentradaCabEdit " +
                "@id_incidencia='" + EscapaSql(ID_Incidencia) + "'," +
                "@id_procedimiento=" + ID_Procedimiento + "," +
                "@id_personaEntidad=" + ID_PersonaEntidad.ToString() + "," +
                "@id_personaUsuario=" + ID_PersonaUsuario.ToString() + "," +
                "@id_Estatus=" + ID_Estatus.ToString() +
                ",@id_entidadnegocioCliente=null" +
                ",@id_entidadNegocioProveedor=" + ID_EntidadNegocioProveedor.ToString() +
                ",@id_Transportista=" + ID_Transportista.ToString() +
                ",@id_DivisaFlete=null" +
                ",@id_tipoEnvio=null" +
                ",@id_moneda=" + ID_Moneda.ToString() +
                ",@id_unidadMedidaPesoNeto=" + ID_UnidadMedidaPesoNeto.ToString() +
                ",@id_unidadMedidaPesoBruto=" + ID_UnidadMedidaPesoBruto.ToString() +
                ",@Oen_Referencia='" + EscapaSql(Oen_Referencia) + "'" +
                ",@Oen_Job='" + EscapaSql(Oen_Job) + "'" +
                ",@Oen_PackingList='" + EscapaSql(Oen_PackingList) + "'" +
                ",@Oen_PedimentoAmericano='" + EscapaSql(Oen_PedimentoAmericano) + "'" +
                ",@Oen_Pedimento='" + EscapaSql(Oen_Pedimento) + "'" +
                ",@Oen_Observaciones='" + EscapaSql(Oen_Observaciones) + "'" +
                ",@Oen_Documento='" + EscapaSql(Oen_Documento) + "'" +
                ",@Oen_NumeroControl='" + EscapaSql(Oen_NumeroControl) + "'" +
                ",@Oen_FechaFactura='" + String.Format("{0:yyyyMMdd}", Oen_FechaFactura) + "'" +
                ",@Oen_ValorFactura=" + Oen_ValorFactura.ToString() +
                ",@Oen_FechaLlegadaMexico='" + String.Format("{0:yyyyMMdd}", Oen_FechaLlegadaMexico) + "'" +

                ",@Oen_Incoterm=" + Oen_Incoterm.ToString() +
                ",@Oen_SalesOrdeNumber='" + Oen_SalesOrdeNumber + "'" +
                ",@Oen_TipoCambio=" + Oen_TipoCambio.ToString() +
                ",@Oen_CostoTotalFlete=" + Oen_CostoTotalFlete.ToString() +
                ",@Oen_PesoNetoTotal=" + Oen_PesoNetoTotal.ToString() +
                ",@Oen_PesoBrutoTotal=" + Oen_PesoBrutoTotal.ToString() +
                ",@Oen_GuiaAmericana='" + Oen_GuiaAmericana + "'" +
                ",@Oen_Compex=" + Oen_Compex.ToString() +
                ",@Oen_NumeroRemolque='" + Oen_NumeroRemolque + "'" +
                ",@id_aduana=" + ID_Aduana.ToString() +
                ",@oen_factura='" + Oen_Factura + "'"+
                ",@mostrarresultado=1" +
                ",@oen_FEchapedimento='" + String.Format("{0:yyyyMMdd}", oen_Fechapedimento) + "'" +
                ",@Oen_FechaLlegadaAlmacen='" + String.Format("{0:yyyyMMdd HH:mm}", Oen_FechaLlegadaAlmacen) + "'"+
                ",@Oen_FechaEmbarque='" + String.Format("{0:yyyyMMdd}", Oen_FechaEmbarque) + "'"+
                ",@id_estado=" + ID_Estado.ToString() + ""+
                ",@Oen_ClavePedimento=null" +
                ",@Oen_Sello='" + Sello + "'" +
                ",";

            // The previous segment ends with a comma, so these appends start directly with the
            // next parameter name.
            loData.Sentencia += "@oen_GuiaMaster='" + Oen_GuiaMaster + "'";
            loData.Sentencia += ",@oen_GuiaHouse='" + Oen_GuiaHouse + "'";
            loData.Sentencia += ",@id_MaterialPeligroso=" + id_MaterialPeligroso + "";
            loData.Sentencia += ",@oen_bultos=" + oen_Bultos.ToString();
            loData.Sentencia += ",@Oen_FechaSalidaMexico ='" + String.Format("{0:yyyyMMdd}", Oen_FechaSalidaMexico) + "'";
            // Only the exact value -1 becomes SQL null. The default 0 is sent as 0.
            loData.Sentencia += ",@id_EntidadRelacionada=" + (ID_EntidadRelacionada.ToString().Trim()=="-1"?"null":ID_EntidadRelacionada.ToString()) + "";


            // Two exact database names also receive the warehouse id. All others omit the
            // parameter.
            if (BasedeDatos == "FH_HOLSTER" || BasedeDatos == "FH_HOLSTER_V2")
            {
                loData.Sentencia += ", @ID_Almacen = " + ID_Almacen;
            }

            try
            {
                // Appends the optional reception-ticket parameter built by validarParametro after
                // a comma. The result then passes through the base-class RemoverUltimaComa helper
                // before execution.
                loData.Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa(loData.Sentencia + "," + validarParametro("@ID_IncidenciaOrdenRecepcion", ID_IncidenciaRecepcion, true));
                loData.GetData(ref lds_Ordenentrada);
                // For a new header the generated ticket and order id are read from the last result
                // table. This runs before the error check, so a failing result without those
                // columns throws and is handled by the catch.
                if (ID_OrdenEntrada == 0)
                {
                    ID_Incidencia = lds_Ordenentrada.Tables[(lds_Ordenentrada.Tables.Count - 1)].Rows[0]["id_incidencia"].ToString();
                    ID_OrdenEntrada = Int64.Parse(lds_Ordenentrada.Tables[(lds_Ordenentrada.Tables.Count - 1)].Rows[0]["id_OrdenEntrada"].ToString());
                }
                // Success is decided only by the last table's error column equalling "0" after
                // trimming. Any other text becomes "<error> <DescripcionError>".
                if (lds_Ordenentrada.Tables[(lds_Ordenentrada.Tables.Count - 1)].Rows[0]["error"].ToString().Trim() != "0")
                {
                        Error_OrdenEntrada = lds_Ordenentrada.Tables[(lds_Ordenentrada.Tables.Count - 1)].Rows[0]["error"].ToString().Trim() + " " + lds_Ordenentrada.Tables[(lds_Ordenentrada.Tables.Count - 1)].Rows[0]["DescripcionError"].ToString().Trim();
                        lb_Retorno = false;
                        EstatusBitacora = "1";

                }
                else
                {
                // On success the log status is the returned code itself, i.e. "0".
                EstatusBitacora = lds_Ordenentrada.Tables[(lds_Ordenentrada.Tables.Count - 1)].Rows[0]["error"].ToString().Trim();
                lb_Retorno = true;
                }        

            }
            catch (Exception ex)
            {
                // Any exception, including a parse failure of the returned id, reports failure
                // with the exception message and log status "1".
                Error_OrdenEntrada = ex.Message;
                lb_Retorno = false;
                EstatusBitacora = "1";

            }
        // Logs on every path, success or failure.
        BitacoraEntradas();
            return lb_Retorno;
        }

        /// <summary>
        /// Metodo que afecta las entradas del inventario mediante el id_incidencia 
        /// </summary>
        /// <returns></returns>
        public Boolean Afecta_Entrada()
        {
            // Resets the instance flag because this method returns it directly.
            lb_Retorno = false;

            // Only for this one database is the posting wrapped in an explicit transaction.
            // EnviaNotificacionPrirorixEntradaAfectada or the rollbacks below close it.
            if (BasedeDatos == "FH_PRIRORIX")
            {
                BeginTransaction();
                transaccionIniciada = true;
            }

            // Runs through the base-class Sentencia and GeneraSet rather than loData, so
            // BitacoraEntradas is not used here.
            Sentencia = "EXEC sp_MELVIFEN_AfectaEntrada " +
                "@ID_Incidencia = '" + EscapaSql(ID_Incidencia) + "'" +
                ",@ID_Persona = " + ID_PersonaUsuario.ToString();
            try
            {
                // The procedure may return several tables; only the last one is read for the
                // status.
                lds_Ordenentrada = GeneraSet();
                // Any trimmed error text other than "0" counts as failure. The transaction, when
                // one was opened, is rolled back at once.
                if (lds_Ordenentrada.Tables[(lds_Ordenentrada.Tables.Count - 1)].Rows[0]["error"].ToString().Trim() != "0")
                {
                    Error_OrdenEntrada = lds_Ordenentrada.Tables[(lds_Ordenentrada.Tables.Count - 1)].Rows[0]["error"].ToString().Trim() + " " + lds_Ordenentrada.Tables[(lds_Ordenentrada.Tables.Count - 1)].Rows[0]["DescripcionError"].ToString().Trim();
                    if (BasedeDatos == "FH_PRIRORIX")
                    {
                        Rollback();
                    }
                }
                else
                {
                    // On success Error_OrdenEntrada still receives DescripcionError, so it can
                    // hold an informational message even when the call succeeds.
                    Error_OrdenEntrada = lds_Ordenentrada.Tables[(lds_Ordenentrada.Tables.Count - 1)].Rows[0]["DescripcionError"].ToString().Trim();

                    lb_Retorno = true;
                    // For the transactional database, success also requires the outbound interface
                    // message to be accepted. That method commits or rolls back, so its result
                    // replaces the flag.
                    if (BasedeDatos == "FH_PRIRORIX")
                    {
                        lb_Retorno = EnviaNotificacionPrirorixEntradaAfectada();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions roll back the open transaction for that database and report failure.
                Error_OrdenEntrada = ex.Message;
                lb_Retorno = false;
                if (BasedeDatos == "FH_PRIRORIX")
                {
                    Rollback();
                }
            }

            // The warehouse email goes out only after success and not for databases whose
            // upper-cased name contains the literal checked here. The call sits outside the try,
            // so an exception inside it propagates to the caller.
            if (lb_Retorno && !BasedeDatos.ToUpper().Contains("RENVEVEL"))
            {
                EnviaNotificacionEntradaAfectada();
            }

            return lb_Retorno;
        }

        /// <summary>
        /// Envia un archivo .xml a los destinatarios registrados en la base de datos
        /// </summary>
        /// <returns></returns>
        public bool EnviaCorreo()
        {
            // Asks the database to send the entry file found at Ruta for the ticket. The
            // base-class ExecConResultadoStd supplies the boolean result.
            Sentencia = "EXEC sp_MELVIFEN_EnviaArchivoEntrada @Ruta = '" + EscapaSql(Ruta) + "',@ID_Incidencia = '" + EscapaSql(ID_Incidencia) + "'";

            return ExecConResultadoStd();
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. a'b
        /// becomes a''b. Null stays null and then renders as '' when concatenated.
        /// </summary>
        private static string EscapaSql(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        private void EnviaNotificacionEntradaAfectada()
        {

            // Both settings are read through the parameter catalogue. The warehouse list is
            // matched as comma-delimited text further down.
            string lsts_Destinatarios = clsMELVIFEN_Cat_GestionParametro.ObtieneParametro("ID_CorreosNotificacionEntrada").ToString();
            string lsts_Almacenes = clsMELVIFEN_Cat_GestionParametro.ObtieneParametro("ID_AlmacenNotificacionEntrada").ToString();

            string MensajeHtml = "<HTML><BODY>";

            // An empty or whitespace recipient list ends the method before any query runs.
            if (lsts_Destinatarios.Trim().Length == 0)
            {
                return;
            }
            else
            {
                // Both variables are loaded from the same header query. The second is then handed
                // to the detail query below. The header result needs at least one row, or the
                // Rows[0] access two lines down throws.
                System.Data.DataSet ldsLocal = ConsultaOrdenesEntradaxIncidencia();
                System.Data.DataSet ldsDetalles = ConsultaOrdenesEntradaxIncidencia();
                loData.DataBase = BasedeDatos;
                // Detail lines of the whole ticket, with empty product and view arguments.
                loData.Sentencia = "Sp_MELVIFEN_OrdenEntradaDetConsulta '" + EscapaSql(ID_Incidencia) + "','',''";
                loData.GetData(ref ldsDetalles);

                int ID_Almacen;
                // Takes the warehouse from the first header row. A value that is not an integer
                // leaves ID_Almacen at 0.
                int.TryParse(ldsLocal.Tables[0].Rows[0]["ID_Almacen"].ToString().Trim(), out ID_Almacen);
                // Membership is tested with commas on both sides. With a setting of ",3,7,"
                // warehouse 7 matches through ",7,", while warehouse 1 does not. A first or last
                // entry matches only if the setting also starts and ends with a comma.
                if (!lsts_Almacenes.Contains("," + ID_Almacen.ToString().Trim() + ","))
                {
                    return;
                }


                //Estilo Tabla
                String isStyleEstiloTabla = "style='border-width: 1px;"+
                                                    "border-spacing: 3px;" +
                                                    "border-style: outset;" +
                                                    "border-color: black;" +
                                                    "border-collapse: collapse;" +
                                                    "background-color: white;'";

                //Estilo Encabezado TD
                String isStyleEncabezDefault = "style='height: 20px;" +
                                                        "background: #6699FF;"+
                                                        "color: #FFFFFF;"+
                                                        "font-size: 12px;"+
                                                        "font-family: Verdana;"+
                                                        "font-weight: normal;"+
                                                        "text-align: center;"+
                                                        "vertical-align: middle;"+
                                                        "border-width: 1px;"+
                                                        "padding: 5px;"+
                                                        "border-style: inset;"+
                                                        "border-color: black;'";
                //Estilo Cuerpo TD
                String isStyleCuerpoDefault = "style='background: #FFFFFF;" +
                                                    "color: #000018;" +
                                                    "font-size: 11px;" +
                                                    "font-family: Verdana;" +
                                                    "font-weight: normal;" +
                                                    "text-align: center;" +
                                                    "vertical-align: middle;" +
                                                    "border-width: 1px;" +
                                                    "padding: 5px;" +
                                                    "border-style: inset;" +
                                                    "border-color: black;'";
                //Empieza la creacion de Tablas
                MensajeHtml = MensajeHtml + "<table><tr><td>";
            //Primer Tabla de datos
                MensajeHtml = MensajeHtml + "<table " + isStyleEstiloTabla + " ><tr><td " + isStyleEncabezDefault + " >Ticket</td>";
                // Header cells of the first table: ticket, entity, warehouse, identifier, service
                // and process.
                MensajeHtml = MensajeHtml + "<td " + isStyleEncabezDefault + " >Entidad</td>";
                MensajeHtml = MensajeHtml + "<td " + isStyleEncabezDefault + " >Almacén</td>";
                MensajeHtml = MensajeHtml + "<td " + isStyleEncabezDefault + " >Identificador</td>";
                MensajeHtml = MensajeHtml + "<td " + isStyleEncabezDefault + " >Servicio</td>";
                MensajeHtml = MensajeHtml + "<td " + isStyleEncabezDefault + " >Proceso</td></tr>";

                //"foreach", para agregar dinamicamente al lista de arriba
                foreach (System.Data.DataRow _ldrdr in ldsLocal.Tables[0].Rows)
                {
                    // One row per header record, with the database name shown without its "FH_"
                    // prefix.
                    MensajeHtml = MensajeHtml + "<tr><td " + isStyleCuerpoDefault + " >" + _ldrdr["ID_Incidencia"].ToString().Trim() + "</td>";
                    MensajeHtml = MensajeHtml + "<td " + isStyleCuerpoDefault + " >" + BasedeDatos.Replace("FH_", "") + "</td>";
                    MensajeHtml = MensajeHtml + "<td " + isStyleCuerpoDefault + " >" + _ldrdr["ALMACEN"].ToString().Trim() + "</td>";
                    MensajeHtml = MensajeHtml + "<td " + isStyleCuerpoDefault + " >" + _ldrdr["oen_referencia"].ToString().Trim() + "</td>";
                    MensajeHtml = MensajeHtml + "<td " + isStyleCuerpoDefault + " >" + _ldrdr["procedimiento"].ToString().Trim() + "</td>";
                    MensajeHtml = MensajeHtml + "<td " + isStyleCuerpoDefault + " >Afectación al inventario</td></tr>";
                }
                // Closes the header table. The detail table follows in the next row of the outer
                // layout table.
                MensajeHtml = MensajeHtml + "</table>";

                //Segunda tabla de datos
                MensajeHtml = MensajeHtml + "</td></tr><tr><td>";
                MensajeHtml = MensajeHtml + "<BR/>";
         
                // Detail columns: customer PO, product, serial, sales order, control number,
                // posting date, location and received quantity.
                MensajeHtml = MensajeHtml + "<table " + isStyleEstiloTabla + " ><tr><td " + isStyleEncabezDefault + " >CUST PO#</td>";
                MensajeHtml = MensajeHtml + "<td " + isStyleEncabezDefault + " >PROD</td>";
                MensajeHtml = MensajeHtml + "<td " + isStyleEncabezDefault + " >SERIE</td>";
                MensajeHtml = MensajeHtml + "<td " + isStyleEncabezDefault + " >S.O.#</td>";
                MensajeHtml = MensajeHtml + "<td " + isStyleEncabezDefault + " >No. CONTROL</td>";
                MensajeHtml = MensajeHtml + "<td " + isStyleEncabezDefault + " >FECHA</td>";
                MensajeHtml = MensajeHtml + "<td " + isStyleEncabezDefault + " >LOC</td>";
                MensajeHtml = MensajeHtml + "<td " + isStyleEncabezDefault + " >CANTIDAD</td></tr>";
                //"foreach", para agregar dinamicamente al lista de arriba
                foreach (System.Data.DataRow _ldr in ldsDetalles.Tables[0].Rows)
                {
                    // One row per detail line from the detail query.
                    MensajeHtml = MensajeHtml + "<tr><td " + isStyleCuerpoDefault + " >" + _ldr["Oed_PO"].ToString().Trim() + "</td>";
                    MensajeHtml = MensajeHtml + "<td " + isStyleCuerpoDefault + " >" + _ldr["Prd_Descripcion"].ToString().Trim() + "</td>";
                    MensajeHtml = MensajeHtml + "<td " + isStyleCuerpoDefault + " >" + _ldr["Oed_Serie"].ToString().Trim() + "</td>";
                    MensajeHtml = MensajeHtml + "<td " + isStyleCuerpoDefault + " >" + _ldr["Oed_SalesOrder"].ToString().Trim() + "</td>";
                    MensajeHtml = MensajeHtml + "<td " + isStyleCuerpoDefault + " >" + _ldr["Oen_Referencia"].ToString().Trim() + "</td>";
                    // The posting date is parsed from its text form and shown as dd/MMM/yyyy. The
                    // month abbreviation follows the current culture, and an empty or invalid date
                    // throws here.
                    MensajeHtml = MensajeHtml + "<td " + isStyleCuerpoDefault + " >" + DateTime.Parse(_ldr["Oed_FechaAfectacionInventario"].ToString()).ToString("dd/MMM/yyyy") + "</td>";
                    MensajeHtml = MensajeHtml + "<td " + isStyleCuerpoDefault + " >" + _ldr["ID_Localidad"].ToString().Trim() + "</td>";
                    MensajeHtml = MensajeHtml + "<td " + isStyleCuerpoDefault + " >" + _ldr["Oed_CantidadRecibida"].ToString().Trim() + "</td></tr>";
                }
                // Closes the detail table; the outer layout table and the document are closed
                // next.
                MensajeHtml = MensajeHtml + "</table>";

            //Cierro tabla general
                MensajeHtml = MensajeHtml + "</td></tr></table>";
                MensajeHtml = MensajeHtml + "</BODY></HTML>";

                // The subject carries the upper-cased database name without its "FH_" prefix and
                // the trimmed ticket id.
                loUtils.EnviaNotificacion(BasedeDatos, lsts_Destinatarios, "Administrador de Servicios MELVIFEN. " + BasedeDatos.ToUpper().Replace("FH_", "") + " Ticket " + ID_Incidencia.Trim() + " Orden de Entrada", MensajeHtml);
            }
        }

      
        #endregion MÉTODOS PARA CONSUMO DE DATOS


        /// <summary>
        /// Guarda la Incoformidad que se le asigne a la orden de Entrada detalle partida
        /// </summary>
        /// <returns></returns>
        public bool GuardaOrdenentradaDetalleInconformidad(int tipo)
        {
            // There is no try block here, so query or parse failures propagate to the caller. The
            // log is not written.
            bool retorno = false;
            System.Data.DataSet ldsLocal = new System.Data.DataSet();

            loData.DataBase = BasedeDatos;
            // Positional call: nonconformity-link id (0 when creating), detail id, trimmed ticket,
            // product, nonconformity, user, and the caller's tipo code passed through unchanged.
            loData.Sentencia = "exec sp_MELVIFEN_OrdenEntradaDetalleInconformidad " + Id_OrdenEntradaDetalleInconformidad 
                                                                                                         +","+ID_OrdenEntradaDetalle.ToString()
                                                                                                         +",'"+ID_Incidencia.Trim()
                                                                                                         +"',"+ID_Producto.ToString()
                                                                                                         +","+ID_Inconformidad.ToString()
                                                                                                         +","+ID_PersonaUsuario.ToString()
                                                                                                         +","+tipo +"";
            // Uses a local DataSet, leaving the shared result holder untouched.
            loData.GetData(ref ldsLocal);
                // Any non-zero Error, negative values included, is a failure reported through
                // Descripcion.
                if (int.Parse(ldsLocal.Tables[0].Rows[0]["Error"].ToString()) != 0)
                {
                    Error_OrdenEntrada = ldsLocal.Tables[0].Rows[0]["Descripcion"].ToString().Trim();
                    retorno = false;
                }
                else
                {
                    // When the link was new (id 0) and the procedure returns a positive id, that
                    // id is stored, so a second call with the same instance targets the existing
                    // link.
                    if (Id_OrdenEntradaDetalleInconformidad == 0 && int.Parse(ldsLocal.Tables[0].Rows[0]["Id_OrdenEntradaDetalleInconformidad"].ToString()) > 0)
                        Id_OrdenEntradaDetalleInconformidad = int.Parse(ldsLocal.Tables[0].Rows[0]["Id_OrdenEntradaDetalleInconformidad"].ToString());
                    retorno = true;
                }
            return retorno;
        }

        public bool GuardaOrdenEntradaDetalle()
        {
            // lstrID_ProductoKit is prepared here, but the statement below sends Oed_ProductoKit
            // for the kit.
            string lstrID_ProductoKit= "";
            string lstrID_Pais = "";

            // ID_ProductoKit 0 sets the local kit text to null; the statement does not use that
            // local.
            if (ID_ProductoKit == 0) lstrID_ProductoKit = "null";

            // ID_Pais must be non-null because Trim runs before any try. An empty value is sent as
            // SQL null, anything else as a quoted, trimmed code.
            if (ID_Pais.Trim().Length == 0) lstrID_Pais = "null";
            else lstrID_Pais = "'" + ID_Pais.Trim() + "'";
            loData.DataBase = BasedeDatos;

            // Replaces the kit product key in Oed_ProductoKit with the id found by BuscaProducto,
            // or the text null. The property is overwritten, so a later call on the same instance
            // looks up the id instead of the original key.
            if (Oed_ProductoKit.Trim().Length > 0)
            {
                lo_Producto.BasedeDatos = BasedeDatos;
                lo_Producto.Prd_ClaveProducto = Oed_ProductoKit;
                // BuscaProducto's result is stored in the shared lds_Ordenentrada, replacing
                // whatever it held.
                lds_Ordenentrada = lo_Producto.BuscaProducto();
                if (lds_Ordenentrada.Tables[0].Rows.Count > 0)
                {
                  // Only the first match is used when the key finds several products.
                  Oed_ProductoKit=  lds_Ordenentrada.Tables[0].Rows[0]["id_Producto"].ToString();
                }
                else
                    Oed_ProductoKit = "null";
            }
            else
                Oed_ProductoKit = "null";
            // Saves one detail line with named parameters. Every string property trimmed here must
            // be non-null, since ToString().Trim() runs outside the try. Dates go out as yyyyMMdd.
            // The invoice sequence is quoted although it is an int. Only the sales order is
            // escaped.
            loData.Sentencia =  "Execute sp_MELVIFEN_OrdenentradaDetEdit" +
                                " @id_ordenentradadetalle = " + ID_OrdenEntradaDetalle.ToString().Trim() +
                                ",@id_ordenentradaPadre = null " +
                                ",@id_ordenentrada = "+ID_OrdenEntrada.ToString().Trim()+
                                ",@id_incidencia = '" + ID_Incidencia.ToString().Trim() + "'" +
                                ",@id_estatus= " + ID_Estatus.ToString().Trim() + "" +
                                ",@ID_Almacen = " + ID_Almacen.ToString().Trim() + "" +
                                ",@ID_Localizacion = '" + ID_Localidad.ToString().Trim() + "'" +
                                ",@ID_Producto = " + ID_Producto.ToString().Trim() + "" +
                                ",@ID_ProductoKit= " + Oed_ProductoKit.ToString().Trim()  +
                                ",@ID_UnidadMedidaAsn= " + ID_UnidadMedida.ToString().Trim() + "" +
                                ",@ID_Pais= " + lstrID_Pais.ToString().Trim() + "" +
                                ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() + "" +
                                ",@Oed_CantidadAsn = " + Oed_CantidadAsn.ToString().Trim() + "" +
                                ",@Oed_CantidadRecibida = " + Oed_CantidadRecibida.ToString().Trim() + "" +
                                ",@Oed_Lote = '" + Oed_Lote.ToString().Trim() + "'" +
                                ",@Oed_Serie = '" + Oed_Serie.ToString().Trim() + "'" +
                                ",@Oed_SerieKit = '" + Oed_SerieKit.ToString().Trim() + "'" +
                                ",@Oed_SerieFabrica = '" + Oed_SerieFabrica.ToString().Trim() + "'" +
                                ",@Oed_Tarima = '" + Oed_Tarima.ToString().Trim() + "'" +
                                ",@Oed_Peso = " + Oed_Peso.ToString().Trim() + "" +
                                ",@Oed_PrecioUnitarioCompra = " + Oed_PrecioUnitarioCompra.ToString().Trim() + "" +
                                ",@Oed_PrecioUnitarioVenta = " + Oed_PrecioUnitarioVenta.ToString().Trim() + "" +
                                ",@Oed_NOM= '" + Oed_NOM.ToString().Trim() + "'" +
                                ",@Oed_SecuenciaFactura = '" + Oed_SecuenciaFactura.ToString().Trim() + "'" +
                                ",@Oed_FechaFabricacion = '" + String.Format("{0:yyyyMMdd}", Oed_FechaFabricacion).ToString().Trim() + "'" +
                                ",@Oed_FechaCaducidad = '" + String.Format("{0:yyyyMMdd}", Oed_FechaCaducidad).ToString().Trim() + "'" +
                                ",@Oed_FechaAntiguedad = '" + String.Format("{0:yyyyMMdd}", Oed_FechaAntiguedad).ToString().Trim() + "'" +
                                ",@Oed_Pedimento = '" + Oed_Pedimento.ToString().Trim() + "'" +
                                ",@Oed_PedimentoFecha = '" + String.Format("{0:yyyyMMdd}", Oed_PedimentoFecha).ToString().Trim() + "'" +
                                ",@Oed_PedimentoAduana = '" + Oed_PedimentoAduana.ToString().Trim() + "'" +
                                ",@Oed_PesoBruto = " + Oed_PesoBruto.ToString().Trim() + "" +
                                ",@ID_UnidadMedidaPesoBruto = " + ID_UnidadMedidaPesoBruto.ToString().Trim() + "" +
                                ",@Oed_PesoNeto = " + Oed_PesoNeto.ToString().Trim() + "" +
                                ",@ID_UnidadMedidaPesoNeto= " + ID_UnidadMedidaPesoNeto.ToString().Trim() + "" +
                                ",@id_Aduana = " + ID_Aduana.ToString().Trim() + "" +
                                ",@id_moneda = " + ID_Moneda.ToString().Trim() + "" +
                                ",@Oed_PO= '" + Oed_PO.ToString().Trim() + "'" +
                                ",@Oed_SalesOrder= '" + EscapaSql(Oed_SalesOrder.ToString().Trim()) + "'" +
                                ",@ID_ProductoPresentacion= " + ID_ProductoPresentacion.ToString().Trim() + "" +
                                ",@Oed_CantidadUnidaVenta = " + Oed_CantidadUnidaVenta.ToString().Trim() + "" +

                                ",@ID_EntidadNegocioCliente= " + ID_EntidadNegocioCliente.ToString().Trim() + "" +
                                ",@Oed_Carton = '" + Oed_Carton.ToString().Trim() + "'" +
                                ",@Oed_Proyecto = '" + Oed_Proyecto.ToString().Trim() + "'" +
                                ",@MostrarLog = 1" +
                                ",@ID_UnidadMedidaUnidadVenta = " + ID_UnidadMedidaUnidadVenta.ToString().Trim() + "" +
                                ",@Oed_Tarimafh = '" + oed_TarimaFH.ToString().Trim() + "'" +
                                ",@ID_EntidadNegocioProveedor  = " + ID_EntidadNegocioProveedorDetalle.ToString().Trim() + "" +
                                ",@id_inconformidad="+ID_Inconformidad.ToString()+
                                ", @ID_Ingeniero = "+ID_Ingeniero.ToString();


                // From here on every failure, including a missing result row, is caught and
                // reported as log status "1".
                try
                {
                    loData.GetData(ref lds_Ordenentrada);
                    // The first table's error column, trimmed, becomes the log status directly.
                    // "0" is the only success value.
                    EstatusBitacora = lds_Ordenentrada.Tables[0].Rows[0]["error"].ToString().Trim();
                    if (EstatusBitacora == "0")
                    {
                        // A new line (id 0) takes its generated id from the result. A missing or
                        // non-numeric column is ignored, leaving the id at 0.
                        if (ID_OrdenEntradaDetalle == 0)
                        {
                            try
                            {
                                // Keeping the new id means a second save with the same instance
                                // updates this line instead of inserting another.
                                ID_OrdenEntradaDetalle = Int64.Parse(lds_Ordenentrada.Tables[0].Rows[0]["id_ordenentradadetalle"].ToString());
                            }
                            catch (Exception)
                            {
                                
                                
                            }
                            
                        }
                        try
                        {
                            // Picks up the pallet label assigned by the procedure. A missing
                            // TarimaFH column is ignored and the old value stays.
                            oed_TarimaFH = lds_Ordenentrada.Tables[0].Rows[0]["TarimaFH"].ToString();
                        }
                        catch { }
                        lb_Retorno = true;
                    }
                    else
                    {
                        // Failures are described by myErrorDesc, not by the DescripcionError
                        // column used in the header save.
                        Error_OrdenEntrada = lds_Ordenentrada.Tables[0].Rows[0]["myErrorDesc"].ToString().Trim();
                        lb_Retorno = false;
                        EstatusBitacora = "1";
                    }

                }
                catch (Exception ex)
                {
                    Error_OrdenEntrada = ex.Message;
                    lb_Retorno = false;
                    EstatusBitacora = "1";
                }
            // Logs on every path, with the detail statement as the message.
            BitacoraEntradas();
                return lb_Retorno;
        }

        public System.Data.DataSet ConsultaBultosAduana()
        {
            loData.DataBase = BasedeDatos;
            // Takes no arguments, so only BasedeDatos matters.
            loData.Sentencia = "sp_MELVIFEN_ConsultaBultos ";
            loData.GetData(ref lds_Ordenentrada);

            return lds_Ordenentrada;
        }

        public System.Data.DataSet ValorFactura()
        {
            loData.DataBase = BasedeDatos;

            // Positional call: escaped sales order, unit purchase price, user, order id and
            // escaped ticket. Oed_SalesOrder must be non-null because it is trimmed first.
            loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenEntradaDetalleValorFactura " +
                    "'" + EscapaSql(Oed_SalesOrder.Trim()) + "'," +
                    Oed_PrecioUnitarioCompra.ToString().Trim() + "," +
                    ID_PersonaUsuario.ToString().Trim() + "," +
                    ID_OrdenEntrada.ToString().Trim() + ",'" +
                    EscapaSql(ID_Incidencia) + "'";

            loData.GetData(ref lds_Ordenentrada);

            return lds_Ordenentrada;
        }

        private void BitacoraEntradas()
        {
            // The database name fills both the database and the entity fields of the log entry.
            oBitacora.BasedeDatos = BasedeDatos.ToString().Trim();
            oBitacora.PersonaEntidad = BasedeDatos.ToString().Trim();
            // The menu id is fixed at 9 here, whatever was set in the ID_Menu property.
            oBitacora.ID_Menu = 9;
            // Records the last statement held by loData, which is not always the one the calling
            // method built.
            oBitacora.Mensaje = loData.Sentencia.ToString();
            oBitacora.ID_PersonaUsuario = ID_PersonaUsuario;
            oBitacora.ID_Roll = ID_Roll;
            // Uses the status the caller set just before, so callers must assign EstatusBitacora
            // first.
            oBitacora.Estatus = EstatusBitacora;
            // The log object's BitacoraVerificaPermiso does the write with the values set above.
            oBitacora.BitacoraVerificaPermiso();

        }


        public System.Data.DataSet ConsultaOrdenesEntrada(string tipo)
        {
            // A blank or whitespace tipo is sent as 0. A null tipo throws because Trim is called
            // on it.
            if(tipo.Trim()=="")
            {
                tipo = "0";
            }
            loData.DataBase = BasedeDatos;
            // Same positional arguments as the parameterless overload plus tipo, which is
            // concatenated unquoted.
            loData.Sentencia = "sp_MELVIFEN_OrdenEntradaCabConsulta " +
                ID_OrdenEntrada.ToString() + ", '" +
                EscapaSql(Oen_Referencia) + "','" +
                EscapaSql(FechaInicio) + "','" +
                EscapaSql(FechaTermino) + "','" +
                ID_Estatus.ToString() + "','',"+
                ID_PersonaUsuario.ToString() + "," +
                ID_Roll.ToString()+","+tipo;

                loData.GetData(ref lds_Ordenentrada);
            return lds_Ordenentrada;

        }



        /// <summary>
        /// ConsultaOrdenesProduccion
        /// </summary>
        /// <returns></returns>
        public System.Data.DataSet ConsultaOrdenesProduccion()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "sp_MELVIFEN_OrdenProduccionCabConsulta " +
                ID_OrdenEntrada.ToString() + ", '" +
                EscapaSql(Oen_Referencia) + "','" +
                EscapaSql(FechaInicio) + "','" +
                EscapaSql(FechaTermino) + "','" +
                ID_Estatus.ToString() + "','',"+
                ID_PersonaUsuario.ToString() + "," +
                ID_Roll.ToString();

            loData.GetData(ref lds_Ordenentrada);

            return lds_Ordenentrada;

        }

        public System.Data.DataSet ConsultaTarimaProduccionPorTicket()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "Exec sp_MELVIFEN_Rpt_EtiquetaTarimaProduccion "
                             + "@id_incidencia = '" + ID_Incidencia.ToString().Trim() + "'"
                             + ", @Tarima = '" + Oed_Tarima.ToString().Trim() + "'";

            loData.GetData(ref lds_Ordenentrada);
            return lds_Ordenentrada;

        }

        public List<Tarimas> ConsultaTotalTarimas()
        {
            // Reads the database name from the web session key "sBase" rather than BasedeDatos, so
            // it needs a live HttpContext with that key set.
            loData.DataBase = HttpContext.Current.Session["sBase"].ToString().Trim();
            loData.Sentencia = "exec sp_MELVIFEN_ConsultaTarimas ";
            loData.GetData(ref lds_Ordenentrada);

            List<Tarimas> loTarimas = new List<Tarimas>();
            // Copies each row's trimmed pallet and ticket into a Tarimas object; an empty result
            // gives an empty list.
            for (int i = 0; i < lds_Ordenentrada.Tables[0].Rows.Count; i++)
            {
                Tarimas loTarima = new Tarimas();
                loTarima.Oed_Tarima = lds_Ordenentrada.Tables[0].Rows[i]["Oed_Tarima"].ToString().Trim();
                loTarima.ID_Incidencia = lds_Ordenentrada.Tables[0].Rows[i]["ID_Incidencia"].ToString().Trim();
                loTarimas.Add(loTarima);
            }
            return loTarimas;
        }

        public bool GuardaOrdenEntradaCIL()
        {
            loData.DataBase = BasedeDatos;
            // Same header save as GuardaOrdenEntrada, without the warehouse parameter for specific
            // databases and with the nonconformity id added at the end.
            loData.Sentencia = "sp_MELVIFEN_OrdenentradaCabEdit " +
                "@id_incidencia='" + EscapaSql(ID_Incidencia) + "'," +
                "@id_procedimiento=" + ID_Procedimiento + "," +
                "@id_personaEntidad=" + ID_PersonaEntidad.ToString() + "," +
                "@id_personaUsuario=" + ID_PersonaUsuario.ToString() + "," +
                "@id_Estatus=" + ID_Estatus.ToString() +
                ",@id_entidadnegocioCliente=null" +
                ",@id_entidadNegocioProveedor=" + ID_EntidadNegocioProveedor.ToString() +
                ",@id_Transportista=" + ID_Transportista.ToString() +
                ",@id_DivisaFlete=null" +
                ",@id_tipoEnvio=null" +
                ",@id_moneda=" + ID_Moneda.ToString() +
                ",@id_unidadMedidaPesoNeto=" + ID_UnidadMedidaPesoNeto.ToString() +
                ",@id_unidadMedidaPesoBruto=" + ID_UnidadMedidaPesoBruto.ToString() +
                ",@Oen_Referencia='" + EscapaSql(Oen_Referencia) + "'" +
                ",@Oen_Job='" + EscapaSql(Oen_Job) + "'" +
                ",@Oen_PackingList='" + EscapaSql(Oen_PackingList) + "'" +
                ",@Oen_PedimentoAmericano='" + EscapaSql(Oen_PedimentoAmericano) + "'" +
                ",@Oen_Pedimento='" + EscapaSql(Oen_Pedimento) + "'" +
                ",@Oen_Observaciones='" + EscapaSql(Oen_Observaciones) + "'" +
                ",@Oen_Documento='" + EscapaSql(Oen_Documento) + "'" +
                ",@Oen_NumeroControl='" + EscapaSql(Oen_NumeroControl) + "'" +
                ",@Oen_FechaFactura='" + String.Format("{0:yyyyMMdd}", Oen_FechaFactura) + "'" +
                ",@Oen_ValorFactura=" + Oen_ValorFactura.ToString() +
                ",@Oen_FechaLlegadaMexico='" + String.Format("{0:yyyyMMdd}", Oen_FechaLlegadaMexico) + "'" +
                ",@Oen_Incoterm=" + Oen_Incoterm.ToString() +
                ",@Oen_SalesOrdeNumber='" + Oen_SalesOrdeNumber + "'" +
                ",@Oen_TipoCambio=" + Oen_TipoCambio.ToString() +
                ",@Oen_CostoTotalFlete=" + Oen_CostoTotalFlete.ToString() +
                ",@Oen_PesoNetoTotal=" + Oen_PesoNetoTotal.ToString() +
                ",@Oen_PesoBrutoTotal=" + Oen_PesoBrutoTotal.ToString() +
                ",@Oen_GuiaAmericana='" + Oen_GuiaAmericana + "'" +
                ",@Oen_Compex=" + Oen_Compex.ToString() +
                ",@Oen_NumeroRemolque='" + Oen_NumeroRemolque + "'" +
                ",@id_aduana=" + ID_Aduana.ToString() +
                ",@oen_factura='" + Oen_Factura + "'" +
                ",@mostrarresultado=1" +
                ",@oen_FEchapedimento='" + String.Format("{0:yyyyMMdd}", oen_Fechapedimento) + "'" +
                ",@Oen_FechaLlegadaAlmacen='" + String.Format("{0:yyyyMMdd HH:mm}", Oen_FechaLlegadaAlmacen) + "'" +
                ",@Oen_FechaEmbarque='" + String.Format("{0:yyyyMMdd}", Oen_FechaEmbarque) + "'" +
                ",@id_estado=" + ID_Estado.ToString() +
                ",@Oen_ClavePedimento=null" +
                ",@Oen_Sello='" + Sello + "'" +
                ",";

            // As in GuardaOrdenEntrada, the preceding segment ends with a comma, so these appends
            // begin with the parameter name.
            loData.Sentencia += "@oen_GuiaMaster='" + Oen_GuiaMaster + "'";
            loData.Sentencia += ",@oen_GuiaHouse='" + Oen_GuiaHouse + "'";
            loData.Sentencia += ",@id_MaterialPeligroso=" + id_MaterialPeligroso + "";
            loData.Sentencia += ",@oen_bultos=" + oen_Bultos.ToString();
            loData.Sentencia += ",@Oen_FechaSalidaMexico ='" + String.Format("{0:yyyyMMdd}", Oen_FechaSalidaMexico) + "'";
            loData.Sentencia += ",@id_EntidadRelacionada=" + (ID_EntidadRelacionada.ToString().Trim() == "-1" ? "null" : ID_EntidadRelacionada.ToString());
            // Sent quoted, and 0 is sent as '0'. EditaOrdenEntradaCIL instead turns a non-positive
            // id into null.
            loData.Sentencia += ",@Id_Inconformidad='" + ID_InconformidadCIL + "'";

            try
            {
                // Adds the optional reception-ticket parameter and passes the text through
                // RemoverUltimaComa before running it, as the other header saves do.
                loData.Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa(loData.Sentencia + "," + validarParametro("@ID_IncidenciaOrdenRecepcion", ID_IncidenciaRecepcion, true));
                loData.GetData(ref lds_Ordenentrada);
                // A new header adopts the generated ticket and order id from the last table before
                // the error column is checked.
                if (ID_OrdenEntrada == 0)
                {
                    ID_Incidencia = lds_Ordenentrada.Tables[(lds_Ordenentrada.Tables.Count - 1)].Rows[0]["id_incidencia"].ToString();
                    ID_OrdenEntrada = Int64.Parse(lds_Ordenentrada.Tables[(lds_Ordenentrada.Tables.Count - 1)].Rows[0]["id_OrdenEntrada"].ToString());
                }
                if (lds_Ordenentrada.Tables[(lds_Ordenentrada.Tables.Count - 1)].Rows[0]["error"].ToString().Trim() != "0")
                {
                    Error_OrdenEntrada = lds_Ordenentrada.Tables[(lds_Ordenentrada.Tables.Count - 1)].Rows[0]["error"].ToString().Trim() + " " + lds_Ordenentrada.Tables[(lds_Ordenentrada.Tables.Count - 1)].Rows[0]["DescripcionError"].ToString().Trim();
                    lb_Retorno = false;
                    EstatusBitacora = "1";
                }
                else
                {
                    EstatusBitacora = lds_Ordenentrada.Tables[(lds_Ordenentrada.Tables.Count - 1)].Rows[0]["error"].ToString().Trim();
                    lb_Retorno = true;
                }
            }
            catch (Exception ex)
            {
                Error_OrdenEntrada = ex.Message;
                lb_Retorno = false;
                EstatusBitacora = "1";
            }
            BitacoraEntradas();
            return lb_Retorno;
        }

        public bool EditaOrdenEntradaCIL()
        {
            loData.DataBase = BasedeDatos;
            // Updates an existing header with a reduced parameter set. The warehouse is fixed to
            // 1. A nonconformity id above 0 is sent, anything else becomes null.
            loData.Sentencia = "[sp_MELVIFEN_OrdenentradaCabEditUpdate] " +
                "@id_incidencia='" + EscapaSql(ID_Incidencia) + "'" +
                ",@id_procedimiento=" + ID_Procedimiento +
                ",@id_personaEntidad=" + ID_PersonaEntidad.ToString() +
                ",@id_personaUsuario=" + ID_PersonaUsuario.ToString() +
                ",@id_Estatus=" + ID_Estatus.ToString() +
                ",@id_entidadnegocioCliente=null" +
                ",@Oen_Referencia='" + EscapaSql(Oen_Referencia.ToString()) + "'" +
                ",@Oen_FechaLlegadaAlmacen='" + String.Format("{0:yyyyMMdd HH:mm}", Oen_FechaLlegadaAlmacen) + "'" +
                ",@id_almacen= 1" +
                ",@ID_Inconformidad=" + (ID_InconformidadCIL > 0 ? ID_InconformidadCIL.ToString() : "null");

            try
            {
                // The result is not inspected: reaching the next line without an exception counts
                // as success.
                loData.Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa(loData.Sentencia + "," + validarParametro("@ID_IncidenciaOrdenRecepcion", ID_IncidenciaRecepcion, true));
                loData.GetData(ref lds_Ordenentrada);
                // Any result, including an error code returned by the procedure, is reported as
                // success with log status "0".
                lb_Retorno = true;
                EstatusBitacora = "0";
            }
            catch (Exception ex)
            {
                Error_OrdenEntrada = ex.Message;
                lb_Retorno = false;
                EstatusBitacora = "1";
            }
            BitacoraEntradas();
            return lb_Retorno;
        }

        private bool EnviaNotificacionPrirorixEntradaAfectada()
        {
            // Starts as true so the branch with no pending message can report success.
            bool lb_Enviado = true;
            int li_ID_XMLSaliente = 0;

            // Fetches the outbound XML queued for the ticket through the base-class connection. In
            // Afecta_Entrada that connection holds the open transaction.
            Sentencia = "exec sp_MELVIFEN_ObtieneMensajeAEnviar @id_incidencia ='" + EscapaSql(ID_Incidencia) + "', @Id_PersonaUsuario =" + ID_PersonaUsuario.ToString();
            lds_Ordenentrada = GeneraSet();

            // No queued message means nothing to send: the else branch commits and returns true.
            if (lds_Ordenentrada.Tables[0].Rows.Count > 0)
            {
                // Keeps the outbound message id to link it to the stored reply further down.
                li_ID_XMLSaliente = int.Parse(lds_Ordenentrada.Tables[0].Rows[0]["ID_XML_Saliente"].ToString());

                clsMELVIFEN_WS_Interfaz loInterfaz = new clsMELVIFEN_WS_Interfaz();
                // The interface database name is fixed rather than taken from BasedeDatos.
                loInterfaz.BaseDeDatos = "FH_PRIRORIX";
                loInterfaz.stringXML = lds_Ordenentrada.Tables[0].Rows[0]["XML"].ToString();

                // Only the two transaction codes tested here set the web-service method. For any
                // other code MetodoWebService keeps whatever value the interface object starts
                // with.
                if (lds_Ordenentrada.Tables[0].Rows[0]["Transaccion"].ToString().Trim() == "Wst_02R")
                {
                    loInterfaz.MetodoWebService = clsMELVIFEN_WS_Interfaz.Metodos.MELVIFEN_Wst_02R;
                }
                if (lds_Ordenentrada.Tables[0].Rows[0]["Transaccion"].ToString().Trim() == "Wst_43R")
                {
                    loInterfaz.MetodoWebService = clsMELVIFEN_WS_Interfaz.Metodos.MELVIFEN_Wst_43R;
                }

                // A send failure rolls back the posting and returns false with the interface's
                // error text.
                if (!loInterfaz.Envia())
                {
                    lb_Enviado = false;
                    Error_OrdenEntrada = loInterfaz.ErrorInterFaz;
                    Rollback();
                }
                else if (loInterfaz.ProcesaRespuesta())
                {
                    // The posting is committed only when the response is processed and its status
                    // is 340. Any other status rolls back.
                    if (loInterfaz.ID_Estatus == 340)
                    {
                        lb_Enviado = true;
                        Commit();
                    }
                    else
                    {
                        Error_OrdenEntrada = loInterfaz.ErrorInterFaz;
                        lb_Enviado = false;
                        Rollback();
                    }
                }
                else
                {
                    lb_Enviado = false;
                    Error_OrdenEntrada = loInterfaz.ErrorInterFaz;
                    Rollback();
                }
                // Cleared on every path here, because Commit or Rollback has already been called.
                transaccionIniciada = false;

                // A non-empty reply with no interface error is stored as an incoming XML record.
                // This happens after the commit or rollback above.
                if (loInterfaz.Respuesta.Trim().Length > 0 && loInterfaz.ErrorInterFaz.Trim().Length == 0)
                {
                    try
                    {
                        clsXML_Functions.clsMELVIFEN_XML_Entrante loXMLEntrante = new clsXML_Functions.clsMELVIFEN_XML_Entrante();
                        loXMLEntrante.BaseDeDatos = BasedeDatos;
                        loXMLEntrante.ID_PersonaUsuario = ID_PersonaUsuario;
                        loXMLEntrante.strXML = loInterfaz.Respuesta;
                        loXMLEntrante.ID_Estatus = 1;
                        // When the incoming record is saved, the outbound record is linked to it.
                        // Any failure while storing or linking is swallowed and does not change
                        // the result.
                        if (loXMLEntrante.XML_Entrante_Guarda())
                        {
                            // Sends the two ids to the linking procedure; its result set is
                            // discarded.
                            Sentencia = "Exec sp_MELVIFEN_ActualizaXMLSaliente @id_XMLSaliente =" + li_ID_XMLSaliente.ToString() + ", @ID_XMlEntrante =" + loXMLEntrante.ID_XML_Entrante.ToString();
                            GeneraSet();
                        }
                    }
                    catch { }
                }
            }
            else
            {
                // No pending message: commit the posting and report success.
                lb_Enviado = true;
                Commit();
                transaccionIniciada = false;
            }
            return lb_Enviado;
        }

        #endregion MÉTODOS

        #region PROPIEDADES

        /// <summary>
        /// 0 marks a header not yet saved. The header save methods fill it from the procedure
        /// result.
        /// </summary>
        public long ID_OrdenEntrada
        {
            get { return lLng_ID_OrdenEntrada; }
            set { lLng_ID_OrdenEntrada = value; }
        }

        /// <summary>
        /// Ticket identifier shared by header, detail, label and posting calls. Several methods
        /// call Trim or ToString on it without a null check.
        /// </summary>
        public string ID_Incidencia
        {
            get { return lSt_ID_Incidencia; }
            set { lSt_ID_Incidencia = value; }
        }

        public int ID_Procedimiento
        {
            get { return lIn_ID_Procedimiento; }
            set { lIn_ID_Procedimiento = value; }
        }

        public int ID_PersonaEntidad
        {
            get { return lIn_ID_PersonaEntidad; }
            set { lIn_ID_PersonaEntidad = value; }
        }

        public int ID_PersonaUsuario
        {
            get { return lIn_ID_PersonaUsuario; }
            set { lIn_ID_PersonaUsuario = value; }
        }

        public int ID_Estatus
        {
            get { return lIn_ID_Estatus; }
            set { lIn_ID_Estatus = value; }
        }

        public int ID_EntidadNegocioProveedor
        {
            get { return lIn_ID_EntidadNegocioProveedor; }
            set { lIn_ID_EntidadNegocioProveedor = value; }
        }

        public int ID_Transportista
        {
            get { return lIn_ID_Transportista; }
            set { lIn_ID_Transportista = value; }
        }

        public int ID_DivisaFlete
        {
            get { return lIn_ID_DivisaFlete; }
            set { lIn_ID_DivisaFlete = value; }
        }

        public int ID_TipoEnvio
        {
            get { return lIn_ID_TipoEnvio; }
            set { lIn_ID_TipoEnvio = value; }
        }

        public int ID_Moneda
        {
            get { return lIn_ID_Moneda; }
            set { lIn_ID_Moneda = value; }
        }

        public int ID_UnidadMedidaPesoNeto
        {
            get { return lIn_ID_UnidadMedidaPesoNeto; }
            set { lIn_ID_UnidadMedidaPesoNeto = value; }
        }

        public int ID_UnidadMedidaPesoBruto
        {
            get { return lIn_ID_UnidadMedidaPesoBruto; }
            set { lIn_ID_UnidadMedidaPesoBruto = value; }
        }

        public int ID_Aduana
        {
            get { return lIn_Aduana; }
            set { lIn_Aduana = value; }
        }

        public string Oen_Orden
        {
            get { return lSt_Oen_Orden; }
            set { lSt_Oen_Orden = value; }
        }

        public string Oen_Referencia
        {
            get { return lSt_Oen_Referencia; }
            set { lSt_Oen_Referencia = value; }
        }

        public string Oen_Job
        {
            get { return lSt_Oen_Job; }
            set { lSt_Oen_Job = value; }
        }

        public string Oen_PackingList
        {
            get { return lSt_Oen_PackingList; }
            set { lSt_Oen_PackingList = value; }
        }

        public string Oen_PedimentoAmericano
        {
            get { return lSt_Oen_PedimentoAmericano; }
            set { lSt_Oen_PedimentoAmericano = value; }
        }

        public string Oen_Pedimento
        {
            get { return lSt_Oen_Pedimento; }
            set { lSt_Oen_Pedimento = value; }
        }

        public DateTime Oen_FechaRegistro
        {
            get { return lDt_Oen_FechaRegistro; }
            set { lDt_Oen_FechaRegistro = value; }
        }

        public string Oen_Observaciones
        {
            get { return lSt_Oen_Observaciones; }
            set { lSt_Oen_Observaciones = value; }
        }

        public string Oen_Documento
        {
            get { return lSt_Oen_Documento; }
            set { lSt_Oen_Documento = value; }
        }

        public string Oen_Factura
        {
            get { return lSt_Oen_Factura; }
            set { lSt_Oen_Factura = value; }
        }

        public string Oen_NumeroControl
        {
            get { return lSt_Oen_NumeroControl; }
            set { lSt_Oen_NumeroControl = value; }
        }

        public DateTime Oen_FechaFactura
        {
            get { return lDt_Oen_FechaFactura; }
            set { lDt_Oen_FechaFactura = value; }
        }

        public float Oen_ValorFactura
        {
            get { return lFl_Oen_ValorFactura; }
            set { lFl_Oen_ValorFactura = value; }
        }

        public DateTime Oen_FechaLlegadaMexico
        {
            get { return lDt_Oen_FechaLlegadaMexico; }
            set { lDt_Oen_FechaLlegadaMexico = value; }
        }

        public DateTime Oen_FechaSalidaMexico
        {
            get { return lDt_Oen_FechaSalidaMexico; }
            set { lDt_Oen_FechaSalidaMexico = value; }
        }

        public DateTime Oen_FechaLlegadaAlmacen
        {
            get { return lDt_Oen_FechaLlegadaAlmacen; }
            set { lDt_Oen_FechaLlegadaAlmacen = value; }
        }

        public DateTime oen_Fechapedimento
        {
            get { return lDt_Oen_FechaPedimento; }
            set { lDt_Oen_FechaPedimento = value; }
        }

        public int Oen_Incoterm
        {
            get { return lIn_Oen_Incoterm; }
            set { lIn_Oen_Incoterm = value; }
        }

        public string Oen_SalesOrdeNumber
        {
            get { return lSt_Oen_SalesOrdeNumber; }
            set { lSt_Oen_SalesOrdeNumber = value; }
        }

        public float Oen_TipoCambio
        {
            get { return lFl_Oen_TipoCambio; }
            set { lFl_Oen_TipoCambio = value; }
        }

        public float Oen_CostoTotalFlete
        {
            get { return lFl_Oen_CostoTotalFlete; }
            set { lFl_Oen_CostoTotalFlete = value; }
        }

        public float Oen_PesoNetoTotal
        {
            get { return lFl_Oen_PesoNetoTotal; }
            set { lFl_Oen_PesoNetoTotal = value; }
        }

        public float Oen_PesoBrutoTotal
        {
            get { return lFl_Oen_PesoBrutoTotal; }
            set { lFl_Oen_PesoBrutoTotal = value; }
        }

        public string Oen_GuiaAmericana
        {
            get { return lSt_Oen_GuiaAmericana; }
            set { lSt_Oen_GuiaAmericana = value; }
        }

        public int Oen_Compex
        {
            get { return lIn_Oen_Compex; }
            set { lIn_Oen_Compex = value; }
        }

        public string Oen_NumeroRemolque
        {
            get { return lSt_Oen_NumeroRemolque; }
            set { lSt_Oen_NumeroRemolque = value; }
        }

        /// <summary>
        /// Forwards to the base-class BaseDeDatos, so loData (via each method) and the base-class
        /// GeneraSet/ExecConResultadoStd calls use the same database name.
        /// </summary>
        public string BasedeDatos
        {
            get { return BaseDeDatos; }
            set { BaseDeDatos = value; }
        }

        public int ID_Proveedor
        {
            get { return m_ID_Proveedor; }
            set { m_ID_Proveedor = value; }
        }

        public string Sello
        {
            get { return m_Sello; }
            set { m_Sello = value; }
        }

        public string Oen_GuiaMaster
        {
            get { return lSt_Oen_GuiaMaster; }
            set { lSt_Oen_GuiaMaster = value; }
        }

        public string Oen_GuiaHouse
        {
            get { return lSt_Oen_GuiaHouse; }
            set { lSt_Oen_GuiaHouse = value; }
        }

        public int id_MaterialPeligroso
        {
            get { return m_id_MaterialPeligroso; }
            set { m_id_MaterialPeligroso = value; }
        }

        public int oen_Bultos
        {
            get { return m_NoBultos; }
            set { m_NoBultos = value; }
        }

        /// <summary>
        /// 0 marks a new detail line. GuardaOrdenEntradaDetalle fills it from the result after an
        /// insert.
        /// </summary>
        public long ID_OrdenEntradaDetalle
        {
            get { return lLo_ID_OrdenEntradaDetalle; }
            set { lLo_ID_OrdenEntradaDetalle = value; }
        }

        public long ID_OrdenEntradaDetallePadre
        {
            get { return lLo_ID_OrdenEntradaDetallePadre; }
            set { lLo_ID_OrdenEntradaDetallePadre = value; }
        }

        public int ID_EntidadNegocioProveedorDetalle
        {
            get { return lIn_ID_EntidadNegocioProveedoretalle; }
            set { lIn_ID_EntidadNegocioProveedoretalle = value; }
        }

        public int ID_EntidadNegocioCliente
        {
            get { return lIn_ID_EntidadNegocioCliente; }
            set { lIn_ID_EntidadNegocioCliente = value; }
        }

        public int ID_Almacen
        {
            get { return Lin_ID_Almacen; }
            set { Lin_ID_Almacen = value; }
        }

        public string ID_Localidad
        {
            get { return lSt_ID_Localidad; }
            set { lSt_ID_Localidad = value; }
        }

        public long ID_Producto
        {
            get { return lLo_ID_Producto; }
            set { lLo_ID_Producto = value; }
        }

        public long ID_ProductoKit
        {
            get { return lLo_ID_ProductoKit; }
            set { lLo_ID_ProductoKit = value; }
        }

        public int ID_UnidadMedida
        {
            get { return Lin_ID_UnidadMedida; }
            set { Lin_ID_UnidadMedida = value; }
        }

        public int ID_Ingeniero
        {
            get { return lin_ID_Ingeniero; }
            set { lin_ID_Ingeniero = value; }
        }

        public string ID_Pais
        {
            get { return lSt_ID_Pais; }
            set { lSt_ID_Pais = value; }
        }

        public float Oed_CantidadAsn
        {
            get { return lFl_Oed_CantidadAsn; }
            set { lFl_Oed_CantidadAsn = value; }
        }

        public float Oed_CantidadRecibida
        {
            get { return lFl_Oed_CantidadRecibida; }
            set { lFl_Oed_CantidadRecibida = value; }
        }

        public float Oed_CantidadDisponible
        {
            get { return lFl_Oed_CantidadDisponible; }
            set { lFl_Oed_CantidadDisponible = value; }
        }

        public float Oed_CantidadApartada
        {
            get { return lFl_Oed_CantidadApartada; }
            set { lFl_Oed_CantidadApartada = value; }
        }

        public float Oed_CantidadUnidaVenta
        {
            get { return lFl_Oed_CantidadUnidaVenta; }
            set { lFl_Oed_CantidadUnidaVenta = value; }
        }

        public string Oed_Lote
        {
            get { return lSt_Oed_Lote; }
            set { lSt_Oed_Lote = value; }
        }

        public string Oed_Serie
        {
            get { return lSt_Oed_Serie; }
            set { lSt_Oed_Serie = value; }
        }

        public string Oed_SerieKit
        {
            get { return lSt_Oed_SerieKit; }
            set { lSt_Oed_SerieKit = value; }
        }

        /// <summary>
        /// Callers set a product key here. GuardaOrdenEntradaDetalle replaces it with the looked-up
        /// id or the text null.
        /// </summary>
        public string Oed_ProductoKit
        {
            get { return lSt_Oed_ProductoKit; }
            set { lSt_Oed_ProductoKit = value; }
        }

        public string Oed_SerieFabrica
        {
            get { return lSt_Oed_SerieFabrica; }
            set { lSt_Oed_SerieFabrica = value; }
        }

        public string Oed_Tarima
        {
            get { return lSt_Oed_Tarima; }
            set { lSt_Oed_Tarima = value; }
        }

        public decimal Oed_Peso
        {
            get { return ldc_Oed_Peso; }
            set { ldc_Oed_Peso = value; }
        }

        public decimal Oed_PrecioUnitarioCompra
        {
            get { return ldc_Oed_PrecioUnitarioCompra; }
            set { ldc_Oed_PrecioUnitarioCompra = value; }
        }

        public decimal Oed_PrecioUnitarioVenta
        {
            get { return ldc_Oed_PrecioUnitarioVenta; }
            set { ldc_Oed_PrecioUnitarioVenta = value; }
        }

        public string Oed_NOM
        {
            get { return lSt_Oed_NOM; }
            set { lSt_Oed_NOM = value; }
        }

        public int Oed_SecuenciaFactura
        {
            get { return Lin_Oed_SecuenciaFactura; }
            set { Lin_Oed_SecuenciaFactura = value; }
        }

        public DateTime Oed_FechaFabricacion
        {
            get { return lDt_Oed_FechaFabricacion; }
            set { lDt_Oed_FechaFabricacion = value; }
        }

        public DateTime Oed_FechaCaducidad
        {
            get { return lDt_Oed_FechaCaducidad; }
            set { lDt_Oed_FechaCaducidad = value; }
        }

        public DateTime Oed_FechaAntiguedad
        {
            get { return lDt_Oed_FechaAntiguedad; }
            set { lDt_Oed_FechaAntiguedad = value; }
        }

        public DateTime Oed_FeStringegistro
        {
            get { return lDt_Oed_FeStringegistro; }
            set { lDt_Oed_FeStringegistro = value; }
        }

        public DateTime Oed_FechaAfectacionInventario
        {
            get { return lDt_Oed_FechaAfectacionInventario; }
            set { lDt_Oed_FechaAfectacionInventario = value; }
        }

        public string Oed_Pedimento
        {
            get { return lSt_Oed_Pedimento; }
            set { lSt_Oed_Pedimento = value; }
        }

        public string Oed_PO
        {
            get { return lSt_oed_PO; }
            set { lSt_oed_PO = value; }
        }

        public string Oed_SalesOrder
        {
            get { return lSt_oed_SalesOrder; }
            set { lSt_oed_SalesOrder = value; }
        }

        public DateTime Oed_PedimentoFecha
        {
            get { return lDt_Oed_PedimentoFecha; }
            set { lDt_Oed_PedimentoFecha = value; }
        }

        public string Oed_PedimentoAduana
        {
            get { return lSt_Oed_PedimentoAduana; }
            set { lSt_Oed_PedimentoAduana = value; }
        }

        public decimal Oed_PesoBruto
        {
            get { return lDc_Oed_PesoBruto; }
            set { lDc_Oed_PesoBruto = value; }
        }

        public decimal Oed_PesoNeto
        {
            get { return lDc_Oed_PesoNeto; }
            set { lDc_Oed_PesoNeto = value; }
        }

        /// <summary>
        /// Sent as the product filter in ConsultaOrdenEntradaDetalle, with "0" when left at its
        /// default.
        /// </summary>
        public string ClaveProducto
        {
            get { return lSt_ClaveProducto; }
            set { lSt_ClaveProducto = value; }
        }

        public int ID_ProductoPresentacion
        {
            get { return lIn_ID_ProductoPresentacion; }
            set { lIn_ID_ProductoPresentacion = value; }
        }

        public string Oed_Carton
        {
            get { return lSt_Oed_Carton; }
            set { lSt_Oed_Carton = value; }
        }

        public string Oed_Proyecto
        {
            get { return lSt_Oed_Proyecto; }
            set { lSt_Oed_Proyecto = value; }
        }

        public int ID_Inconformidad
        {
            get { return lIn_ID_Inconformidad; }
            set { lIn_ID_Inconformidad = value; }
        }

        public int Id_OrdenEntradaDetalleInconformidad
        {
            get { return lIn_Id_OrdenEntradaDetalleInconformidad; }
            set { lIn_Id_OrdenEntradaDetalleInconformidad = value; }
        }

        /// <summary>
        /// Defaults to 0 and is sent unquoted as the sales unit of measure in the detail save.
        /// </summary>
        public int ID_UnidadMedidaUnidadVenta { get; set; }

        /// <summary>
        /// Read after a method returns false. On some success paths it holds "0" or an
        /// informational message rather than an empty string.
        /// </summary>
        public string Error_OrdenEntrada
        {
            get { return lSt_Error_OrdenEntrada; }
            set { lSt_Error_OrdenEntrada = value; }
        }

        public string FechaInicio
        {
            get { return lSt_FechaInicio; }
            set { lSt_FechaInicio = value; }
        }

        public string FechaTermino
        {
            get { return lSt_FechaTermino; }
            set { lSt_FechaTermino = value; }
        }

        public string EstatusEntrada
        {
            get { return lSt_EstatusEntrada; }
            set { lSt_EstatusEntrada = value; }
        }

        public string Busqueda
        {
            get { return lSt_Busqueda; }
            set { lSt_Busqueda = value; }
        }

        /// <summary>
        /// Sent to the detail query as the text True or False.
        /// </summary>
        public bool MostrarSoloCantidadRecibida
        {
            get { return lBol_MostrarSoloCantidadRecibida; }
            set { lBol_MostrarSoloCantidadRecibida = value; }
        }

        public DateTime Oen_FechaEmbarque
        {
            get { return lDt_Oen_FechaEmbarque; }
            set { lDt_Oen_FechaEmbarque = value; }
        }

        public int ID_Estado
        {
            get { return Lin_IdEstado; }
            set { Lin_IdEstado = value; }
        }

        public int ID_Roll
        {
            get { return lI_ID_Roll; }
            set { lI_ID_Roll = value; }
        }

        public int ID_Menu
        {
            get { return lI_ID_Menu; }
            set { lI_ID_Menu = value; }
        }

        /// <summary>
        /// Must be set before BitacoraEntradas runs, because the log entry copies it unchanged.
        /// </summary>
        public string EstatusBitacora
        {
            get { return lI_EstatusBitacora; }
            set { lI_EstatusBitacora = value; }
        }

        /// <summary>
        /// -1 is sent as null by the header saves; every other value, including 0, is sent as a
        /// number.
        /// </summary>
        public int ID_EntidadRelacionada
        {
            get { return lIn_EntidadRelacionada; }
            set { lIn_EntidadRelacionada = value; }
        }

        public string ID_IncidenciaRecepcion { get; set; }

        public int ID_InconformidadCIL
        {
            get { return lIn_ID_InconformidadCIL; }
            set { lIn_ID_InconformidadCIL = value; }
        }

        public string Ruta { get; set; }

        #endregion PROPIEDADES

        #region CLASES

        /// <summary>
        /// Pairs a pallet with its ticket for the list returned by ConsultaTotalTarimas.
        /// </summary>
        public class Tarimas
        {
            public string Oed_Tarima { get; set; }
            public string ID_Incidencia { get; set; }

            public Tarimas()
            {
            }
        }

        /// <summary>
        /// Carries the inputs for relocating one detail line. Every field is a string so that it
        /// can be handed to ValidaParametro directly.
        /// </summary>
        public class csParametrosUbicacionPartida : clsMELVIFEN_ClaseBase
        {
            public string ID_Incidencia { get; set; }
            public string ID_OrdenEntradaDetalle { get; set; }
            public string ID_Almacen { get; set; }
            public string ID_Localidad { get; set; }
            public string ID_Producto { get; set; }
            public string ClaveProducto { get; set; }
            public string ID_ordenentrada { get; set; }
            public string ID_PersonaUsuario { get; set; }
            public string Oed_Pedimento { get; set; }
            public string ID_Aduana { get; set; }

            public csParametrosUbicacionPartida()
            {
            }

            /// <summary>
            /// Builds the statement from the argument p, not from this instance's own properties,
            /// so an instance may pass itself or another object.
            /// </summary>
            public bool AsignaUbicacionPartida(csParametrosUbicacionPartida p)
            {
                // Takes the database from the web session key "sBase", which must exist in the
                // current HttpContext.
                BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();
                // Each parameter goes through the base-class ValidaParametro. The true flag is
                // used for the ticket, location, product key and customs declaration; the false
                // flag is used for the numeric ids. Every name after the first carries its leading
                // comma.
                Sentencia = "exec sp_MELVIFEN_ActualizaUbicacion " +
                    ValidaParametro("@ID_Incidencia", p.ID_Incidencia, true) +
                    ValidaParametro(",@ID_OrdenEntradaDetalle", p.ID_OrdenEntradaDetalle, false) +
                    ValidaParametro(",@ID_Almacen", p.ID_Almacen, false) +
                    ValidaParametro(",@ID_Localidad", p.ID_Localidad, true) +
                    ValidaParametro(",@ID_Producto", p.ID_Producto, false) +
                    ValidaParametro(",@ClaveProducto", p.ClaveProducto, true) +
                    ValidaParametro(",@id_ordenentrada", p.ID_ordenentrada, false) +
                    ValidaParametro(",@ID_PersonaUsuario", p.ID_PersonaUsuario, false) +
                    ValidaParametro(",@Oed_Pedimento", p.Oed_Pedimento, true) +
                    ValidaParametro(",@id_Aduana", p.ID_Aduana, false);
                return ExecConResultadoStd();
            }
        }

        #endregion CLASES

    }
}
