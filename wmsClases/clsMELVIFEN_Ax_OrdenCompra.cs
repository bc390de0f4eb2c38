/*
 * Moves purchase-order data between the Axapta COM connector and the application's SQL stored
 * procedures, and builds a purchase-order report that is kept in the web session. One set of
 * methods logs in to Axapta for the company in Oc_Empresa, walks a query cursor and maps each
 * record onto a new instance of this class. Another set builds an exec string for a stored
 * procedure in Sentencia and runs it through GeneraSet. The instance fields qRun, venTableBuffer
 * and axConnector are shared by every Axapta call, so each method releases them in a finally block
 * or through CerrarConexionAX. The report path reads rows from SQL first and then adds amounts and
 * texts from one-value Axapta calls.
 */
using System;
using System.Collections.Generic;
using AxaptaCOMConnector;
using System.Data;
using System.Web;
using System.Data.SqlClient;

namespace MELVIFEN.wmsClases {
    /// <summary>
    /// Each instance is both a filter and a result row: properties set by the caller drive the
    /// queries, and list-returning methods fill fresh instances of this class or of its subclasses
    /// with one order each.
    /// </summary>
    public class clsMELVIFEN_Ax_OrdenCompra : clsMELVIFEN_AxDataAccess {
        
        #region "InterfazAX"
        /// <summary>
        /// Comes from nothing Axapta or SQL returns in this class; no method here reads or writes
        /// it.
        /// </summary>
        string _Oc_Incidencia;

        public string Oc_Incidencia {
            get { return _Oc_Incidencia; }
            set { _Oc_Incidencia = value; }
        }

        string _Oc_NumeroProveedor;

        public string Oc_NumeroProveedor {
            get { return _Oc_NumeroProveedor; }
            set { _Oc_NumeroProveedor = value; }
        }

        string _Oc_NombreProveedor;

        public string Oc_NombreProveedor {
            get { return _Oc_NombreProveedor; }
            set { _Oc_NombreProveedor = value; }
        }

        string _Oc_NuOrdenCompra;

        public string Oc_NuOrdenCompra {
            get { return _Oc_NuOrdenCompra; }
            set { _Oc_NuOrdenCompra = value; }
        }

        string _Oc_Empresa;

        public string Oc_Empresa {
            get { return _Oc_Empresa; }
            set { _Oc_Empresa = value; }
        }

        string _Oc_RFC_Proveedor;

        public string Oc_RFC_Proveedor {
            get { return _Oc_RFC_Proveedor; }
            set { _Oc_RFC_Proveedor = value; }
        }

        string _Oc_Solicitante;

        public string Oc_Solicitante {
            get { return _Oc_Solicitante; }
            set { _Oc_Solicitante = value; }
        }

        /// <summary>
        /// Filled only by the report path, from the text left after the account prefix is cut off
        /// the GetItemGroupPO result.
        /// </summary>
        string _Oc_Concepto;

        public string Oc_Concepto {
            get { return _Oc_Concepto; }
            set { _Oc_Concepto = value; }
        }

        string _Oc_CuentaContable;

        public string Oc_CuentaContable {
            get { return _Oc_CuentaContable; }
            set { _Oc_CuentaContable = value; }
        }

        string _Oc_EstatusDesc;

        /// <summary>
        /// Text label for Oc_ID_Estatus, produced by ValidaTipoEstatus; for example a status of 3
        /// gives "Facturado".
        /// </summary>
        public string Oc_EstatusDesc {
            get { return _Oc_EstatusDesc; }
            set { _Oc_EstatusDesc = value; }
        }
        
        int _ID_OrdenCompra;

        public int ID_OrdenCompra
        {
            get { return _ID_OrdenCompra; }
            set { _ID_OrdenCompra = value; }
        }
        
        int _Oc_ID_PersonaUsuario;

        public int Oc_ID_PersonaUsuario
        {
            get { return _Oc_ID_PersonaUsuario; }
            set { _Oc_ID_PersonaUsuario = value; }
        }
                
        int _Oc_TipoProveedor;

        public int Oc_TipoProveedor
        {
            get { return _Oc_TipoProveedor; }
            set { _Oc_TipoProveedor = value; }
        }

        int _Oc_Archivos;

        public int Oc_Archivos
        {
            get { return _Oc_Archivos; }
            set { _Oc_Archivos = value; }
        }

        int _Oc_ID_Empresa;

        public int Oc_ID_Empresa
        {
            get { return _Oc_ID_Empresa; }
            set { _Oc_ID_Empresa = value; }
        }

        int _Oc_deServicio;

        public int Oc_deServicio
        {
            get { return _Oc_deServicio; }
            set { _Oc_deServicio = value; }
        }

        /// <summary>
        /// Axapta PurchStatus parsed as an integer; ValidaTipoEstatus maps 1 to 4 to labels and
        /// gives an empty string for anything else.
        /// </summary>
        int _Oc_ID_Estatus;

        public int Oc_ID_Estatus
        {
            get { return _Oc_ID_Estatus; }
            set { _Oc_ID_Estatus = value; }
        }
                
        /// <summary>
        /// Set only by GetImporteTotalOC, from the double returned by GetAmountPO.
        /// </summary>
        double _Total;

        public double Total
        {
            get { return _Total; }
            set { _Total = value; }
        }

        decimal _Oc_MontoTotal;

        public decimal Oc_MontoTotal
        {
            get { return _Oc_MontoTotal; }
            set { _Oc_MontoTotal = value; }
        }

        decimal _Oc_Importe;

        public decimal Oc_Importe
        {
            get { return _Oc_Importe; }
            set { _Oc_Importe = value; }
        }
        

        /// <summary>
        /// Nullable dates set by GetOrdenesCompraAX. ConsultaDatos_ReporteFactura also reads
        /// Oc_FechaAlta and Oc_FechaEntrega as the start and end of the report period, and sends an
        /// empty string when either has no value.
        /// </summary>
        DateTime? _Oc_FechaAlta;

