/*
 * Turns a report name and a set of filter values into what a caller needs to run that report: a
 * SQL EXECUTE statement or a single parameter name and value, plus a Crystal report name. Callers
 * set Reporte and any filter properties, then call Informes. Informes picks the private builder
 * that matches Reporte. That builder writes Parametros, ValorParametros, ReporteCrystal and
 * usually Excel, and Informes hands the first three back through its ref arguments. Most builders
 * append the text from generaListaDeParametros, which includes only the filters that hold a value.
 * InformesExcel separately opens an .xls workbook named after Reporte.
 */
using System;
using System.Security.Cryptography;
using System.Data;
using FlexCel.Core;
using FlexCel.XlsAdapter;

public class clsMELVIFEN_InformeProduccion
{
    string _Archivo;
    string _Referencia;
    string _Cuenta;
    string _CuentaReporte;
    string _producto;
    string _Reporte;
    string _ReporteCrystal;
    string _Excel;
    string _tablaPlantilla;
    string _Parametros;
    string _ValorParametros;
    string _sBase;
    /// <summary>
    /// These filter fields feed generaListaDeParametros through their properties; a default value
    /// (null, 0 or DateTime.MinValue) means the filter is left out.
    /// </summary>
    private string _ID_IncidenciaOrdenProduccion;
    private int _NumeroTarimaProduccionInicio;
    private int _NumeroTarimaProduccionTermino;
    private DateTime _FechaProduccionInicio;
    private DateTime _FechaProduccionTermino; 
    private string _LoteDeProduccion;
    private int _ID_ProductoTerminado;
    private int _ID_ProductoComponente;
    private int _ID_Inconformidad;
    private int _ID_EstacionProduccion;
    private int _ID_LineaProduccion;
    private string _LoteComponente;
    private DataAccess oData;

    public clsMELVIFEN_InformeProduccion()
    {
        // The DataAccess instance is created once per object and kept in oData.
        oData = new DataAccess();
    }
    #region Funciones Publicas

    /// <summary>
    /// Trims the base name into sBase, then runs the same dispatch as the three-argument overload;
    /// a null _sBase throws on Trim before any report is built.
    /// </summary>
    public void Informes(ref string Params, ref string ValParams, ref string _ReporteCrystal, string _sBase)
    {
        /*** Funciones de Reporte ***/
        this.sBase = _sBase.Trim();
        this.Informes(ref Params, ref ValParams, ref _ReporteCrystal);
    }

    /// <summary>
    /// Reporte must be set first. The ref arguments come back from the shared properties, so the
    /// call order is: set properties, call this, read the refs.
    /// </summary>
    public void Informes(ref string Params, ref string ValParams, ref string _ReporteCrystal)
    {
        /*** Funciones de Reporte ***/
        switch (this.Reporte)
        {
            // Matching is exact and case-sensitive. A null or unknown Reporte matches no case, so
            // the refs receive whatever the properties held before: values from an earlier call,
            // or null on a new instance.
            case "OrdenProduccionDesempeno":
                this.OrdenProduccionDesempeno();
                break;
            case "DetalleComponentesTarima":
                this.DetalleComponentesTarima();
                break;
            case "DevolucionInconformidadEnLinea":
                this.DevolucionInconformidadEnLinea();
                break;
            case "RegistroInconformidadEnLinea":
                this.RegistroInconformidadEnLinea();
                break;
            case "RetrabajoLoteRechazado":
                this.RetrabajoLoteRechazado();
                break;
            case "DespejeDeLinea":
                this.DespejeDeLinea();
                break;
            case "ProduccionPorEstacion":
                this.ProduccionPorEstacion();
                break;
            case "ProductoTerminadoEmbarcado":
                this.ProductoTerminadoEmbarcado();
                break;
            case "PortadaCoPacking":
                this.PortadaCoPacking();
                break;
            case "FacturacionProduccion":
                this.FacturacionProduccion();
                break;
            case "OrdenProduccionEjecucion":
                this.OrdenProduccionEjecucion();
                break;
        }
        // Copying happens after the switch, so the refs reflect whichever builder just ran.
        Params = this.Parametros;
        ValParams = this.ValorParametros;
        _ReporteCrystal = this.ReporteCrystal;
    }

