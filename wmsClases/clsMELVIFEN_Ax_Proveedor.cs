/*
 * Represents a supplier and looks up suppliers either in Axapta through the COM connector or in
 * the WMS database through sp_Ax_Proveedores. Consulta_CodigoProveedor links the two: it picks a
 * source, keeps the list in the inherited Resultado, and scans it for the row whose RFC and
 * company match this object to return the supplier number. The Axapta path opens and disposes its
 * own connection on each call. The database paths set BaseDeDatos from the session "sBase" entry
 * before each query.
 */
using System;
using MELVIFEN.wmsClases;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Data;

/// <summary>
/// Descripción breve de clsMELVIFEN_Ax_proveedor
/// </summary>
public class clsMELVIFEN_Ax_Proveedor:clsMELVIFEN_Ax_OrdenCompra  
{
    #region "Atributos""
    private string _Prov_Nombre;
    private string _Prov_Empresa;
    private string _Prov_Numero;
    private string _Prov_RFC;
    private DateTime _Prov_FechaAlta;
    private Int32 _ID_Proveedor;
    private Int32 _Prov_ID_PersonaUsuario;
    private Int32 _Prov_Tipo;
    private Int32 _Prov_TipoArchivos;
    private Int32 _Prov_ID_Estatus;
    private Int32 _Prov_ID_Empresa;
    #endregion
    #region "constructores"
    public clsMELVIFEN_Ax_Proveedor()
    { }
    public clsMELVIFEN_Ax_Proveedor(Int32 ID_Proveedor)
    { this.ID_Proveedor = ID_Proveedor; }
    /// <summary>
    /// The base class receives the values in the order company, order number, supplier number,
    /// which differs from this constructor's parameter order.
    /// </summary>
    public clsMELVIFEN_Ax_Proveedor(string Empresa, string NuProveedor, string NuOrdenCompra)
        : base(Empresa, NuOrdenCompra, NuProveedor)
    {
        Prov_Empresa = Empresa;
        Prov_Numero = NuProveedor;
    }
    #endregion
    #region "get  /  set"
    public string Prov_Nombre
    {
        set { this._Prov_Nombre = value; }
        get { return _Prov_Nombre; }
    }
    public string Prov_Empresa
    {
        set { this._Prov_Empresa = value; }
        get { return _Prov_Empresa; }
    }
    public string Prov_Numero
    {
        set { this._Prov_Numero = value; }
        get { return _Prov_Numero; }
    }
    public string Prov_RFC
    {
        set { this._Prov_RFC = value; }
        get { return _Prov_RFC; }
    }
    public DateTime Prov_FechaAlta
    {
        set { this._Prov_FechaAlta = value; }
        get { return _Prov_FechaAlta; }
    }
    public Int32 ID_Proveedor
    {
        set { this._ID_Proveedor = value; }
        get { return _ID_Proveedor; }
    }
    public Int32 Prov_ID_PersonaUsuario
    {
        set { this._Prov_ID_PersonaUsuario = value; }
        get { return _Prov_ID_PersonaUsuario; }
    }
    public Int32 Prov_Tipo
    {
        set { this._Prov_Tipo = value; }
        get { return _Prov_Tipo; }
    }
    public Int32 Prov_TipoArchivos
    {
        set { this._Prov_TipoArchivos = value; }
        get { return _Prov_TipoArchivos; }
    }
    public Int32 Prov_ID_Estatus
    {
        set { this._Prov_ID_Estatus = value; }
        get { return _Prov_ID_Estatus; }
    }
    public Int32 Prov_ID_Empresa
    {
        set { this._Prov_ID_Empresa = value; }
        get { return _Prov_ID_Empresa; }
    }
    #endregion
    #region "metodosPublicos"
    /// <summary>
    /// Metodo que consulta los proveedores registrados en Axapta
    /// </summary>
    /// <returns></returns>
    public DataSet GetProveedoresAX()
    {
        // Logs into the Axapta company held in Prov_Empresa. This call is outside the try, so a
        // failed login is not turned into an empty result.
        axConnector = Login(new clsMELVIFEN_AxDataAccess.csLogin(this.Prov_Empresa, false));//Valida que se tenga la base de Axapta correcta
        try {            
            var Proveedor = new clsMELVIFEN_AxDataAccess.getListVendTable();
            var oListaNoAprobados = new List<clsMELVIFEN_AxDataAccess.getListVendTable>();

            Object[] args = null;
            qRun = (AxaptaCOMConnector.IAxaptaObject)axConnector.CallStaticClassMethod("AXNET_DAO", "getListVendTable", args, args, args, args, args, args);
            // Walks the query returned by getListVendTable until "next" returns false. At each
            // step it takes record 1 through "getNo" and copies five fields into a new list item.
            while ((bool)qRun.Call("next", args, args, args, args, args, args))
            {
                //Genera un IAxaptaRecord con los datos del registro por cada posición del query
                venTableBuffer = (AxaptaCOMConnector.IAxaptaRecord)qRun.Call("getNo", 1, args, args, args, args, args);
                //Asigna los datos del IAxaptaRecord a la variable asignada en el for
                Proveedor = new clsMELVIFEN_AxDataAccess.getListVendTable();
                Proveedor.AccountNum = venTableBuffer.get_field("AccountNum").ToString();
                Proveedor.Name = venTableBuffer.get_field("Name").ToString();
                // ProvType and Archivos must read as integers. A non-numeric or null value throws
                // here, and the catch then discards every supplier gathered so far.
                Proveedor.ProvType = Convert.ToInt32(venTableBuffer.get_field("ProvType").ToString());
                Proveedor.Archivos = Convert.ToInt32(venTableBuffer.get_field("Archivos").ToString());
                // The Axapta VatNum field goes into the item's RFC property.
                Proveedor.RFC = venTableBuffer.get_field("VatNum").ToString();
                oListaNoAprobados.Add(Proveedor);
            }
            Resultado = new DataSet();
            Resultado.Tables.Add(clsMELVIFEN_PersistDataUtilies.ToDataTable(oListaNoAprobados));
        }
        catch (Exception e) {
            this.ErrorAx = e.Message;
            // On any failure Resultado still holds one empty table, so callers reading Tables[0]
            // get zero rows rather than an index error.
            Resultado = new DataSet();
            Resultado.Tables.Add(new DataTable());
        }
        finally {
            //Libera memoria
            if (qRun != null && System.Runtime.InteropServices.Marshal.IsComObject(qRun))
                System.Runtime.InteropServices.Marshal.ReleaseComObject(qRun);
            qRun = null;
            if (venTableBuffer != null && System.Runtime.InteropServices.Marshal.IsComObject(venTableBuffer))
                System.Runtime.InteropServices.Marshal.ReleaseComObject(venTableBuffer);
            venTableBuffer = null;
            // Releases qRun and venTableBuffer when they hold COM objects, sets both to null, then
            // disposes the connector, on success and failure alike.
            DisposeAXConection(ref axConnector);
        }
        return Resultado;
    }
    public DataSet ConsultaProveedores_PersonaEntidad_WMS()
    {
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();
        // Filters by company through @ID_PersonaEntidad, which is fed from Prov_ID_Empresa.
        Sentencia = RemoverUltimaComa("exec sp_Ax_Proveedores " +
            validarParametro("@Tipo", "1") +
            validarParametro("@ID_PersonaEntidad", this.Prov_ID_Empresa.ToString()));
        return GeneraSet();
    }
    /// <summary>
    /// Returns "" when Prov_Empresa is empty. Otherwise it loads suppliers from Axapta when deAX is
    /// true, or from the WMS database when false, and keeps the list in Resultado. Prov_RFC must
    /// not be null because it is trimmed in the filter.
    /// </summary>
    public string Consulta_CodigoProveedor(bool deAX)
    {
        var Numero = string.Empty;
        if (!string.IsNullOrEmpty(Prov_Empresa))
        {
            if (deAX) Resultado = GetProveedoresAX();
            else Resultado = ConsultaProveedores_PersonaEntidad_WMS();
            if (Resultado.Tables[0].Rows.Count > 0)
            {
                // The query is deferred, so it runs inside the foreach below. A missing column or
                // a non-string value therefore throws there and is caught, which leaves "".
                var resultados = from Prov in Resultado.Tables[0].AsEnumerable()
                                 where Prov.Field<string>("RFC") == Prov_RFC.Trim()
                                 && Prov.Field<string>("Pem_Cuenta") == Prov_Empresa.Trim()
                                 select Prov;
                try
                {
                    // If several rows match RFC and company, the last one wins. For example, rows
                    // with numbers "P01" and "P02" return "P02".
                    foreach (var itm in resultados)
                    {
                        if (deAX) Numero = itm.Field<string>("AccountNum");
                        else Numero = itm.Field<string>("Pem_NumProveedor_AX");
                    }
                }
                catch (Exception)
                {
                    Numero = string.Empty;
                }
            }
        }
        // The chosen number is trimmed, and a null or empty number gives "".
        return !string.IsNullOrEmpty(Numero) ? Numero.Trim() : "";
    }
    /// <summary>
    /// Metodo que consulta el correo de un adminsitrador si no tienes es correo asignado
    /// </summary>
    /// <returns></returns>
    public string Consulta_CorreoAdministrador()
    {
        // Sends ID_Persona to sp_MELVIFEN_ConsultaCorreo_Admin and returns the inherited
        // MensajeDeResultado after ExecConResultadoStd, ignoring that call's own return value.
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();
        Sentencia = RemoverUltimaComa("exec sp_MELVIFEN_ConsultaCorreo_Admin " +
             validarParametro("@ID_Persona", ID_Persona.ToString()));
        ExecConResultadoStd();
        return MensajeDeResultado;
    }
    #endregion
}
