/*
 * Holds invoice data tied to a purchase order and links it to three back ends: a remote static
 * call through axConnector that checks an invoice number against a supplier, the stored procedure
 * sp_MELVIFEN_Ax_OrdenCompra for saving and reading order documents, and the file system for
 * copying the invoice file and reading its XML. Most methods take the database name from the web
 * session's "sBase" entry, build a command string in Sentencia from the current property values,
 * and run it through inherited helpers whose results come back in Resultado or MensajeDeResultado.
 * So the properties must be filled before a call, and an HTTP session must be active.
 */
using System;
using MELVIFEN.wmsClases;
using System.Web;
using System.Data;
using System.IO;
using System.Xml;


    public class clsMELVIFEN_Ax_FacturaD : clsMELVIFEN_Ax_OrdenCompra
    {
        private string m_Fac_Numero;
        private string m_ID_Incidencia;
        private string m_Fac_Referencia;
        private string m_Fac_Documento_Temporal;
        private string m_Fac_NoFactura;
        private string m_Doc_Ruta;
        private string m_Fac_RutaXML;
        private string m_Fac_Documento;
        private string m_Fac_NombreDocumento;
        private string m_Fac_Folio;
        private string m_Fac_RFC_Emisor;
        private string m_Fac_RFC_Receptor;
        private string m_Doc_Nombre;
        private DateTime? m_Fac_FechaFactura;
        private DateTime m_Fac_FechaRegistro;
        private DateTime m_Fac_PedimentoFecha;
        private int m_ID_OrdenCompra_Factura;
        private int m_ID_OrdenCompra;
        private int m_ID_PersonaUsuario;
        private int m_ID_Estatus;
        private int m_ID_EntidadNegocioCliente;
        private int m_ID_EntidadNegocioProveedor;
        private int m_ID_Tipo;
        private int m_ID_Documento;
        private decimal m_Fac_MontoFactura;

        public clsMELVIFEN_Ax_FacturaD()
        {

        }

        /// <summary>
        /// Fills only the supplier number, invoice number and order id; every other field keeps its
        /// default until set through its property.
        /// </summary>
        public clsMELVIFEN_Ax_FacturaD(string NumProv, string NumFac, int ID_OrdenCompra)
        {
            Oc_NumeroProveedor = NumProv;//Numero proveedor
            Fac_Numero = NumFac;
            // The parameter has the same name as the property, so this. is what makes the value
            // reach the property instead of the parameter.
            this.ID_OrdenCompra = ID_OrdenCompra;
        }

        public string Fac_Numero { get { return m_Fac_Numero; } set { m_Fac_Numero = value; } }
        public string ID_Incidencia { get { return m_ID_Incidencia; } set { m_ID_Incidencia = value; } }
        public string Fac_Referencia { get { return m_Fac_Referencia; } set { m_Fac_Referencia = value; } }
        public string Fac_Documento_Temporal { get { return m_Fac_Documento_Temporal; } set { m_Fac_Documento_Temporal = value; } }
        public string Fac_NoFactura { get { return m_Fac_NoFactura; } set { m_Fac_NoFactura = value; } }
        public string Doc_Ruta { get { return m_Doc_Ruta; } set { m_Doc_Ruta = value; } }
        public string Fac_RutaXML { get { return m_Fac_RutaXML; } set { m_Fac_RutaXML = value; } }
        public string Fac_Documento { get { return m_Fac_Documento; } set { m_Fac_Documento = value; } }
        public string Fac_NombreDocumento { get { return m_Fac_NombreDocumento; } set { m_Fac_NombreDocumento = value; } }
        public string Fac_Folio { get { return m_Fac_Folio; } set { m_Fac_Folio = value; } }
        public string Fac_RFC_Emisor { get { return m_Fac_RFC_Emisor; } set { m_Fac_RFC_Emisor = value; } }
        public string Fac_RFC_Receptor { get { return m_Fac_RFC_Receptor; } set { m_Fac_RFC_Receptor = value; } }

        public string Doc_Nombre { get { return m_Doc_Nombre; } set { m_Doc_Nombre = value; } }
        public DateTime? Fac_FechaFactura { get { return m_Fac_FechaFactura; } set { m_Fac_FechaFactura = value; } }
        public DateTime Fac_FechaRegistro { get { return m_Fac_FechaRegistro; } set { m_Fac_FechaRegistro = value; } }
        public DateTime Fac_PedimentoFecha { get { return m_Fac_PedimentoFecha; } set { m_Fac_PedimentoFecha = value; } }

        public int ID_OrdenCompra_Factura { get { return m_ID_OrdenCompra_Factura; } set { m_ID_OrdenCompra_Factura = value; } }
        public int ID_OrdenCompra { get { return m_ID_OrdenCompra; } set { m_ID_OrdenCompra = value; } }
        public int ID_PersonaUsuario { get { return m_ID_PersonaUsuario; } set { m_ID_PersonaUsuario = value; } }
        public int ID_Estatus { get { return m_ID_Estatus; } set { m_ID_Estatus = value; } }
        public int ID_EntidadNegocioCliente { get { return m_ID_EntidadNegocioCliente; } set { m_ID_EntidadNegocioCliente = value; } }
        public int ID_EntidadNegocioProveedor { get { return m_ID_EntidadNegocioProveedor; } set { m_ID_EntidadNegocioProveedor = value; } }
        public int ID_Tipo { get { return m_ID_Tipo; } set { m_ID_Tipo = value; } }
        public int ID_Documento { get { return m_ID_Documento; } set { m_ID_Documento = value; } }

        public decimal Fac_MontoFactura { get { return m_Fac_MontoFactura; } set { m_Fac_MontoFactura = value; } }

        /// <summary>
        /// Returns a new object whose Fac_Numero holds the string the remote ValidaFactura gives
        /// back for Fac_NoFactura and Oc_NumeroProveedor; if the call throws, the message goes to
        /// ErrorAx and Fac_Numero stays null, so callers must check both.
        /// </summary>
        public clsMELVIFEN_Ax_Factura ValidaFactura()
        {
            clsMELVIFEN_Ax_Factura clsFacturaThis = new clsMELVIFEN_Ax_Factura();
            // Login runs before the try, so an exception from it reaches the caller directly and
            // the cleanup in finally does not run.
            this.axConnector = Login(new clsMELVIFEN_AxDataAccess.csLogin(Oc_Empresa, false));
            
            try
            {
                // The remote method takes six arguments; the last four are passed as null through
                // this one variable.
                object obj = null;
                // If the remote result is not a string, the cast throws and is handled by the
                // catch like any other remote error.
                clsFacturaThis.Fac_Numero = (string)this.axConnector.CallStaticClassMethod("AXNET_DAO", "ValidaFactura", Fac_NoFactura, Oc_NumeroProveedor, obj, obj, obj, obj);
            }
            catch (Exception ex)
            {
                ErrorAx = ex.Message;
            }
            finally
            {
                // Runs on success and on failure: the inherited COM objects are released only if
                // they are real COM objects, the fields are cleared either way, and the connection
                // is closed last.
                if (qRun != null && System.Runtime.InteropServices.Marshal.IsComObject(qRun))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(qRun);
                qRun = null;
                if (venTableBuffer != null && System.Runtime.InteropServices.Marshal.IsComObject(venTableBuffer))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(venTableBuffer);
                venTableBuffer = null;
                DisposeAXConection(ref axConnector);
            }

            return clsFacturaThis;
        }
        public string GuardaDocumentos_OrdenCompra()
        {
            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
            Sentencia = "exec sp_MELVIFEN_Ax_OrdenCompra " +
                                clsMELVIFEN_ClaseBase.validarParametro("@Tipo", "1", false) +
                                clsMELVIFEN_ClaseBase.validarParametro("@ID_Incidencia", ID_Incidencia) +
                                clsMELVIFEN_ClaseBase.validarParametro("@ID_OrdenCompra", ID_OrdenCompra.ToString(), false) +
                                clsMELVIFEN_ClaseBase.validarParametro("@ID_OrdenCompra_Factura", ID_OrdenCompra_Factura.ToString(), false) +
                                clsMELVIFEN_ClaseBase.validarParametro("@ID_PersonaUsuario", HttpContext.Current.Session["Id_Persona"].ToString().Trim(), false) +
                                clsMELVIFEN_ClaseBase.validarParametro("@ID_Estatus", ID_Estatus.ToString(), false) +
                                clsMELVIFEN_ClaseBase.validarParametro("@Fac_NoFactura", Fac_NoFactura) +
                                clsMELVIFEN_ClaseBase.validarParametro("@Fac_MontoFactura", Fac_MontoFactura.ToString(), false) +
                                clsMELVIFEN_ClaseBase.validarParametro("@Fac_RutaPDF", Doc_Ruta) +
                                clsMELVIFEN_ClaseBase.validarParametro("@Fac_RutaXML", Fac_RutaXML) +
                                clsMELVIFEN_ClaseBase.validarParametro("@Fac_FechaFactura", Fac_FechaFactura.HasValue ? Fac_FechaFactura.Value.ToShortDateString() : null) +
                                clsMELVIFEN_ClaseBase.validarParametro("@Fac_NuOrdenCompra", Oc_NuOrdenCompra) +
                                clsMELVIFEN_ClaseBase.validarParametro("@Fac_NombreProveedor", Oc_NombreProveedor) +
                                clsMELVIFEN_ClaseBase.validarParametro("@Fac_FechaRegistroOrdenCompra", Oc_FechaRegistro.HasValue ? Oc_FechaRegistro.Value.ToShortDateString() : null) +
                                clsMELVIFEN_ClaseBase.validarParametro("@Fac_FechaEntregaOrdenCompra", Oc_FechaEntrega.HasValue ? Oc_FechaEntrega.Value.ToShortDateString() : null) +
                                clsMELVIFEN_ClaseBase.validarParametro("@Fac_Folio", Fac_Folio);
            Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa(Sentencia);
            // The result of this call is read back from MensajeDeResultado, which the next line
            // returns.
            ExecConResultadoStd();
            return MensajeDeResultado;
        }
        public DataSet ConsultaDocumentos_OrdenCompra()
        {
            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
            Sentencia = "exec sp_MELVIFEN_Ax_OrdenCompra " +
                                clsMELVIFEN_ClaseBase.validarParametro("@Tipo", "2", false) +
                                clsMELVIFEN_ClaseBase.validarParametro("@ID_Incidencia", ID_Incidencia) +
                                clsMELVIFEN_ClaseBase.validarParametro("@ID_OrdenCompra", ID_OrdenCompra.ToString(), false) +
                                clsMELVIFEN_ClaseBase.validarParametro("@ID_OrdenCompra_Factura", ID_OrdenCompra_Factura.ToString(), false) +
                                clsMELVIFEN_ClaseBase.validarParametro("@ID_PersonaUsuario", HttpContext.Current.Session["Id_Persona"].ToString().Trim(), false) +
                                clsMELVIFEN_ClaseBase.validarParametro("@ID_Estatus", ID_Estatus.ToString(), false) +
                                clsMELVIFEN_ClaseBase.validarParametro("@Fac_NoFactura", Fac_NoFactura) +
                                clsMELVIFEN_ClaseBase.validarParametro("@Fac_MontoFactura", Fac_MontoFactura.ToString(), false) +
                                clsMELVIFEN_ClaseBase.validarParametro("@Fac_RutaPDF", Doc_Ruta) +
                                clsMELVIFEN_ClaseBase.validarParametro("@Fac_RutaXML", Fac_RutaXML) +
                                clsMELVIFEN_ClaseBase.validarParametro("@Fac_FechaFactura", Fac_FechaFactura.HasValue ? Fac_FechaFactura.Value.ToShortDateString() : null) +
                                clsMELVIFEN_ClaseBase.validarParametro("@Fac_NuOrdenCompra", Oc_NuOrdenCompra) +
                                clsMELVIFEN_ClaseBase.validarParametro("@Fac_NombreProveedor", Oc_NombreProveedor) +
                                clsMELVIFEN_ClaseBase.validarParametro("@Fac_Folio", Fac_Folio);
            Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa(Sentencia);
            return GeneraSet();
        }
        //Mover los documentos a ruta server

        public string CopiarDocumentos_Enservidor()
        {
            // Returns the destination folder on success, or a text starting with "Error / " on any
            // failure, so a caller can only tell the two apart by that prefix.
            string res = string.Empty;
            try
            {
                //Consultar ubicacion por default
                BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();
                // The root folder for supplier invoice files is read from the parameter table
                // rather than fixed in code.
                Sentencia = "SELECT  Pag_Valor FROM melvifen_gestionParametro WITH (NOLOCK) WHERE Pag_Parametro = 'UbicacionDocumentosFacturacionProveedores'";
                GeneraSet();
               // Each supplier gets its own subfolder: a root of D:\Docs and supplier ACME give
               // D:\Docs\ACME. If the parameter row is missing, Rows[0] throws and the method
               // returns the error text.
               string destino = System.IO.Path.Combine(Resultado.Tables[0].Rows[0]["Pag_Valor"].ToString().Trim(), this.Oc_NombreProveedor);

                // CreateDirectory makes any missing parent folders as well, so the first file of a
                // new supplier needs no extra step.
                if (!System.IO.Directory.Exists(destino)) System.IO.Directory.CreateDirectory(destino);
                // Fac_Documento is the source path and Fac_NombreDocumento the target name; with
                // overwrite set to false, a file of the same name already in the folder makes the
                // copy throw, and that comes back as error text.
                System.IO.File.Copy(this.Fac_Documento, System.IO.Path.Combine(destino, this.Fac_NombreDocumento), false);
                return destino;
            }
            catch (Exception Ex)
            {
                return res = "Error / " + Ex.Message;
            }
        }

        /// <summary>
        /// Reads the XML file at Fac_RutaXML into a DataSet whose tables and columns are inferred
        /// from the document's elements; errors are not caught here and reach the caller.
        /// </summary>
        public DataSet CargaDataSetconXML()
        {
            //Proceso para cargar el Dataset con el archivo XML para exraer la información
            DataSet Ds = new DataSet();
            FileStream fs1 = new FileStream(this.Fac_RutaXML, FileMode.Open);
            // DTD processing is prohibited and no resolver is set, so a file with a DOCTYPE
            // declaration throws instead of loading.
            XmlReader reader = XmlReader.Create(fs1, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
            Ds.ReadXml(reader);
            fs1.Close();

            return Ds;
        }

        public bool TieneRegistro_XML_enWMS()
        {
            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();
            Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa("exec sp_MELVIFEN_Ax_OrdenCompra " +
                        clsMELVIFEN_ClaseBase.validarParametro("@Tipo", "2", false) +
                        clsMELVIFEN_ClaseBase.validarParametro("@ID_OrdenCompra", ID_OrdenCompra.ToString(), false));
            // The DataSet is stored in Resultado so the checks below read it from there.
            Resultado = GeneraSet();
            // Results by case: no tables gives true; a table with no rows gives false; a first row
            // whose Fac_RutaXML is empty or database null (which ToString turns into an empty
            // string) gives false; any other path gives true.
            if (Resultado.Tables.Count > 0)
            {
                if (Resultado.Tables[0].Rows.Count > 0)
                {
                    if (string.IsNullOrEmpty(Resultado.Tables[0].Rows[0]["Fac_RutaXML"].ToString()))
                        return false;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Unlike the other methods, this one does not set BaseDeDatos, so it runs against whatever
        /// database was set earlier on the object; its DataSet result is discarded.
        /// </summary>
        public void Guarda_DocumentosProveedor()
        {
            Sentencia = "exec sp_ALTA_DocumentoProveedor " +
                         clsMELVIFEN_ClaseBase.validarParametro("@ID_Tipo", ID_Tipo.ToString(), false) +
                         clsMELVIFEN_ClaseBase.validarParametro("@ID_Persona", ID_Persona.ToString(), false) +
                         clsMELVIFEN_ClaseBase.validarParametro("@Doc_Nombre", Doc_Nombre.ToString()) +
                         clsMELVIFEN_ClaseBase.validarParametro("@Doc_Ruta", Doc_Ruta) +
                         clsMELVIFEN_ClaseBase.validarParametro("@CUENTA_USUARIO", ID_Persona.ToString(),false);
            Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa(Sentencia);
            GeneraSet();
        }
        public DataSet Muestra_DocumentosProvedor()
        {
            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
            // The person id is appended directly to the command text instead of going through
            // validarParametro like the other parameters.
            Sentencia = "exec sp_SELECCION_Documentos_Proveedor @ID_Persona=" + ID_Persona.ToString().Trim();
            return GeneraSet();
        }
        public DataSet CargaComboD()
        {
            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
            // Takes no parameters, so the result depends only on the session database.
            Sentencia = "EXEC sp_SELECCION_TipoD";
            return GeneraSet();
        }
    }