        public DateTime? Oc_FechaAlta
        {
            get { return _Oc_FechaAlta; }
            set { _Oc_FechaAlta = value; }
        }

        DateTime? _Oc_FechaEntrega;

        public DateTime? Oc_FechaEntrega
        {
            get { return _Oc_FechaEntrega; }
            set { _Oc_FechaEntrega = value; }
        }

        DateTime? _Oc_FechaRegistro;

        public DateTime? Oc_FechaRegistro
        {
            get { return _Oc_FechaRegistro; }
            set { _Oc_FechaRegistro = value; }
        }

        DateTime _Oc_FechaProgramada_Pago;

        public DateTime Oc_FechaProgramada_Pago
        {
            get { return _Oc_FechaProgramada_Pago; }
            set { _Oc_FechaProgramada_Pago = value; }
        }

        /// <summary>
        /// Non-nullable twins of Oc_FechaAlta and Oc_FechaEntrega. Only Cargar_Lista_OrdenCompra
        /// and CargarObjeto fill them, so which pair holds a value depends on the path that created
        /// the row.
        /// </summary>
        DateTime _Oc_Fecha_Alta;

        public DateTime Oc_Fecha_Alta
        {
            get { return _Oc_Fecha_Alta; }
            set { _Oc_Fecha_Alta = value; }
        }

        DateTime _Oc_Fecha_Entrega;

        public DateTime Oc_Fecha_Entrega
        {
            get { return _Oc_Fecha_Entrega; }
            set { _Oc_Fecha_Entrega = value; }
        }

        /// <summary>
        /// Kept as a short-date string rather than a DateTime, so any value it holds is already
        /// formatted with the current culture.
        /// </summary>
        string _Oc_FechaFactura;

        public string Oc_FechaFactura
        {
            get { return _Oc_FechaFactura; }
            set { _Oc_FechaFactura = value; }
        }

        string _Oc_NoFactura;

        public string Oc_NoFactura
        {
            get { return _Oc_NoFactura; }
            set { _Oc_NoFactura = value; }
        }

        decimal _Oc_MontoFactura;

        public decimal Oc_MontoFactura
        {
            get { return _Oc_MontoFactura; }
            set { _Oc_MontoFactura = value; }
        }

        string _Oc_Departamento;

        public string Oc_Departamento
        {
            get { return _Oc_Departamento; }
            set { _Oc_Departamento = value; }
        }

        string _Fac_Divisa;

        public string Fac_Divisa
        {
            get { return _Fac_Divisa; }
            set { _Fac_Divisa = value; }
        }

        DateTime _Registro;

        public DateTime Registro
        {
            get { return _Registro; }
            set { _Registro = value; }
        }

        string _Fac_Observaciones;

        public string Fac_Observaciones
        {
            get { return _Fac_Observaciones; }
            set { _Fac_Observaciones = value; }
        }

        string _NombreUsuario;

        public string NombreUsuario
        {
            get { return _NombreUsuario; }
            set { _NombreUsuario = value; }
        }

        /// <summary>
        /// Shared out-target for int.TryParse when reading the department dimension; its value
        /// after a call is only meaningful when TryParse returned true.
        /// </summary>
        int TryInt = 0;

        #endregion

        public clsMELVIFEN_Ax_OrdenCompra() { }

        /// <summary>
        /// Sets the three keys the Axapta calls need: the company for login, the vendor for
        /// getListPOVend and the order number for line and amount lookups.
        /// </summary>
        public clsMELVIFEN_Ax_OrdenCompra(string Empresa, string NuOrdenCompra, string NuProveedor) {

            this.Oc_Empresa = Empresa;
            this.Oc_NumeroProveedor = NuProveedor;
            this.Oc_NuOrdenCompra = NuOrdenCompra;
        }

        /// <summary>
        /// Reads every order of Oc_NumeroProveedor from Axapta and, if there is at least one,
        /// writes them all to SQL through ExportarOrdenCompra_ADS. It does not assign Resultado
        /// itself, so the DataSet it returns is whatever GeneraSet or earlier work left in that
        /// field.
        /// </summary>
        public DataSet GetOrdenesCompraAX() {

            // The login happens before the try, so if Login throws, the exception reaches the
            // caller and no cleanup runs.
            axConnector = this.Login(new csLogin(this.Oc_Empresa, false));

            try {
                List<clsMELVIFEN_Ax_OrdenCompra> lstOrdenCompra = new List<clsMELVIFEN_Ax_OrdenCompra>();

                // Obtiene lista de ordenes de compra
                object param = null;
                // getListPOVend takes six arguments; only the first carries the vendor, and the
                // null-valued param fills the other five slots.
                this.qRun = (IAxaptaObject)axConnector.CallStaticClassMethod("AXNET_DAO", "getListPOVend", this.Oc_NumeroProveedor, param, param, param, param, param);

                // The cursor's next call returns a truthy value while records remain. getNo(1)
                // then gives the current record of the first data source.
                while (Convert.ToBoolean(this.qRun.Call("next", param, param, param, param, param, param))) {

                    this.venTableBuffer = (IAxaptaRecord)this.qRun.Call("getNo", 1, param, param, param, param, param);

                    clsMELVIFEN_Ax_OrdenCompra objRow = new clsMELVIFEN_Ax_OrdenCompra();
                    objRow.Oc_NuOrdenCompra = (string)venTableBuffer.get_field("PurchId");
                    // DateTime.Parse throws when a field's text is not a date; the catch below
                    // then stops the whole loop, and the export of rows already read does not run.
                    objRow.Oc_FechaAlta = DateTime.Parse(venTableBuffer.get_field("CreatedDate").ToString());
                    objRow.Oc_FechaEntrega = DateTime.Parse(venTableBuffer.get_field("DeliveryDate").ToString());
                    objRow.Oc_NumeroProveedor = (string)venTableBuffer.get_field("InvoiceAccount");
                    objRow.Oc_NombreProveedor = (string)venTableBuffer.get_field("PurchName");
                    objRow.Oc_ID_Estatus = int.Parse(venTableBuffer.get_field("PurchStatus").ToString());
                    objRow.Oc_Empresa = Oc_Empresa;
                    // Dimension[1] is read as the department id. A non-numeric value such as "ADM"
                    // gives 0, "12" gives 12, and an exception from the field read is swallowed so
                    // ID_Departamento stays 0.
                    try { objRow.ID_Departamento = int.TryParse(venTableBuffer.get_field("Dimension[1]").ToString(), out TryInt) ? TryInt : 0; } catch (Exception ex) { }

                    lstOrdenCompra.Add(objRow);
                }
                // An empty list skips the export entirely, so no stored procedure runs when the
                // vendor has no orders.
                if (lstOrdenCompra.Count > 0) ExportarOrdenCompra_ADS(lstOrdenCompra);

            } catch (Exception ex) {
                // Errors are reported through ErrorAx rather than thrown; callers must check it to
                // tell a failure from an empty result.
                this.ErrorAx = ex.Message;
            }
            finally {
                // Releases the COM cursor and record before disposing the connection and nulls
                // each field, so a later method on the same instance cannot release them a second
                // time.
                if (this.qRun != null && System.Runtime.InteropServices.Marshal.IsComObject(this.qRun))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.qRun);
                this.qRun = null;

                if (this.venTableBuffer != null && System.Runtime.InteropServices.Marshal.IsComObject(this.venTableBuffer))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.venTableBuffer);
                this.venTableBuffer = null;

