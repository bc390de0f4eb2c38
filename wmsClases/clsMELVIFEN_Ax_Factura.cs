/*
 * Manages supplier invoices tied to a purchase order through three channels: an Axapta COM call
 * that checks an invoice number, command text for sp_MELVIFEN_Ax_OrdenCompra, and file work on the
 * uploaded documents. Saving and querying share that procedure and are told apart by @Tipo 1 and
 * 2; both mix this class's Fac_ fields with Oc_ fields inherited from the purchase order class.
 * BaseDeDatos, Sentencia and Resultado are inherited state reused by each method, so read a result
 * before the next call replaces it. CopiarDocumentos_Enservidor needs Fac_Documento,
 * Fac_NombreDocumento and Oc_NombreProveedor set first, and CargaDataSetconXML needs Fac_RutaXML.
 */
using System;
using MELVIFEN.wmsClases;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using System.Xml;

/// <summary>
/// Descripción breve de clsMELVIFEN_Ax_Factura
/// </summary>
public class clsMELVIFEN_Ax_Factura : clsMELVIFEN_Ax_OrdenCompra
{
	#region "Atributos""
    private string _Fac_Numero;
    private string _ID_Incidencia;
    private string _Fac_Referencia;
    private string _Fac_Documento_Temporal;
    private string _Fac_NoFactura;
    private string _Fac_RutaPDF;
    private string _Fac_RutaXML;
    private string _Fac_Documento;
    private string _Fac_NombreDocumento;
    private string _Fac_Folio;
    private string _Fac_RFC_Emisor;
    private string _Fac_RFC_Receptor;
    private DateTime? _Fac_FechaFactura;
    private DateTime _Fac_FechaRegistro;
    private DateTime _Fac_PedimentoFecha;
    private Int32 _ID_OrdenCompra_Factura;
    private Int32 _ID_OrdenCompra;
    private Int32 _ID_PersonaUsuario;
    private Int32 _ID_Estatus;
    private Int32 _ID_EntidadNegocioCliente;
    private Int32 _ID_EntidadNegocioProveedor;
    private decimal _Fac_MontoFactura;
	#endregion
	#region "constructores"
	public clsMELVIFEN_Ax_Factura()
	{}
    public clsMELVIFEN_Ax_Factura(string NumProv, string NumFac, Int32 ID_OrdenCompra)
    {
        this.Oc_NumeroProveedor = NumProv;
        this.Fac_Numero = NumFac;
        this.ID_OrdenCompra = ID_OrdenCompra;
    }
	#endregion
	#region "get  /  set"
    public string Fac_Numero
    {
        set { this._Fac_Numero = value; }
        get { return _Fac_Numero; }
    }
    public string ID_Incidencia
    {
        set { this._ID_Incidencia = value; }
        get { return _ID_Incidencia; }
    }
    public string Fac_Referencia
    {
        set { this._Fac_Referencia = value; }
        get { return _Fac_Referencia; }
    }
    public string Fac_Documento_Temporal
    {
        set { this._Fac_Documento_Temporal = value; }
        get { return _Fac_Documento_Temporal; }
    }
    public string Fac_NoFactura
    {
        set { this._Fac_NoFactura = value; }
        get { return _Fac_NoFactura; }
    }
    public string Fac_RutaPDF
    {
        set { this._Fac_RutaPDF = value; }
        get { return _Fac_RutaPDF; }
    }
    public string Fac_RutaXML
    {
        set { this._Fac_RutaXML = value; }
        get { return _Fac_RutaXML; }
    }
    public string Fac_Documento
    {
        set { this._Fac_Documento = value; }
        get { return _Fac_Documento; }
    }
    public string Fac_NombreDocumento
    {
        set { this._Fac_NombreDocumento = value; }
        get { return _Fac_NombreDocumento; }
    }
    public string Fac_Folio
    {
        set { this._Fac_Folio = value; }
        get { return _Fac_Folio; }
    }
    public string Fac_RFC_Emisor
    {
        set { this._Fac_RFC_Emisor = value; }
        get { return _Fac_RFC_Emisor; }
    }
    public string Fac_RFC_Receptor
    {
        set { this._Fac_RFC_Receptor = value; }
        get { return _Fac_RFC_Receptor; }
    }
    public DateTime? Fac_FechaFactura
    {
        set { this._Fac_FechaFactura = value; }
        get { return _Fac_FechaFactura; }
    }
    public DateTime Fac_FechaRegistro
    {
        set { this._Fac_FechaRegistro = value; }
        get { return _Fac_FechaRegistro; }
    }
    public DateTime Fac_PedimentoFecha
    {
        set { this._Fac_PedimentoFecha = value; }
        get { return _Fac_PedimentoFecha; }
    }
    public Int32 ID_OrdenCompra_Factura
    {
        set { this._ID_OrdenCompra_Factura = value; }
        get { return _ID_OrdenCompra_Factura; }
    }
    public Int32 ID_OrdenCompra
    {
        set { this._ID_OrdenCompra = value; }
        get { return _ID_OrdenCompra; }
    }
    public Int32 ID_PersonaUsuario
    {
        set { this._ID_PersonaUsuario = value; }
        get { return _ID_PersonaUsuario; }
    }
    public Int32 ID_Estatus
    {
        set { this._ID_Estatus = value; }
        get { return _ID_Estatus; }
    }
    public Int32 ID_EntidadNegocioCliente
    {
        set { this._ID_EntidadNegocioCliente = value; }
        get { return _ID_EntidadNegocioCliente; }
    }
    public Int32 ID_EntidadNegocioProveedor
    {
        set { this._ID_EntidadNegocioProveedor = value; }
        get { return _ID_EntidadNegocioProveedor; }
    }
    public decimal Fac_MontoFactura
    {
        set { this._Fac_MontoFactura = value; }
        get { return _Fac_MontoFactura; }
    }