    private void OrdenProduccionDesempeno()
    {        
        // With Referencia "A1" and ID_LineaProduccion 3 set, Parametros becomes "EXECUTE
        // sp_MELVIFEN_RPT_OrdenProduccionDesempeno @Referencia = 'A1',@ID_LineaProduccion = 3".
        // ValorParametros and ReporteCrystal both carry the report name.
        this.Parametros = "EXECUTE sp_MELVIFEN_RPT_OrdenProduccionDesempeno " + generaListaDeParametros();
        this.ValorParametros = "OrdenProduccionDesempeno";
        this.ReporteCrystal = "OrdenProduccionDesempeno";
        this.Excel = "2";
    }

    private void OrdenProduccionEjecucion()
    {
        this.Parametros = "EXECUTE sp_MELVIFEN_RPT_OrdenProduccionEjecucion " + generaListaDeParametros();
        this.ValorParametros = "OrdenProduccionEjecucion";
        this.ReporteCrystal = "OrdenProduccionEjecucion";
        this.Excel = "2";
    }

    private void FacturacionProduccion()
    {
        this.Parametros = "EXECUTE sp_MELVIFEN_RPT_OrdenProduccionFacturacion " + generaListaDeParametros();
        this.ValorParametros = "FacturacionProduccion";
        this.ReporteCrystal = "FacturacionProduccion";
        this.Excel = "2";
    }

    /// <summary>
    /// Unlike the other builders, this one passes a single named parameter and its raw value rather
    /// than an EXECUTE statement. ReporteCrystal includes the .rpt extension. Excel is not set, so
    /// it keeps any earlier value.
    /// </summary>
    private void PortadaCoPacking()
    {
        this.Parametros = "@ID_Incidencia";
        // The incident ID is passed as-is, untrimmed, and may be null if it was never set.
        this.ValorParametros = this.ID_IncidenciaOrdenProduccion;
        this.ReporteCrystal = "PortadaCoPacking.rpt";
    }

    private void ProductoTerminadoEmbarcado()
    {
        this.Parametros = "EXECUTE sp_MELVIFEN_RPT_ProductoTerminadoEmbarcado " + this.generaListaDeParametros();
        this.ValorParametros = "ProductoTerminadoEmbarcado";
        this.ReporteCrystal = "ProductoTerminadoEmbarcado";
        this.Excel = "2";
    }

    private void ProduccionPorEstacion()
    {
        this.Parametros = "EXECUTE sp_MELVIFEN_RPT_ProduccionPorEstacion " + this.generaListaDeParametros();
        this.ValorParametros = "ProduccionPorEstacion";
        this.ReporteCrystal = "ProduccionPorEstacion";
        this.Excel = "2";
    }

    private void DespejeDeLinea()
    {
        this.Parametros = "EXECUTE sp_MELVIFEN_RPT_DespejeDeLinea " + this.generaListaDeParametros();
        this.ValorParametros = "DespejeDeLinea";
        this.ReporteCrystal = "DespejeDeLinea";
        this.Excel = "2";
    }

    private void RetrabajoLoteRechazado()
    {
        this.Parametros = "EXECUTE sp_MELVIFEN_RPT_RetrabajoLoteRechazado " + this.generaListaDeParametros();
        this.ValorParametros = "RetrabajoLoteRechazado";
        this.ReporteCrystal = "RetrabajoLoteRechazado";
        this.Excel = "2";
    }

    private void RegistroInconformidadEnLinea()
    {
        this.Parametros = "EXECUTE sp_MELVIFEN_RPT_RegistroInconformidadEnLinea " + this.generaListaDeParametros();
        this.ValorParametros = "RegistroInconformidadEnLinea";
        this.ReporteCrystal = "RegistroInconformidadEnLinea";
        this.Excel = "2";
    }

    private void DevolucionInconformidadEnLinea()
    {
        this.Parametros = "EXECUTE sp_MELVIFEN_RPT_DevolucionInconformidadEnLinea " + this.generaListaDeParametros();
        this.ValorParametros = "DevolucionInconformidadEnLinea";
        this.ReporteCrystal = "DevolucionInconformidadEnLinea";
        this.Excel = "2";
    }