                DisposeAXConection(ref axConnector);
            }

            return Resultado;
        }

        public string ExportarOrdenCompra_ADS(List<clsMELVIFEN_Ax_OrdenCompra> lstOrdenCompra) {

            // The target database comes from the session key "sBase". If that key is missing,
            // ToString throws before any statement is built.
            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();

            foreach (clsMELVIFEN_Ax_OrdenCompra obj in lstOrdenCompra) {
                Sentencia = "exec sp_MELVIFEN_Ax_ExportaOrdenCompra ";
                // Each validarParametro call adds one parameter. The third argument is true for
                // text and date values and false for numeric ones, and RemoverUltimaComa trims the
                // trailing separator once all have been added.
                Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Tipo", "2", false);
                Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@ID_OrdenCompra", obj.ID_OrdenCompra.ToString(), false);
                Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_ID_Empresa", obj.Oc_ID_Empresa.ToString(), false);
                // The user id is read from session key "Id_Persona" for every row, not from the
                // row's own Oc_ID_PersonaUsuario.
                Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_ID_PersonaUsuario", HttpContext.Current.Session["Id_Persona"].ToString().Trim(), false);
                Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_NuOrdenCompra", obj.Oc_NuOrdenCompra, true);
                Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_NuProveedor", obj.Oc_NumeroProveedor, true);
                Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_NombreProveedor", obj.Oc_NombreProveedor, true);
                Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_TipoProveedor", obj.Oc_TipoProveedor.ToString(), false);
                Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_Archivos", obj.Oc_Archivos.ToString(), false);
                // Null dates are sent as empty strings. Present ones use ToShortDateString, so the
                // text follows the server culture, for example 05/03/2024 under a day-first
                // culture.
                Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_FechaEntrega", (obj.Oc_FechaEntrega != null ? obj.Oc_FechaEntrega.Value.ToShortDateString() : ""), true);
                Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_FechaAlta", (obj.Oc_FechaAlta != null ? obj.Oc_FechaAlta.Value.ToShortDateString() : ""), true);
                Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_MontoTotal", obj.Oc_MontoTotal.ToString(), false);
                Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_Cuenta", obj.Oc_Empresa, true);
                Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_deServicio", obj.Oc_deServicio.ToString(), false);
                Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_RFC_Proveedor", obj.Oc_RFC_Proveedor, true);
                Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_Importe", obj.Oc_Importe.ToString(), false);
                Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_Solicitante", obj.Oc_Solicitante, true);
                Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_Concepto", obj.Oc_Concepto, true);
                Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_CuentaContable", obj.Oc_CuentaContable, true);
                Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_ID_Estatus", obj.Oc_ID_Estatus.ToString(), false);
                Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@ID_Departamento", obj.ID_Departamento.ToString(), false);
                Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa(Sentencia);

                // One round trip per order: a list of 50 orders gives 50 separate executions.
                GeneraSet();
            }
            
            return MensajeDeResultado;
        }

        public DataSet GetOrdenesCompraWMS() {
            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();

            Sentencia = "exec sp_MELVIFEN_Ax_ExportaOrdenCompra ";
            Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Tipo", "1", false);
            Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@ID_OrdenCompra", this.ID_OrdenCompra.ToString(), false);
            Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_ID_Empresa", this.Oc_ID_Empresa.ToString(), false);
            Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_NuOrdenCompra", this.Oc_NuOrdenCompra, true);
            Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_NuProveedor", this.Oc_NumeroProveedor, true);
            Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_NombreProveedor", this.Oc_NombreProveedor, true);
            Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_Archivos", this.Oc_Archivos.ToString(), false);
            Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_deServicio", this.Oc_deServicio.ToString(), false);
            Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@ID_Persona", ID_Persona.ToString(), false);
            Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_Cuenta", Oc_Empresa, true);
            Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa(Sentencia);

            return GeneraSet();
        }

        /// <summary>
        /// Asks Axapta for the total of Oc_NuOrdenCompra and wraps it as a single-row DataSet of
        /// this class's properties, with the amount in Total.
        /// </summary>
        public DataSet GetImporteTotalOC() {

            axConnector = this.Login(new csLogin(this.Oc_Empresa, false));

            try {
                List<clsMELVIFEN_Ax_OrdenCompra> lstOrdenCompra = new List<clsMELVIFEN_Ax_OrdenCompra>();

                object param = null;
                clsMELVIFEN_Ax_OrdenCompra objRow = new clsMELVIFEN_Ax_OrdenCompra();
                // The result is cast with (double), an unboxing cast, so a boxed value of any
                // other numeric type throws InvalidCastException. The catch records that in
                // ErrorAx, and Resultado keeps its previous content.
                objRow.Total = (double)axConnector.CallStaticClassMethod("AXNET_DAO", "GetAmountPO", this.Oc_NuOrdenCompra, param, param, param, param, param);
                lstOrdenCompra.Add(objRow);
                Resultado = clsMELVIFEN_PersistDataUtilies.ToDataSet(lstOrdenCompra);


            } catch (Exception ex) {
                this.ErrorAx = ex.Message;
            }
            finally {
                // This method never sets qRun or venTableBuffer; the block still releases any left
                // on the instance by an earlier call.
                if (this.qRun != null && System.Runtime.InteropServices.Marshal.IsComObject(this.qRun))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.qRun);
                this.qRun = null;

                if (this.venTableBuffer != null && System.Runtime.InteropServices.Marshal.IsComObject(this.venTableBuffer))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.venTableBuffer);
                this.venTableBuffer = null;

                DisposeAXConection(ref axConnector);
            }

            return Resultado;
        }

        /// <summary>
        /// Holds one purchase-order line. As a subclass it reuses the parent's Axapta helpers and
        /// shared connection fields.
        /// </summary>
        public class clsMELVIFEN_Ax_OrdenCompraDetalle : clsMELVIFEN_Ax_OrdenCompra {

            #region "InterfazAX"
            string _Ocd_DescripcionProducto;

            public string Ocd_DescripcionProducto
            {
                get { return _Ocd_DescripcionProducto; }
                set { _Ocd_DescripcionProducto = value; }
            }

            string _Ocd_UnidadMedida;

            public string Ocd_UnidadMedida
            {
                get { return _Ocd_UnidadMedida; }
                set { _Ocd_UnidadMedida = value; }
            }

            string _Ocd_Moneda;

            public string Ocd_Moneda
            {
                get { return _Ocd_Moneda; }
                set { _Ocd_Moneda = value; }
            }

            int _ID_OrdenCompraDet;

            public int ID_OrdenCompraDet
            {
                get { return _ID_OrdenCompraDet; }
                set { _ID_OrdenCompraDet = value; }
            }

            int _Ocd_ID_OrdenCompra;

            public int Ocd_ID_OrdenCompra
            {
                get { return _Ocd_ID_OrdenCompra; }
                set { _Ocd_ID_OrdenCompra = value; }
            }

            int _Ocd_ID_PersonaUsuario;

            public int Ocd_ID_PersonaUsuario
            {
                get { return _Ocd_ID_PersonaUsuario; }
                set { _Ocd_ID_PersonaUsuario = value; }
            }

            /// <summary>
            /// Quantity, unit price and line amount are doubles because the loader unboxes the
            /// Axapta fields directly as double.
            /// </summary>
            double _Ocd_CantidadProductos;

            public double Ocd_CantidadProductos
            {
                get { return _Ocd_CantidadProductos; }
                set { _Ocd_CantidadProductos = value; }
            }

            double _Ocd_PrecioUnitario;

            public double Ocd_PrecioUnitario
            {
                get { return _Ocd_PrecioUnitario; }
                set { _Ocd_PrecioUnitario = value; }
            }

            /// <summary>
            /// Holds the Axapta TaxGroup code as text, not a rate or amount.
            /// </summary>
            string _Ocd_IVA;

            public string Ocd_IVA
            {
                get { return _Ocd_IVA; }
                set { _Ocd_IVA = value; }
            }

            double _Ocd_ImporteTotalSinIVA;

            public double Ocd_ImporteTotalSinIVA
            {
                get { return _Ocd_ImporteTotalSinIVA; }
                set { _Ocd_ImporteTotalSinIVA = value; }
            }

            DateTime _Ocd_FechaAlta;

            public DateTime Ocd_FechaAlta
            {
                get { return _Ocd_FechaAlta; }
                set { _Ocd_FechaAlta = value; }
            }
            #endregion

            /// <summary>
            /// Only the order number and company are needed: the company picks the login and the
            /// order number is the argument to getListPOLines.
            /// </summary>
            public clsMELVIFEN_Ax_OrdenCompraDetalle(string Oc_NuOrdenCompra, string Empresa) {
                this.Oc_NuOrdenCompra = Oc_NuOrdenCompra;
                this.Oc_Empresa = Empresa;
            }

            /// <summary>
            /// Lists the lines of Oc_NuOrdenCompra from Axapta as a DataSet. On any error ErrorAx
            /// is set and Resultado keeps its earlier value.
            /// </summary>
            public DataSet GetOrdenesCompraAXDetalle() {

                axConnector = this.Login(new csLogin(this.Oc_Empresa, false));

                try {
                    // The list is typed to the parent class so it can be handed to ToDataSet,
                    // while each element is really a detail row.
                    List<clsMELVIFEN_Ax_OrdenCompra> lstOrdenCompraDet = new List<clsMELVIFEN_Ax_OrdenCompra>();

                    object param = null;
                    this.qRun = (IAxaptaObject)axConnector.CallStaticClassMethod("AXNET_DAO", "getListPOLines", this.Oc_NuOrdenCompra, param, param, param, param, param);

                    while (Convert.ToBoolean(this.qRun.Call("next", param, param, param, param, param, param))) {

                        this.venTableBuffer = (IAxaptaRecord)this.qRun.Call("getNo", 1, param, param, param, param, param);

                        clsMELVIFEN_Ax_OrdenCompraDetalle objRow = new clsMELVIFEN_Ax_OrdenCompraDetalle(this.Oc_NuOrdenCompra, this.Oc_Empresa);
                        objRow.Ocd_DescripcionProducto = (string)venTableBuffer.get_field("Name");
                        // Each (double) cast unboxes the field; a record whose quantity, price or
                        // amount comes back as another type throws, and the whole read ends in the
                        // catch.
                        objRow.Ocd_CantidadProductos = (double)venTableBuffer.get_field("QtyOrdered");
                        objRow.Ocd_UnidadMedida = (string)venTableBuffer.get_field("PurchUnit");
                        objRow.Ocd_PrecioUnitario = (double)venTableBuffer.get_field("PurchPrice");
                        objRow.Ocd_IVA = (string)venTableBuffer.get_field("TaxGroup");
                        objRow.Ocd_ImporteTotalSinIVA = (double)venTableBuffer.get_field("LineAmount");
                        objRow.Ocd_Moneda = (string)venTableBuffer.get_field("CurrencyCode");

                        lstOrdenCompraDet.Add(objRow);
                    }

                    // The freshly created DataSet is replaced on the next line by the converted
                    // list, so only the ToDataSet result is kept.
                    Resultado = new DataSet();
                    Resultado = clsMELVIFEN_PersistDataUtilies.ToDataSet(lstOrdenCompraDet);

                } catch (Exception ex) {
                    this.ErrorAx = ex.Message;
                }
                finally {
                    if (this.qRun != null && System.Runtime.InteropServices.Marshal.IsComObject(this.qRun))
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.qRun);
                    this.qRun = null;

                    if (this.venTableBuffer != null && System.Runtime.InteropServices.Marshal.IsComObject(this.venTableBuffer))
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.venTableBuffer);
                    this.venTableBuffer = null;

                    DisposeAXConection(ref axConnector);
                }

                return Resultado;
            }
        }

        #region "Reportes"
        
        /// <summary>
        /// Builds the report data set and stores it in session key "lst_ReporteAX". SQL rows come
        /// from ConsultaDatos_ReporteFactura, and then each order gets its amount, requester,
        /// department, account and concept from Axapta. On failure the key is set to null and the
        /// message goes to ErrorAx.
        /// </summary>
        public void GeneraDatos_OrdenCompra_Reporte() {
            // Ejecuta_FuncionAX disposes any open connector and logs in again on every call, so
            // this login is replaced by the first per-row call. Each order therefore costs four
            // Axapta logins.
            AbrirConexionAX();
            try {
            List<object> lstParamValues = new List<object>();

            List<clsMELVIFEN_Ax_OrdenCompra> lst_OrdenCompra = ConsultaDatos_ReporteFactura();

            if (lst_OrdenCompra.Count > 0) {
                foreach (clsMELVIFEN_Ax_OrdenCompra item in lst_OrdenCompra) {
                    // One list is reused for all rows; clearing it first keeps exactly one value,
                    // the current order number, as the argument.
                    lstParamValues.Clear();
                    lstParamValues.Add(item.Oc_NuOrdenCompra);
                    // decimal.Parse of the returned value's text throws on non-numeric output.
                    // Ejecuta_FuncionAX rethrows, so one bad order sends the whole report to the
                    // catch below.
                    item.Oc_Importe = decimal.Parse(Ejecuta_FuncionAX(2, "AXNET_DAO", "GetAmountPO", ConsultaParametros_FuncionAX("AXNET_DAO", "GetAmountPO", lstParamValues)).ToString());
                    item.Oc_Solicitante = Ejecuta_FuncionAX(2, "AXNET_DAO", "GetSolicitantePO", ConsultaParametros_FuncionAX("AXNET_DAO", "GetSolicitantePO", lstParamValues)).ToString();
                    item.Oc_Departamento = Ejecuta_FuncionAX(2, "AXNET_DAO", "GetDep", ConsultaParametros_FuncionAX("AXNET_DAO", "GetDep", lstParamValues)).ToString();

                    string strItemGroupPO = Ejecuta_FuncionAX(2, "AXNET_DAO", "GetItemGroupPO", ConsultaParametros_FuncionAX("AXNET_DAO", "GetItemGroupPO", lstParamValues)).ToString();
                    // Obten_ValueArray with index 0 and a space separator gives the account. The
                    // concept is the rest of the string after that many characters, trimmed. If
                    // the call returned "6010" for "6010 Papeleria", Remove(0, 4) leaves "
                    // Papeleria" and Trim gives "Papeleria".
                    item.Oc_CuentaContable = clsMELVIFEN_ClaseBase.Obten_ValueArray(strItemGroupPO, 0, ' ');
                    item.Oc_Concepto = item.Oc_CuentaContable != null ? strItemGroupPO.Remove(0, item.Oc_CuentaContable.Trim().Length).Trim() : "";
                }
                DataSet dst_Consulta = clsMELVIFEN_PersistDataUtilies.ToDataSet(lst_OrdenCompra);
                if (dst_Consulta != null) {
                    HttpContext.Current.Session["lst_ReporteAX"] = dst_Consulta;
                }
                else HttpContext.Current.Session["lst_ReporteAX"] = null;
                    
            }
            else {
                // When the period has no orders, a single placeholder row carries the message in
                // Oc_NombreProveedor, so the report shows text instead of an empty table.
                lst_OrdenCompra = new List<clsMELVIFEN_Ax_OrdenCompra>();
                clsMELVIFEN_Ax_OrdenCompra ax_OrdenCompra = new clsMELVIFEN_Ax_OrdenCompra();
                ax_OrdenCompra.Oc_NombreProveedor = "No existen datos para mostrar en el periodo consultado";
                lst_OrdenCompra.Add(ax_OrdenCompra);

                DataSet dst_Consulta = clsMELVIFEN_PersistDataUtilies.ToDataSet(lst_OrdenCompra);

                HttpContext.Current.Session["lst_ReporteAX"] = dst_Consulta;
            }
            } catch (Exception ex) {
                this.ErrorAx = ex.Message;
                HttpContext.Current.Session["lst_ReporteAX"] = null;
            } finally {
                CerrarConexionAX();
            }

        }

        /// <summary>
        /// Runs sp_RPT_FacturaRevision filtered by order number, period and company, and maps each
        /// row to a clsMELVIFEN_Ax_Factura. That object is added to a list of this class, so the
        /// invoice class derives from it.
        /// </summary>
        List<clsMELVIFEN_Ax_OrdenCompra> ConsultaDatos_ReporteFactura() {
            List<clsMELVIFEN_Ax_OrdenCompra> lst_Result = new List<clsMELVIFEN_Ax_OrdenCompra>();
            
            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();
            Sentencia = "exec sp_RPT_FacturaRevision ";
            // Here RemoverUltimaComa is applied to the joined parameter text before it is
            // appended, unlike the other builders, which trim the whole statement.
            Sentencia +=  clsMELVIFEN_ClaseBase.RemoverUltimaComa(clsMELVIFEN_ClaseBase.validarParametro("@OrdenCompra", Oc_NuOrdenCompra, true) 
                                                            + clsMELVIFEN_ClaseBase.validarParametro("@FechaInicio", Oc_FechaAlta.HasValue ? Oc_FechaAlta.Value.ToShortDateString() : "", true)
                                                            + clsMELVIFEN_ClaseBase.validarParametro("@FechaFin", Oc_FechaEntrega.HasValue ? Oc_FechaEntrega.Value.ToShortDateString() : "", true)
                                                            + clsMELVIFEN_ClaseBase.validarParametro("@Oc_Cuenta", Oc_Empresa, true));

            // The loop reads Resultado.Tables[0], so it expects GeneraSet to leave its result in
            // Resultado with at least one table.
            GeneraSet();
            DateTime dt_result;
            decimal dc_result;

            foreach (DataRow vRow in Resultado.Tables[0].Rows) {
                // int.Parse is used for ID_OrdenCompra and Oc_ID_Empresa, so an empty or
                // non-numeric value throws and ends the mapping. Dates and the invoice amount use
                // TryParse and are simply left unset when they do not parse.
                clsMELVIFEN_Ax_Factura ax_Factura = new clsMELVIFEN_Ax_Factura(vRow["Oc_NuProveedor"].ToString(), vRow["Fac_NoFactura"].ToString(), int.Parse(vRow["ID_OrdenCompra"].ToString()));
                ax_Factura.Oc_ID_Empresa = int.Parse(vRow["Oc_ID_Empresa"].ToString());
                ax_Factura.Oc_NuOrdenCompra = vRow["Oc_NuOrdenCompra"].ToString();
                if (DateTime.TryParse(vRow["Oc_FechaAlta"].ToString(), out dt_result)) ax_Factura.Oc_FechaAlta = dt_result;
                if (DateTime.TryParse(vRow["Oc_FechaEntrega"].ToString(), out dt_result)) ax_Factura.Oc_FechaEntrega = dt_result;
                if (DateTime.TryParse(vRow["Oc_FechaProgramada_Pago"].ToString(), out dt_result)) ax_Factura.Oc_FechaProgramada_Pago = dt_result;
                if (DateTime.TryParse(vRow["Fac_FechaFactura"].ToString(), out dt_result)) ax_Factura.Oc_FechaFactura = dt_result.ToShortDateString();
                ax_Factura.Oc_NombreProveedor = vRow["Oc_NombreProveedor"] != null ? vRow["Oc_NombreProveedor"].ToString() : "";
                // An indexer value that is present but non-numeric still reaches int.Parse and
                // throws.
                ax_Factura.Oc_ID_Estatus = vRow["Oc_ID_Estatus"] != null ? int.Parse(vRow["Oc_ID_Estatus"].ToString()) : 0;
                if (decimal.TryParse(vRow["Fac_MontoFactura"].ToString(), out dc_result)) ax_Factura.Oc_MontoFactura = dc_result;
                // The invoice number shown in the report is taken from the invoice object's
                // Fac_Numero, not read again from the row.
                ax_Factura.Oc_NoFactura = ax_Factura.Fac_Numero;
                ax_Factura.Oc_Departamento = vRow["Oc_Departamento"].ToString();
                ax_Factura.Oc_EstatusDesc = ValidaTipoEstatus(ax_Factura.Oc_ID_Estatus);
                ax_Factura.Oc_Empresa = Oc_Empresa;
                ax_Factura.Fac_Divisa = vRow["Oc_Divisa"].ToString();
                if (DateTime.TryParse(vRow["Registro"].ToString(), out dt_result)) ax_Factura.Registro = dt_result;
                ax_Factura.Fac_Observaciones = vRow["Observaciones"].ToString();
                ax_Factura.NombreUsuario = vRow["NombreUsuario"].ToString();

                lst_Result.Add(ax_Factura);
            }
            return lst_Result;
        }

        /// <summary>
        /// Casts each element back to this class through the foreach variable. Any element of
        /// another type throws InvalidCastException, and null elements are copied through as null.
        /// </summary>
        List<clsMELVIFEN_Ax_OrdenCompra> ConvertiLista(List<object> list) {
            List<clsMELVIFEN_Ax_OrdenCompra> lst_Result = new List<clsMELVIFEN_Ax_OrdenCompra>();
            foreach (clsMELVIFEN_Ax_OrdenCompra item in list) {
                lst_Result.Add(item);
            }
            return lst_Result;
        }

        /// <summary>
        /// Fills Oc_Importe for each order with GetAmountPO and does nothing for an empty list. It
        /// has no try, so an exception propagates to the caller before CerrarConexionAX runs.
        /// </summary>
        void Cargar_ListaOrdenCompra_Importe(List<clsMELVIFEN_Ax_OrdenCompra> lstOrdenCompra) {
            if (lstOrdenCompra.Count > 0) {
                List<object> lstParamValues = new List<object>();
                AbrirConexionAX();
                foreach (clsMELVIFEN_Ax_OrdenCompra item in lstOrdenCompra) {
                    lstParamValues.Clear();
                    lstParamValues.Add(item.Oc_NuOrdenCompra);
                    item.Oc_Importe = decimal.Parse(Ejecuta_FuncionAX(2, "AXNET_DAO", "GetAmountPO", ConsultaParametros_FuncionAX("AXNET_DAO", "GetAmountPO", lstParamValues)).ToString());
                }
                CerrarConexionAX();
            }
        }

        /// <summary>
        /// Common cleanup for the report path: releases the COM wrappers held by the instance,
        /// nulls them, then disposes the connector through the base class.
        /// </summary>
        private void CerrarConexionAX() {
            if (this.qRun != null && System.Runtime.InteropServices.Marshal.IsComObject(this.qRun))
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.qRun);
            this.qRun = null;

            if (this.venTableBuffer != null && System.Runtime.InteropServices.Marshal.IsComObject(this.venTableBuffer))
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.venTableBuffer);
            this.venTableBuffer = null;

            DisposeAXConection(ref axConnector);
        }

        /// <summary>
        /// A failed login is swallowed after cleanup, so callers carry on with no connector.
        /// Ejecuta_FuncionAX does not depend on it, because it logs in again itself.
        /// </summary>
        private void AbrirConexionAX() {
            try {
                axConnector = this.Login(new csLogin(this.Oc_Empresa, false));
            } catch (System.Exception ex) {
                CerrarConexionAX();
            }
        }
        #endregion

        /// <summary>
        /// Builds the six-slot argument list for a static Axapta call. The first parameter is
        /// matched against the class name "AXNET_DAO" and the second against the method name. For
        /// GetAmountPO with ["PO-1"] it returns ["PO-1", null, null, null, null, null].
        /// </summary>
        private List<object> ConsultaParametros_FuncionAX(string Metodo, string Clase, List<object> lst_value) {
            List<object> lstParamValues = new List<object>();

            switch (Metodo) {
                case "AXNET_DAO":
                    switch (Clase) {
                        // getListPOVend is given six nulls here, so called this way it receives no
                        // vendor value.
                        case "getListPOVend":
                            AgregarValoresDefault_lstParametrosAX(6, lstParamValues);
                            break;
                        case "GetAmountPO":
                            lstParamValues.Add(lst_value[0]);
                            AgregarValoresDefault_lstParametrosAX(5, lstParamValues);
                            break;
                        case "GetSolicitantePO":
                            lstParamValues.Add(lst_value[0]);
                            AgregarValoresDefault_lstParametrosAX(5, lstParamValues);
                            break;
                        case "GetDep":
                            lstParamValues.Add(lst_value[0]);
                            AgregarValoresDefault_lstParametrosAX(5, lstParamValues);
                            break;
                        case "GetItemGroupPO":
                            lstParamValues.Add(lst_value[0]);
                            AgregarValoresDefault_lstParametrosAX(5, lstParamValues);
                            break;
                        // An unknown class or method gives an empty list, and the EjecutaQueryAX
                        // methods then throw ArgumentOutOfRangeException when they read
                        // lstValues[0].
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
            return lstParamValues;
        }

        /// <summary>
        /// Appends index null entries, padding the list so that the later calls, which always read
        /// six slots, can index it.
        /// </summary>
        private void AgregarValoresDefault_lstParametrosAX(int index, List<object> lst) {
            object param = null;
            for (int i = 0; i < index; i++) {
                lst.Add(param);
            }
        }

        /// <summary>
        /// Runs a static Axapta method on a fresh login. Tipo 1 returns a list built from the
        /// cursor records, Tipo 2 returns the single value, and any other Tipo returns null. Errors
        /// are recorded in ErrorAx and rethrown.
        /// </summary>
        private object Ejecuta_FuncionAX(int Tipo, string Clase, string Metodo, List<object> lstValues) {
            object obj_Result = null;

            try {
                // Any connector already open on the instance is disposed first, so each call uses
                // its own session. The second csLogin argument is true here but false in every
                // other login in this class.
                if (axConnector != null) DisposeAXConection(ref axConnector);
                axConnector = this.Login(new csLogin(this.Oc_Empresa, true));
                object param = null;

                if (Tipo == 1) {
                    obj_Result = EjecutaQueryAX_NDatos(axConnector, param, Clase, Metodo, lstValues);
                }
                if (Tipo == 2) {
                    obj_Result = EjecutaQueryAX_1Dato(axConnector, param, Clase, Metodo, lstValues);
                }

            } catch (Exception ex) {
                this.ErrorAx = ex.Message;
                throw;
            } finally {
            }

            return obj_Result;
        }

        /// <summary>
        /// Passes exactly the first six list entries as the method's arguments; a list shorter than
        /// six throws before Axapta is called.
        /// </summary>
        private object EjecutaQueryAX_1Dato(Axapta2Class axConnector, object OptParamHandler, string Clase, string Metodo, List<object> lstValues) {
            object Result;
            return Result = (object)axConnector.CallStaticClassMethod(Clase, Metodo, lstValues[0], lstValues[1], lstValues[2], lstValues[3], lstValues[4], lstValues[5]);
        }

        /// <summary>
        /// Walks the returned query cursor and converts each record with CargarObjeto. qRun stays
        /// set on the instance afterwards, so CerrarConexionAX or a finally block must release it.
        /// </summary>
        private List<object> EjecutaQueryAX_NDatos(Axapta2Class axConnector, object OptParamHandler, string Clase, string Metodo, List<object> lstValues) {
            List<object> lst_Result = new List<object>();
            
            this.qRun = (IAxaptaObject)axConnector.CallStaticClassMethod(Clase, Metodo, lstValues[0], lstValues[1], lstValues[2], lstValues[3], lstValues[4], lstValues[5]);

            while (Convert.ToBoolean(this.qRun.Call("next", OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler))) {

                this.venTableBuffer = (IAxaptaRecord)this.qRun.Call("getNo", 1, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler);
                lst_Result.Add(CargarObjeto(Metodo, venTableBuffer));
            }

            return lst_Result;
        }

        /// <summary>
        /// Only getListPOVend records are converted; for any other method name null is returned,
        /// and the caller adds that null to its list.
        /// </summary>
        private object CargarObjeto(string Metodo, IAxaptaRecord venTableBuffer) {
            DateTime dt_result;
            switch (Metodo) {
                case "getListPOVend":
                    // The vendor comes from InvoiceAccount; an empty invoice number and id 0 are
                    // passed to the constructor.
                    clsMELVIFEN_Ax_Factura ax_Factura = new clsMELVIFEN_Ax_Factura((string)venTableBuffer.get_field("InvoiceAccount"), "", 0);
                    ax_Factura.Oc_NuOrdenCompra = (string)venTableBuffer.get_field("PurchId");
                    ax_Factura.ConsultaDocumentos_OrdenCompra();
                    ax_Factura.asignaValores();
                    // PurchId is assigned before the two calls on the invoice object and again
                    // after them, so the object ends up holding the record's order number whatever
                    // those calls set.
                    ax_Factura.Oc_NuOrdenCompra = (string)venTableBuffer.get_field("PurchId");
                    ax_Factura.Oc_Fecha_Alta = DateTime.Parse(venTableBuffer.get_field("CreatedDate").ToString());
                    ax_Factura.Oc_Fecha_Entrega = DateTime.Parse(venTableBuffer.get_field("DeliveryDate").ToString());
                    ax_Factura.Oc_NumeroProveedor = (string)venTableBuffer.get_field("InvoiceAccount");
                    ax_Factura.Oc_NombreProveedor = (string)venTableBuffer.get_field("PurchName");
                    ax_Factura.Oc_ID_Estatus = int.Parse(venTableBuffer.get_field("PurchStatus").ToString());
                    ax_Factura.Oc_EstatusDesc = ValidaTipoEstatus(ax_Factura.Oc_ID_Estatus);
                    if (ax_Factura.Fac_FechaFactura != null) {
                        // The nullable invoice date is turned into text, parsed back and formatted
                        // again, so the stored string is always a current-culture short date.
                        if (DateTime.TryParse(ax_Factura.Fac_FechaFactura.Value.ToShortDateString(), out dt_result)) ax_Factura.Oc_FechaFactura = dt_result.ToShortDateString();
                    }
                    ax_Factura.Oc_NoFactura = ax_Factura.Fac_NoFactura;
                    ax_Factura.Oc_MontoFactura = ax_Factura.Fac_MontoFactura;
                    ax_Factura.Oc_Empresa = Oc_Empresa;
                    return ax_Factura;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Turns a PurchStatus code into its display label. Code 0 and any code outside 1 to 4 give
        /// an empty string.
        /// </summary>
        private string ValidaTipoEstatus(int p) {
            switch (p) {
                case 0: // Unknow
                    return "";
                case 1: // OPEN
                    return "Orden Abierta";
                case 2: // RECEIVED
                    return "Recibido";
                case 3:// INVOICED
                    return "Facturado";
                case 4: //CANCELED
                    return "Cancelado";
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Like GetOrdenesCompraAX but returns the list instead of exporting it, and fills the
        /// non-nullable Oc_Fecha_Alta and Oc_Fecha_Entrega. After an error it returns the rows read
        /// before the failure.
        /// </summary>
        private List<clsMELVIFEN_Ax_OrdenCompra> Cargar_Lista_OrdenCompra() {
            List<clsMELVIFEN_Ax_OrdenCompra> lstOrdenCompra = new List<clsMELVIFEN_Ax_OrdenCompra>();
            axConnector = this.Login(new csLogin(this.Oc_Empresa, false));
            try {
                // Obtiene lista de ordenes de compra
                object param = null;
                this.qRun = (IAxaptaObject)axConnector.CallStaticClassMethod("AXNET_DAO", "getListPOVend", this.Oc_NumeroProveedor, param, param, param, param, param);

                while (Convert.ToBoolean(this.qRun.Call("next", param, param, param, param, param, param))) {
                    
                    this.venTableBuffer = (IAxaptaRecord)this.qRun.Call("getNo", 1, param, param, param, param, param);
                    
                    clsMELVIFEN_Ax_OrdenCompra objRow = new clsMELVIFEN_Ax_OrdenCompra();
                    objRow.Oc_NuOrdenCompra = (string)venTableBuffer.get_field("PurchId");
                    objRow.Oc_Fecha_Alta = DateTime.Parse(venTableBuffer.get_field("CreatedDate").ToString());
                    objRow.Oc_Fecha_Entrega = DateTime.Parse(venTableBuffer.get_field("DeliveryDate").ToString());
                    objRow.Oc_NumeroProveedor = (string)venTableBuffer.get_field("InvoiceAccount");
                    objRow.Oc_NombreProveedor = (string)venTableBuffer.get_field("PurchName");
                    objRow.Oc_Empresa = Oc_Empresa;
                    objRow.Oc_ID_Estatus = int.Parse(venTableBuffer.get_field("PurchStatus").ToString());

                    lstOrdenCompra.Add(objRow);
                }

            } catch (Exception ex) {
                this.ErrorAx = ex.Message;
            }
            finally {
                if (this.qRun != null && System.Runtime.InteropServices.Marshal.IsComObject(this.qRun))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.qRun);
                this.qRun = null;

                if (this.venTableBuffer != null && System.Runtime.InteropServices.Marshal.IsComObject(this.venTableBuffer))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.venTableBuffer);
                this.venTableBuffer = null;

                DisposeAXConection(ref axConnector);
            }

            return lstOrdenCompra;
        }

        public DataSet Consulta_OrdenesComraWMS_Todas() {
            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();

            Sentencia = "exec sp_MELVIFEN_Ax_ExportaOrdenCompra ";
            Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Tipo", "3", false);
            Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_ID_Empresa", this.Oc_ID_Empresa.ToString(), false);
            Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_Cuenta", Oc_Empresa, true);
            Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_NuProveedor", this.Oc_NumeroProveedor, true);
            Sentencia += clsMELVIFEN_ClaseBase.validarParametro("@Oc_NuOrdenCompra", this.Oc_NuOrdenCompra, true);
            Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa(Sentencia);


            return GeneraSet();
        }

        int _ID_Departamento;

        public int ID_Departamento {
            get { return _ID_Departamento; }
            set { _ID_Departamento = value; }
        }
    }
}