    #endregion
    #region "metodosPublicos"        
    /// <summary>
    /// Returns a new object rather than this one, with only Fac_Numero filled from the Axapta
    /// AXNET_DAO.ValidaFactura call, which is given Fac_NoFactura and Oc_NumeroProveedor. If the
    /// call throws, the message goes to this.ErrorAx and the returned Fac_Numero stays null.
    /// </summary>
    public clsMELVIFEN_Ax_Factura ValidaFactura()
    {
        clsMELVIFEN_Ax_Factura fac = new clsMELVIFEN_Ax_Factura();
        // Login runs before the try, so a failure to connect reaches the caller instead of
        // ErrorAx.
        axConnector = Login(new clsMELVIFEN_AxDataAccess.csLogin(Oc_Empresa, false));//Valida que se tenga la base de Axapta correcta
        try
        {
            var oListaNoAprobados = new List<clsMELVIFEN_Ax_Factura>();
            Object[] args = null;
            // The null args fill the remaining argument slots of CallStaticClassMethod. The result
            // is cast to string, so a non-string return value also ends in the catch.
            fac.Fac_Numero = (string)axConnector.CallStaticClassMethod("AXNET_DAO", "ValidaFactura", Fac_NoFactura, Oc_NumeroProveedor, args, args, args, args);
        }
        catch (Exception e){ this.ErrorAx = e.Message; }
        finally{
            //Libera memoria
            if (qRun != null && System.Runtime.InteropServices.Marshal.IsComObject(qRun))
                System.Runtime.InteropServices.Marshal.ReleaseComObject(qRun);
            qRun = null;
            if (venTableBuffer != null && System.Runtime.InteropServices.Marshal.IsComObject(venTableBuffer))
                System.Runtime.InteropServices.Marshal.ReleaseComObject(venTableBuffer);
            venTableBuffer = null;
            // The finally releases qRun and venTableBuffer when they hold COM objects, sets both
            // to null, and disposes the connector, whether the call succeeded or failed.
            DisposeAXConection(ref axConnector);  }
        return fac;
    }
    public string GuardaDocumentos_OrdenCompra()
    {
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
        // Dates are sent as ToShortDateString text, so their format follows the server's current
        // culture. A missing date is passed as null with the true flag, like the other text
        // values.
        Sentencia = RemoverUltimaComa("exec sp_MELVIFEN_Ax_OrdenCompra " + 
            validarParametro("@Tipo", "1") +
            validarParametro("@ID_Incidencia", this.ID_Incidencia, true) +
            validarParametro("@ID_OrdenCompra", this.ID_OrdenCompra.ToString()) +
            validarParametro("@ID_OrdenCompra_Factura", this.ID_OrdenCompra_Factura.ToString()) +
            validarParametro("@ID_PersonaUsuario", HttpContext.Current.Session["Id_Persona"].ToString().Trim()) +
            validarParametro("@ID_Estatus", this.ID_Estatus.ToString()) +
            validarParametro("@Fac_NoFactura", this.Fac_NoFactura, true) +
            validarParametro("@Fac_MontoFactura", this.Fac_MontoFactura.ToString()) +
            validarParametro("@Fac_RutaPDF", this.Fac_RutaPDF, true) +
            validarParametro("@Fac_RutaXML", this.Fac_RutaXML, true) +
            validarParametro("@Fac_FechaFactura", this.Fac_FechaFactura.HasValue ? this.Fac_FechaFactura.Value.ToShortDateString() : null, true) +
            validarParametro("@Fac_NuOrdenCompra", this.Oc_NuOrdenCompra, true) +
            validarParametro("@Fac_NombreProveedor", this.Oc_NombreProveedor, true) +
            validarParametro("@Fac_FechaRegistroOrdenCompra", this.Oc_FechaRegistro.HasValue ? this.Oc_FechaRegistro.Value.ToShortDateString() : null, true) +
            validarParametro("@Fac_FechaEntregaOrdenCompra", this.Oc_FechaEntrega.HasValue ? this.Oc_FechaEntrega.Value.ToShortDateString() : null, true) +
            validarParametro("@Fac_Folio", this.Fac_Folio, true)); 
        // The value returned by ExecConResultadoStd is ignored, and the caller gets the inherited
        // MensajeDeResultado instead.
        ExecConResultadoStd();         
        return MensajeDeResultado;
    }
    public DataSet ConsultaDocumentos_OrdenCompra()
    {
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
        Sentencia = RemoverUltimaComa("exec sp_MELVIFEN_Ax_OrdenCompra " +
            validarParametro("@Tipo", "2") +
            validarParametro("@ID_Incidencia", this.ID_Incidencia, true) +
            validarParametro("@ID_OrdenCompra", this.ID_OrdenCompra.ToString()) +
            validarParametro("@ID_OrdenCompra_Factura", this.ID_OrdenCompra_Factura.ToString()) +
            validarParametro("@ID_PersonaUsuario", HttpContext.Current.Session["Id_Persona"].ToString().Trim()) +
            validarParametro("@ID_Estatus", this.ID_Estatus.ToString()) +
            validarParametro("@Fac_NoFactura", this.Fac_NoFactura, true) +
            validarParametro("@Fac_MontoFactura", this.Fac_MontoFactura.ToString()) +
            validarParametro("@Fac_RutaPDF", this.Fac_RutaPDF, true) +
            validarParametro("@Fac_RutaXML", this.Fac_RutaXML, true) +
            validarParametro("@Fac_FechaFactura", this.Fac_FechaFactura.HasValue ? this.Fac_FechaFactura.Value.ToShortDateString() : null, true) +
            validarParametro("@Fac_NuOrdenCompra", this.Oc_NuOrdenCompra, true) +
            validarParametro("@Fac_NombreProveedor", this.Oc_NombreProveedor, true) +
            validarParametro("@Fac_Folio", this.Fac_Folio, true));
        return GeneraSet();
    }
    /// <summary>
    /// Metodo que copia la factura que se cargar temporalente a la ruta asignada en la base de datos
    /// </summary>
    /// <returns></returns>
    public string CopiarDocumentos_Enservidor()
    {
        // Ruta is declared outside the try so the catch can overwrite it with an error text. Every
        // failure comes back as a string starting "Error / " rather than as an exception. This
        // covers a missing parameter row, a path that leaves the base folder, and a destination
        // file that already exists.
        string Ruta = string.Empty;
        try
        {
            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();
            Sentencia = "SELECT  Pag_Valor FROM melvifen_gestionParametro WITH (NOLOCK) WHERE Pag_Parametro = 'UbicacionDocumentosFacturacionProveedores'";
            this.GeneraSet();
            // Reads only the first row. If no row exists for
            // 'UbicacionDocumentosFacturacionProveedores', the indexer throws and the method
            // returns the error text.
            string RutaBase = Resultado.Tables[0].Rows[0]["Pag_Valor"].ToString().Trim();
            Ruta = Path.Combine(RutaBase, this.Oc_NombreProveedor);
            // Example: base "D:\Facturas", supplier "ACME" and document "f1.pdf" give the folder
            // "D:\Facturas\ACME" and the destination "D:\Facturas\ACME\f1.pdf".
            string Destino = Path.Combine(Ruta, Fac_NombreDocumento);
            // Both paths must stay under the base folder. Path.Combine returns a rooted second
            // argument unchanged, so without this check a supplier or file name holding ".." or a
            // rooted path could place the file elsewhere.
            if (!EstaDentroDe(RutaBase, Ruta) || !EstaDentroDe(RutaBase, Destino))
                throw new UnauthorizedAccessException("La ruta del documento no es válida.");
            if (!Directory.Exists(Ruta)) Directory.CreateDirectory(Ruta);
            // Overwrite is false, so a document already at Destino raises IOException and the copy
            // is reported as an error. On success the folder is returned, not the file path.
            File.Copy(Fac_Documento, Destino, false);
            return Ruta;
        }
        catch (Exception err){ return Ruta = "Error / " + err.Message; }
    }
    /// <summary>
    /// Normalizes both paths with Path.GetFullPath, strips trailing separators and appends exactly
    /// one, then compares prefixes ignoring case. The added separator keeps "D:\FacturasX" from
    /// passing for base "D:\Facturas", because "D:\FacturasX\" does not start with "D:\Facturas\".
    /// The base folder itself counts as inside. An empty argument stands for the current directory.
    /// </summary>
    private static bool EstaDentroDe(string RutaBase, string Ruta)
    {
        string Raiz = Path.GetFullPath(string.IsNullOrEmpty(RutaBase) ? "." : RutaBase)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string Completa = Path.GetFullPath(string.IsNullOrEmpty(Ruta) ? "." : Ruta)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Completa.StartsWith(Raiz, StringComparison.OrdinalIgnoreCase);
    }
    /// <summary>
    /// Loads Fac_RutaXML into a DataSet whose tables ReadXml infers from the element structure.
    /// FileMode.Open throws if the file does not exist.
    /// </summary>
    public DataSet CargaDataSetconXML()
    {
        var Dataset = new DataSet();
        FileStream fs = new FileStream(Fac_RutaXML, FileMode.Open);
        // DTDs are ignored and no resolver is set, so the reader does not fetch external entities
        // or documents referenced by the XML.
        var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
        using (var reader = XmlReader.Create(fs, settings))
            Dataset.ReadXml(reader);
        // XmlReader.Create does not close a stream it was given unless told to, so the stream is
        // closed here after the reader is disposed.
        fs.Close();
        return Dataset;
    }
    /// <summary>
    /// Metodo que valida que si se tiene registro del XML de la Factura, en la base del WMS
    /// </summary>
    /// <returns></returns>
    public bool TieneRegistro_XML_enWMS()
    {
        // Queries with @Tipo 2 and only @ID_OrdenCompra, then checks just the first row of the
        // first table.
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();
        Sentencia = RemoverUltimaComa("exec sp_MELVIFEN_Ax_OrdenCompra " +
            validarParametro("@Tipo", "2") +
            validarParametro("@ID_OrdenCompra", this.ID_OrdenCompra.ToString())); 
        Resultado = GeneraSet();
        // The result is false when the first table has no rows, or when the first row's
        // Fac_RutaXML is empty or DBNull (DBNull prints as ""). A filled path gives true, and so
        // does a result with no tables at all.
        if (Resultado.Tables.Count > 0)
        {
            if (Resultado.Tables[0].Rows.Count > 0)
            {
                if (string.IsNullOrEmpty(Resultado.Tables[0].Rows[0]["Fac_RutaXML"].ToString())) return false;
            }
            else return false;
        }
        return true;
    }
    #endregion
}