    private void DetalleComponentesTarima()
    {
        this.Parametros = "EXECUTE sp_MELVIFEN_RPT_DetalleComponentesTarima " + this.generaListaDeParametros();
        this.ValorParametros = "DetalleComponentesTarima";
        this.ReporteCrystal = "DetalleComponentesTarima";
        this.Excel = "2";
    }

    private string generaListaDeParametros()
    {
        // String values are trimmed, have single quotes doubled and are wrapped in quotes, so "
        // O'K " becomes "@Referencia = 'O''K',". Dates are quoted in the format yyyyMMdd HH:mm:ss.
        // Each pair ends with a comma.
        string ListaDeParametros = (this.ID_IncidenciaOrdenProduccion == null || this.ID_IncidenciaOrdenProduccion.Trim().Length == 0 ? "" : "@ID_IncidenciaOrdenProduccion = '" + this.ID_IncidenciaOrdenProduccion.Trim().Replace("'", "''") + "',")
            + (this.Referencia == null || this.Referencia.Trim().Length == 0 ? "" : "@Referencia = '" + this.Referencia.Trim().Replace("'", "''") + "',")
            + (this.NumeroTarimaProduccionInicio <= 0 ? "" : "@NumeroTarimaProduccionInicio = " + this.NumeroTarimaProduccionInicio.ToString() + ",")
            + (this.NumeroTarimaProduccionTermino <= 0 ? "" : "@NumeroTarimaProduccionTermino = " + this.NumeroTarimaProduccionTermino.ToString() + ",")
            + (this.FechaProduccionInicio == DateTime.MinValue ? "" : "@FechaProduccionInicio = '" + this.FechaProduccionInicio.ToString("yyyyMMdd HH:mm:ss") + "',")
            + (this.FechaProduccionTermino == DateTime.MinValue ? "" : "@FechaProduccionTermino = '" + this.FechaProduccionTermino.ToString("yyyyMMdd HH:mm:ss") + "',")
            + (this.ID_ProductoTerminado <= 0 ? "" : "@ID_ProductoTerminado = " + this.ID_ProductoTerminado.ToString() + ",")
            + (this.ID_LineaProduccion <= 0 ? "" : "@ID_LineaProduccion = " + this.ID_LineaProduccion.ToString() + ",")
            + (this.ID_EstacionProduccion <= 0 ? "" : "@ID_EstacionProduccion = " + this.ID_EstacionProduccion.ToString() + ",")
            + (this.LoteComponente == null || this.LoteComponente.Trim().Length == 0 ? "" : "@LoteComponente = '" + this.LoteComponente.Trim().Replace("'", "''") + "',")
            + (this.LoteDeProduccion == null || this.LoteDeProduccion.Trim().Length == 0 ? "" : "@LoteDeProduccion = '" + this.LoteDeProduccion.Trim().Replace("'", "''") + "',")
            + (this.ID_Inconformidad <= 0 ? "" : "@ID_Inconformidad = " + this.ID_Inconformidad.ToString() + ",");
        // Drops the trailing comma from the last pair. When no filter is set, this returns an
        // empty string and the EXECUTE statement ends with the procedure name and a space.
        return ListaDeParametros.Length == 0 ? "" : ListaDeParametros.Substring(0, ListaDeParametros.Length - 1);
    }
    public void InformesExcel(string BaseDeDatos, string path)
    {
        System.Data.DataSet oExcelDataSet = new System.Data.DataSet();
        // Reporte must be non-null here, or ToString throws. A Reporte of "DespejeDeLinea" opens
        // DespejeDeLinea.xls.
        string sBook = Reporte.ToString().Trim() + ".xls";
        XlsFile xls = new XlsFile(true);
        // The workbook path is joined with a backslash, so path should not already end with one.
        xls.Open(path + "\\" + sBook);
    }
    #endregion

    #region Funciones Set y Get
    public string Archivo
    {
        get { return _Archivo; }
        set { _Archivo = value; }
    }

    public string Referencia
    {
        get { return _Referencia; }
        set { _Referencia = value; }
    }
    public string Cuenta
    {
        get { return _Cuenta; }
        set { _Cuenta = value; }
    }
    public string CuentaReporte
    {
        get { return _CuentaReporte; }
        set { _CuentaReporte = value; }
    }
    public string producto
    {
        get { return _producto; }
        set { _producto = value; }
    }
    /// <summary>
    /// Selects which builder Informes runs; the value must exactly match one of the case labels.
    /// </summary>
    public string Reporte
    {
        get { return _Reporte; }
        set { _Reporte = value; }
    }
    /// <summary>
    /// Written by each builder; for most reports it is the bare report name, and for
    /// PortadaCoPacking it includes ".rpt".
    /// </summary>
    public string ReporteCrystal
    {
        get { return _ReporteCrystal; }
        set { _ReporteCrystal = value; }
    }
    /// <summary>
    /// Set to "2" by every builder except PortadaCoPacking.
    /// </summary>
    public string Excel
    {
        get { return _Excel; }
        set { _Excel = value; }
    }
    public string tablaPlantilla
    {
        get { return _tablaPlantilla; }
        set { _tablaPlantilla = value; }
    }
    public string Parametros
    {
        get { return _Parametros; }
        set { _Parametros = value; }
    }
    /// <summary>
    /// For EXECUTE-based reports this holds the report name; for PortadaCoPacking it holds the
    /// incident ID.
    /// </summary>
    public string ValorParametros
    {
        get { return _ValorParametros; }
        set { _ValorParametros = value; }
    }
    /// <summary>
    /// Set, trimmed, by the four-argument Informes overload.
    /// </summary>
    public string sBase
    {
        get { return _sBase; }
        set { _sBase = value; }
    }

    /// <summary>
    /// Used in two ways: as a quoted, trimmed filter in generaListaDeParametros, and as the raw
    /// value for PortadaCoPacking.
    /// </summary>
    public string ID_IncidenciaOrdenProduccion
    {
        get { return _ID_IncidenciaOrdenProduccion; }
        set { _ID_IncidenciaOrdenProduccion = value; }
    }

    /// <summary>
    /// Zero or negative tray numbers are treated as unset and omitted from the parameter list.
    /// </summary>
    public int NumeroTarimaProduccionInicio
    {
        get { return _NumeroTarimaProduccionInicio; }
        set { _NumeroTarimaProduccionInicio = value; }
    }

    public int NumeroTarimaProduccionTermino
    {
        get { return _NumeroTarimaProduccionTermino; }
        set { _NumeroTarimaProduccionTermino = value; }
    }

    /// <summary>
    /// default(DateTime) equals DateTime.MinValue, so a date that was never assigned is omitted
    /// rather than sent.
    /// </summary>
    public DateTime FechaProduccionInicio
    {
        get { return _FechaProduccionInicio; }
        set { _FechaProduccionInicio = value; }
    }

    public DateTime FechaProduccionTermino
    {
        get { return _FechaProduccionTermino; }
        set { _FechaProduccionTermino = value; }
    }

    public string LoteDeProduccion
    {
        get { return _LoteDeProduccion; }
        set { _LoteDeProduccion = value; }
    }

    /// <summary>
    /// Like the other integer IDs, this is included only when greater than 0 and is sent unquoted.
    /// </summary>
    public int ID_ProductoTerminado
    {
        get { return _ID_ProductoTerminado; }
        set { _ID_ProductoTerminado = value; }
    }

    public int ID_ProductoComponente
    {
        get { return _ID_ProductoComponente; }
        set { _ID_ProductoComponente = value; }
    }

    /// <summary>
    /// Last pair in the generated list; when set, it is the one whose trailing comma gets stripped.
    /// </summary>
    public int ID_Inconformidad
    {
        get { return _ID_Inconformidad; }
        set { _ID_Inconformidad = value; }
    }

    public int ID_EstacionProduccion
    {
        get { return _ID_EstacionProduccion; }
        set { _ID_EstacionProduccion = value; }
    }

    public int ID_LineaProduccion
    {
        get { return _ID_LineaProduccion; }
        set { _ID_LineaProduccion = value; }
    }

    /// <summary>
    /// A blank or whitespace-only lot is omitted; otherwise it is trimmed and quotes are doubled
    /// before quoting.
    /// </summary>
    public string LoteComponente
    {
        get { return _LoteComponente; }
        set { _LoteComponente = value; }
    }


    #endregion
}
