/*
 * Holds the header, detail, reservation, extra-service and parcel-import fields of an outbound
 * order as settable properties, and turns them into stored-procedure command text that is run
 * through the base class's GeneraSet or ExecConResultadoStd. A caller fills the properties that a
 * method reads, most often ID_Incidencia, and then calls that method. Nearly every method
 * overwrites the shared Sentencia, so it only ever holds the text of the latest call. Free text
 * goes through EscapaTexto, which doubles single quotes, and numbers that arrive as strings go
 * through EscapaEntero, which turns anything non-numeric into NULL. Several write operations copy
 * an error code from the result into EstatusBitacora and then call BitacoraSalidas, which logs the
 * command text together with that status. GuardaOrdenSalida and enviarOrdenSalidaATablasProduccion
 * also read values back from the result into properties, and the second wraps its steps in a
 * transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;

/// <summary>
/// Outbound-order data object built on clsMELVIFEN_ClaseBase. The properties are plain wrappers
/// over backing fields, and the methods below read them when they build command text, so a property
/// left unset is sent in its default form (0, false, null or DateTime.MinValue) unless a method
/// maps that default to NULL.
/// </summary>
public class clsMELVIFEN_Prc_OrdenSalida_Mobil : clsMELVIFEN_ClaseBase
{
    /// <summary>
    /// Switches between two variants. When true, EditaXTicket passes mode 2 instead of 1, and
    /// GuardaOrdenSalida appends its long block of delivery and collection flags, dimensions,
    /// grouping and zone parameters. When false, none of that block is sent.
    /// </summary>
    private bool lb_OS_Estandar = false;
    private int lIn_ID_Cedis = 0;
    #region "variables"
    private long lLo_ID_OrdenSalida;
    private string lSt_ID_Incidencia;
    private string lSt_ID_IncidenciaPadre;
    private int lIn_ID_EstadoOrigen;
    private int lIn_ID_EstadoDestino;
    private int lIn_TipoServicioFacturacion;
    private int lIn_ID_PersonaUsuario;
    private int lIn_ID_PersonaContactoCallCenter;
    private int lIn_ID_EntidadNegocioClienteOrigen;
    private int lIn_ID_EntidadNegocioClienteDestino;
    private int lIn_ID_EntidadNegocioDireccionOrigen;
    private int lIn_ID_EntidadNegocioDireccionDestino;
    private int lIn_ID_EntidadNegocioDireccionConfirmado;
    private int lIn_ID_Vehiculo;
    private int lIn_ID_ZonaEntrega;
    private int lIn_ID_ProcedimientoAlmacen;
    private int lIn_ID_ProcedimientoDistribucion;
    private int lIn_ID_UnidadMedida;
    private int lIn_ID_Transportista;

    private int lIn_ID_Zona;
    private int Lsm_ID_Almacen;
    private int Lsm_ID_AlmacenLDD;
    private int lIn_ID_TipoServicioDistribucion;
    private int lIn_ID_TipoServicioDistribucionFtl;
    private int lIn_ID_TipoEnvio;
    private int lIn_ID_TipoEnvioHot;
    private int lIn_ID_PersonaIngeniero;
    private int lIn_ID_EntidadNegocioClientePartner;
    private int lIn_ID_Prioridad;
    private int lIn_ID_FormaPago;
    private string lSt_Osa_Orden;

    /// <summary>
    /// The date fields left at their default of DateTime.MinValue are read as "not set".
    /// GuardaOrdenSalida and ConsultaOrdenesSalidaCab send such dates as NULL instead of a
    /// formatted value.
    /// </summary>
    private DateTime lDt_Osa_FechaRegistro;
    private DateTime lDt_Osa_FechaEmbarque;
    private DateTime lDt_Osa_FechaCompromisoInicio;
    private DateTime lDt_Osa_FechaCompromisoTermino;
    private DateTime lDt_Osa_FechaRecoleccion;

    /// <summary>
    /// Reads and writes the same field as Osa_FechaRecoleccion, so a value set through either
    /// property shows up in both.
    /// </summary>
    public DateTime LDt_Osa_FechaRecoleccion
    {
        get
        {
            return lDt_Osa_FechaRecoleccion;
        }
        set
        {
            lDt_Osa_FechaRecoleccion = value;
        }
    }

    private string lSt_Osa_Guia;
    private float lFl_Osa_Cantidad;
    private float lFl_Osa_Peso;
    private bool lBi_Osa_RestriccionTracCam;
    private bool lBi_Osa_MaterialPeligroso;
    private string lSt_Osa_Observaciones;
    private bool lBi_Osa_MayoristaMinorista;
    private bool lBi_Osa_ImportaExporta;
    private float lMo_Osa_MontoImportaExporta;
    private string lSt_Osa_Referencia;
    private float lFl_Osa_FacturarBultos;
    private int lIn_Osa_FacturarFH;
    private int lIn_ID_Ingeniero;
    private float lFl_Osa_LDD_Kilometraje;
    private string lSt_Osa_LDD_Autorizacion;
    private DateTime lDt_Osa_LDD_FechaAutoriza;
    private string lSt_Osa_TarimaDoc;
    private string lSt_Osa_ProductoDet;

    private int lIn_ID_EntidadNegocioResponsable;

    /// <summary>
    /// Search filters read only by ConsultaOrdenesSalidaCab. A date left at MinValue or a blank
    /// search text is sent as NULL there.
    /// </summary>
    private DateTime fechaInicio;
    private DateTime fechaTermino;
    private string Busqueda;
    private string Estatus;
    private string lst_TipoBlo;

    private string lStr_Osa_TipoMaterialPeligroso;
    private bool lBo_Osa_EquipoSeguridad;
    private bool lBo_Osa_EntregaADetalle;
    private bool lBo_Osa_EntregaCajaCerrada;
    private bool lBo_Osa_Entregar_FACTURAS;
    private bool lBo_Osa_Entregar_OrdenesDeCompra;
    private bool lBo_Osa_Entregar_Remision;
    private bool lBo_Osa_Entregar_HojDeSeguridad;
    private bool lBo_Osa_Entregar_Pedimentos;
    private bool lBo_Osa_Entregar_PackingList;
    private bool lBo_Osa_Entregar_Otros;
    private bool lBo_Osa_Entregar_CertificadoAnalisis;

    private bool lBo_Osa_Recolectar_IMR;
    private bool lBo_Osa_Recolectar_Folios;
    private bool lBo_Osa_Recolectar_GR;
    private bool lBo_Osa_Recolectar_FacturaConFirma;
    private bool lBo_Osa_Recolectar_FacturaConSello;
    private bool lBo_Osa_Recolectar_TalonDeEmbarque;
    private bool lBo_Osa_Recolectar_GuiaDeEmbarque;
    private bool lBo_Osa_Recolectar_NotaDentrega;
    private bool lBo_Osa_Recolectar_Pedimentos;

    private string lStr_Osa_InstruccionesEspecialesEntrega;
    private string lStr_Osa_Control;
    private string lStr_Osa_SalesOrder;
    private string lStr_Osa_Pedido;
    private string lStr_Osa_Pedimento;
    private float lFlo_Osa_Volumen;
    private int lInt_Osa_Piezas;
    private int lInt_Osa_Bultos;
    private int lInt_Osa_Tarimas;
    /// <summary>
    /// Length, width and height are float even though their prefix suggests int. They are written
    /// with plain ToString() in the standard-order block of GuardaOrdenSalida.
    /// </summary>
    private float lInt_Osa_Longitud;
    private float lInt_Osa_Ancho;
    private float lInt_Osa_Alto;

    private long lLo_ID_OrdenSalidaDetalle;
    private long lLo_ID_Producto;
    private decimal lDt_Osd_Cantidad;
    private DateTime lDt_Osd_FechaRegistro;
    private string lSt_Filtro;
    private string lSt_Ordenamiento;
    private string lSt_Referencia;
    /// <summary>
    /// Declared as int despite its string-style prefix. CargaGridApartadoDisponible reads it and
    /// passes it unquoted to the procedure.
    /// </summary>
    private int lSt_TipoDoA;

    // Servicios Adicionales.
    private int lInt_ID_ServicioAdicional;
    private int lInt_ID_OrdenSalidaServicioAdicional;
    private int lInt_Sda_Cantidad;
    private float Dou_Sda_Monto;
    private int lInt_Sda_NumerodePersona;
    private int lInt_ID_Empaque;
    /// <summary>
    /// String dates for ConsultaMntApartarAfectar, which passes each one through Valida_Fecha
    /// together with a tag of "Inicio" or "Termino" before it adds the value as a parameter.
    /// </summary>
    private string sFechaInicio;
    private string sFechaTermino;
    private DateTime lDt_Sda_FechaRegistro;

    /// <summary>
    /// Public field that the ID_OrdenSalidaDetalleApartado property also wraps.
    /// ConsultaDatosEtiquetaxTicketSalida reads the field directly, so setting either one affects
    /// that query.
    /// </summary>
    public long lLo_ID_OrdenSalidaDetalleApartado;

    //Apartado de Mercancia
    private long lLo_ID_OrdenEntradaDetalle;
    private decimal lFl_Oda_Cantidad;
    private DateTime lDt_Oda_FechaRegistro;

    private string lSt_Osl_Tarima;
    private string lSt_Osd_Lote;
    private string lSt_Oed_Serie;

    #endregion
    #region "Variables Opcionales"

    private int lI_ID_Roll;
    private int lI_ID_Menu;
    private string lI_EstatusBitacora;

    /// <summary>
    /// Starts at "0". GuardaOrdenSalida reports success only when this still reads "0" after the
    /// call. On an existing order whose result carries no error, the method does not assign it, so
    /// the value from before the call decides the outcome.
    /// </summary>
    string lI_Error = "0";
    string lI_ErrorDesc = "";

    /// <summary>
    /// GuardaOrdenSalida fills these two from the save result only when it creates a new order. If
    /// those result columns can't be read, they fall back to 0.0 and "".
    /// </summary>
    double l_MontoFacturarDist = 0.0;
    string lI_AplicaValidacionFacturacionDist = "";
    string lI_Color = "";

    private int lIn_ID_EntidadNegocioFacturar = 0;
    /// <summary>
    /// Starts as "". GuardaOrdenSalida rewrites a value of "-1", "0" or "" to the literal text NULL
    /// in this field, so after a save the property reads "NULL". A null here makes the ToString
    /// check in that method throw.
    /// </summary>
    private string ls_ValorGrupo = "";

    public bool OS_Estandar
    {
        get
        {
            return lb_OS_Estandar;
        }
        set
        {
            lb_OS_Estandar = value;
        }
    }

    public DateTime fechaInicioBus
    {
        get { return fechaInicio; }
        set { fechaInicio = value; }
    }
    public DateTime fechaTerminoBus
    {
        get { return fechaTermino; }
        set { fechaTermino = value; }
    }
    public string busquedaBus
    {
        get { return Busqueda; }
        set { Busqueda = value; }
    }
    public string EstatusBus
    {
        get { return Estatus; }
        set { Estatus = value; }
    }
    public long ID_OrdenSalida
    {
        get { return lLo_ID_OrdenSalida; }
        set { lLo_ID_OrdenSalida = value; }
    }
    public string ID_Incidencia
    {
        get { return lSt_ID_Incidencia; }
        set
        {
            lSt_ID_Incidencia = value;
        }
    }
    public string ID_IncidenciaPadre
    {
        get { return lSt_ID_IncidenciaPadre; }
        set { lSt_ID_IncidenciaPadre = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lIn_ID_PersonaUsuario; }
        set { lIn_ID_PersonaUsuario = value; }
    }
    public int ID_Zona
    {
        get { return lIn_ID_Zona; }
        set { lIn_ID_Zona = value; }
    }
    public int ID_PersonaContactoCallCenter
    {
        get { return lIn_ID_PersonaContactoCallCenter; }
        set { lIn_ID_PersonaContactoCallCenter = value; }
    }
    public int ID_EntidadNegocioClienteOrigen
    {
        get { return lIn_ID_EntidadNegocioClienteOrigen; }
        set { lIn_ID_EntidadNegocioClienteOrigen = value; }
    }
    public int ID_EntidadNegocioClienteDestino
    {
        get { return lIn_ID_EntidadNegocioClienteDestino; }
        set { lIn_ID_EntidadNegocioClienteDestino = value; }
    }
    public int ID_EntidadNegocioDireccionOrigen
    {
        get { return lIn_ID_EntidadNegocioDireccionOrigen; }
        set { lIn_ID_EntidadNegocioDireccionOrigen = value; }
    }
    public int ID_EntidadNegocioDireccionDestino
    {
        get { return lIn_ID_EntidadNegocioDireccionDestino; }
        set { lIn_ID_EntidadNegocioDireccionDestino = value; }
    }
    public int ID_EntidadNegocioDireccionConfirmado
    {
        get { return lIn_ID_EntidadNegocioDireccionConfirmado; }
        set { lIn_ID_EntidadNegocioDireccionConfirmado = value; }
    }
    public int ID_Vehiculo
    {
        get { return lIn_ID_Vehiculo; }
        set { lIn_ID_Vehiculo = value; }
    }
    public int ID_EstadoOrigen
    {
        get { return lIn_ID_EstadoOrigen; }
        set { lIn_ID_EstadoOrigen = value; }
    }
    public int ID_EstadoDestino
    {
        get { return lIn_ID_EstadoDestino; }
        set { lIn_ID_EstadoDestino = value; }
    }
    public int ID_TipoServicioFacturacion
    {
        get { return lIn_TipoServicioFacturacion; }
        set { lIn_TipoServicioFacturacion = value; }
    }

    public string ID_ValorGrupo
    {
        get { return ls_ValorGrupo; }
        set { ls_ValorGrupo = value; }
    }

    
    public int ID_ZonaEntrega
    {
        get { return lIn_ID_ZonaEntrega; }
        set { lIn_ID_ZonaEntrega = value; }
    }
    public int ID_ProcedimientoAlmacen
    {
        get { return lIn_ID_ProcedimientoAlmacen; }
        set { lIn_ID_ProcedimientoAlmacen = value; }
    }
    public int ID_ProcedimientoDistribucion
    {
        get { return lIn_ID_ProcedimientoDistribucion; }
        set { lIn_ID_ProcedimientoDistribucion = value; }
    }
    public int ID_UnidadMedida
    {
        get { return lIn_ID_UnidadMedida; }
        set { lIn_ID_UnidadMedida = value; }
    }
    public int ID_Transportista
    {
        get { return lIn_ID_Transportista; }
        set { lIn_ID_Transportista = value; }
    }
        public int ID_Almacen
    {
        get { return Lsm_ID_Almacen; }
        set { Lsm_ID_Almacen = value; }
    }
    public int ID_AlmacenLDD
    {
        get { return Lsm_ID_AlmacenLDD; }
        set { Lsm_ID_AlmacenLDD = value; }
    }
    public int ID_TipoServicioDistribucion
    {
        get { return lIn_ID_TipoServicioDistribucion; }
        set { lIn_ID_TipoServicioDistribucion = value; }
    }
    public int ID_TipoServicioDistribucionFtl
    {
        get { return lIn_ID_TipoServicioDistribucionFtl; }
        set { lIn_ID_TipoServicioDistribucionFtl = value; }
    }

    public int ID_TipoEnvio
    {
        get { return lIn_ID_TipoEnvio; }
        set { lIn_ID_TipoEnvio = value; }
    }
    public int ID_TipoEnvioHot
    {
        get { return lIn_ID_TipoEnvioHot; }
        set { lIn_ID_TipoEnvioHot = value; }
    }
    public int ID_PersonaIngeniero
    {
        get { return lIn_ID_PersonaIngeniero; }
        set { lIn_ID_PersonaIngeniero = value; }
    }
    public int ID_EntidadNegocioClientePartner
    {
        get { return lIn_ID_EntidadNegocioClientePartner; }
        set { lIn_ID_EntidadNegocioClientePartner = value; }
    }
    public string Osa_Orden
    {
        get { return lSt_Osa_Orden; }
        set { lSt_Osa_Orden = value; }
    }
    public DateTime Osa_FechaRegistro
    {
        get { return lDt_Osa_FechaRegistro; }
        set { lDt_Osa_FechaRegistro = value; }
    }
    public DateTime Osa_FechaEmbarque
    {
        get { return lDt_Osa_FechaEmbarque; }
        set { lDt_Osa_FechaEmbarque = value; }
    }
    public DateTime Osa_FechaCompromisoInicio
    {
        get { return lDt_Osa_FechaCompromisoInicio; }
        set { lDt_Osa_FechaCompromisoInicio = value; }
    }
    public DateTime Osa_FechaCompromisoTermino
    {
        get { return lDt_Osa_FechaCompromisoTermino; }
        set { lDt_Osa_FechaCompromisoTermino = value; }
    }
    public DateTime Osa_FechaRecoleccion
    {
        get { return lDt_Osa_FechaRecoleccion; }
        set { lDt_Osa_FechaRecoleccion = value; }
    }
    public string Osa_Guia
    {
        get { return lSt_Osa_Guia; }
        set { lSt_Osa_Guia = value; }
    }
    public float Osa_Cantidad
    {
        get { return lFl_Osa_Cantidad; }
        set { lFl_Osa_Cantidad = value; }
    }
    public float Osa_Peso
    {
        get { return lFl_Osa_Peso; }
        set { lFl_Osa_Peso = value; }
    }
    public bool Osa_RestriccionTracCam
    {
        get { return lBi_Osa_RestriccionTracCam; }
        set { lBi_Osa_RestriccionTracCam = value; }
    }
    public bool Osa_MaterialPeligroso
    {
        get { return lBi_Osa_MaterialPeligroso; }
        set { lBi_Osa_MaterialPeligroso = value; }
    }
    public string Osa_Observaciones
    {
        get { return lSt_Osa_Observaciones; }
        set { lSt_Osa_Observaciones = value; }
    }
    public bool Osa_MayoristaMinorista
    {
        get { return lBi_Osa_MayoristaMinorista; }
        set { lBi_Osa_MayoristaMinorista = value; }
    }
    public bool Osa_ImportaExporta
    {
        get { return lBi_Osa_ImportaExporta; }
        set { lBi_Osa_ImportaExporta = value; }
    }
    public float Osa_MontoImportaExporta
    {
        get { return lMo_Osa_MontoImportaExporta; }
        set { lMo_Osa_MontoImportaExporta = value; }
    }
    public string Osa_Referencia
    {
        get { return lSt_Osa_Referencia; }
        set { lSt_Osa_Referencia = value; }
    }
    public float Osa_FacturarBultos
    {
        get { return lFl_Osa_FacturarBultos; }
        set { lFl_Osa_FacturarBultos = value; }
    }
    public int Osa_FacturarFH
    {
        get { return lIn_Osa_FacturarFH; }
        set { lIn_Osa_FacturarFH = value; }
    }
    public float Osa_LDD_Kilometraje
    {
        get { return lFl_Osa_LDD_Kilometraje; }
        set { lFl_Osa_LDD_Kilometraje = value; }
    }
    public string Osa_LDD_Autorizacion
    {
        get { return lSt_Osa_LDD_Autorizacion; }
        set { lSt_Osa_LDD_Autorizacion = value; }
    }
    public DateTime Osa_LDD_FechaAutoriza
    {
        get { return lDt_Osa_LDD_FechaAutoriza; }
        set { lDt_Osa_LDD_FechaAutoriza = value; }
    }

    public int ID_Prioridad
    {
        get { return lIn_ID_Prioridad; }
        set { lIn_ID_Prioridad = value; }
    }

        /// <summary>
        /// Wraps the base class's BaseDeDatos. GuardaOrdenSalida compares it against a particular
        /// database name, and BitacoraSalidas calls ToString() on it, so a null here makes logging
        /// throw.
        /// </summary>
        public string BasedeDatos
    {
        get { return BaseDeDatos; }
        set { BaseDeDatos = value; }
    }

        public int ID_FormaPago
    {
        get { return lIn_ID_FormaPago; }
        set { lIn_ID_FormaPago = value; }
    }
    public int ID_Ingeniero
    {
        get { return lIn_ID_Ingeniero; }
        set { lIn_ID_Ingeniero = value; }
    }
    public string Osa_TarimaDoc
    {
        get { return lSt_Osa_TarimaDoc; }
        set { lSt_Osa_TarimaDoc = value; }
    }
    public string Osa_ProductoDet
    {
        get { return lSt_Osa_ProductoDet; }
        set { lSt_Osa_ProductoDet = value; }
    }
    public string TipoBlo {
        get { return lst_TipoBlo; }
        set { lst_TipoBlo = value; }
    }

    private bool m_Flejado = false;
    /// <summary>
    /// Parcel-import fields for GuardaImportacionBRIVOTIX, each sent trimmed and quoted. They start
    /// as "" so that Trim doesn't throw unless a caller sets one of them to null.
    /// </summary>
    private string fGuia = "";
    private string fIdentificadorUnico = "";
    private string fStatus = "";
    private string fCarrier = "";
    private string fInfoServicio = "";
    private string fPesoEnvio = "";
    private string fPesoPaquete = "";
    private string fSecuenciaPaquete = "";
    private string fContadorPaquete = "";
    private string fEmbalage = "";
    private string fFechaEstatus = "";
    private string fDestino = "";
    private string fContactoEntrega = "";
    private string fUMPesoEnvio = "";
    private string fUMPesoPaquete = "";

    private string lSt_Serie = "";
    private string lSt_Sda_Observacion = "";
    private clsFH_Cat_Procedimiento loProcedimiento = new clsFH_Cat_Procedimiento();
    /// <summary>
    /// One log object that this instance reuses for every BitacoraSalidas call. Each call
    /// overwrites all the fields it sets before BitacoraVerificaPermiso runs.
    /// </summary>
    private clsMELVIFEN_Bitacora oBitacora = new clsMELVIFEN_Bitacora();
    /// <summary>
    /// Result flag kept between calls. GuardaOrdenSalida does not reset it at the start, so on a
    /// path that assigns neither true nor false it returns whatever the previous call left here.
    /// </summary>
    private bool lb_Retorno = false;
    
    private int lIn_ID_VehiculoFamilia = -1;
    public int ID_VehiculoFamilia
    {
        get
        {
            return lIn_ID_VehiculoFamilia;
        }
        set
        {
            lIn_ID_VehiculoFamilia = value;
        }
    }

    public int ID_EntidadNegocioResponsable
    {
        get
        {
            return lIn_ID_EntidadNegocioResponsable;
        }
        set
        {
            lIn_ID_EntidadNegocioResponsable = value;
        }
    }

    public int ID_Cedis
    {
        get { return lIn_ID_Cedis; }
        set { lIn_ID_Cedis = value; }
    }
    public bool osa_flejado
    {
        get { return m_Flejado; }
        set { m_Flejado = value; }
    }
    public int ID_EntidadNegocioFacturar
    {
        get { return lIn_ID_EntidadNegocioFacturar; }
        set { lIn_ID_EntidadNegocioFacturar = value; }
    }
    public string Osa_TipoMaterialPeligroso
    {
        get { return lStr_Osa_TipoMaterialPeligroso; }
        set { lStr_Osa_TipoMaterialPeligroso = value; }
    }
    public bool Osa_EquipoSeguridad
    {
        get { return lBo_Osa_EquipoSeguridad; }
        set { lBo_Osa_EquipoSeguridad = value; }
    }
    public bool Osa_EntregaADetalle
    {
        get { return lBo_Osa_EntregaADetalle; }
        set { lBo_Osa_EntregaADetalle = value; }
    }
    public bool Osa_EntregaCajaCerrada
    {
        get { return lBo_Osa_EntregaCajaCerrada; }
        set { lBo_Osa_EntregaCajaCerrada = value; }
    }
    public bool Osa_Entregar_FACTURAS
    {
        get { return lBo_Osa_Entregar_FACTURAS; }
        set { lBo_Osa_Entregar_FACTURAS = value; }
    }
    public bool Osa_Entregar_OrdenesDeCompra
    {
        get { return lBo_Osa_Entregar_OrdenesDeCompra; }
        set { lBo_Osa_Entregar_OrdenesDeCompra = value; }
    }
    public bool Osa_Entregar_Remision
    {
        get { return lBo_Osa_Entregar_Remision; }
        set { lBo_Osa_Entregar_Remision = value; }
    }
    public bool Osa_Entregar_HojDeSeguridad
    {
        get { return lBo_Osa_Entregar_HojDeSeguridad; }
        set { lBo_Osa_Entregar_HojDeSeguridad = value; }
    }
    public bool Osa_Entregar_Pedimentos
    {
        get { return lBo_Osa_Entregar_Pedimentos; }
        set { lBo_Osa_Entregar_Pedimentos = value; }
    }
    public bool Osa_Entregar_PackingList
    {
        get { return lBo_Osa_Entregar_PackingList; }
        set { lBo_Osa_Entregar_PackingList = value; }
    }
    public bool Osa_Entregar_Otros
    {
        get { return lBo_Osa_Entregar_Otros; }
        set { lBo_Osa_Entregar_Otros = value; }
    }
    public bool Osa_Entregar_CertificadoAnalisis
    {
        get { return lBo_Osa_Entregar_CertificadoAnalisis; }
        set { lBo_Osa_Entregar_CertificadoAnalisis = value; }
    }
    public bool Osa_Recolectar_IMR
    {
        get { return lBo_Osa_Recolectar_IMR; }
        set { lBo_Osa_Recolectar_IMR = value; }
    }
    public bool Osa_Recolectar_Folios
    {
        get { return lBo_Osa_Recolectar_Folios; }
        set { lBo_Osa_Recolectar_Folios = value; }
    }
    public bool Osa_Recolectar_GR
    {
        get { return lBo_Osa_Recolectar_GR; }
        set { lBo_Osa_Recolectar_GR = value; }
    }
    public bool Osa_Recolectar_FacturaConFirma
    {
        get { return lBo_Osa_Recolectar_FacturaConFirma; }
        set { lBo_Osa_Recolectar_FacturaConFirma = value; }
    }
    public bool Osa_Recolectar_FacturaConSello
    {
        get { return lBo_Osa_Recolectar_FacturaConSello; }
        set { lBo_Osa_Recolectar_FacturaConSello = value; }
    }
    public bool Osa_Recolectar_TalonDeEmbarque
    {
        get { return lBo_Osa_Recolectar_TalonDeEmbarque; }
        set { lBo_Osa_Recolectar_TalonDeEmbarque = value; }
    }
    public bool Osa_Recolectar_GuiaDeEmbarque
    {
        get { return lBo_Osa_Recolectar_GuiaDeEmbarque; }
        set { lBo_Osa_Recolectar_GuiaDeEmbarque = value; }
    }
    public bool Osa_Recolectar_NotaDentrega
    {
        get { return lBo_Osa_Recolectar_NotaDentrega; }
        set { lBo_Osa_Recolectar_NotaDentrega = value; }
    }
    public bool Osa_Recolectar_Pedimentos
    {
        get { return lBo_Osa_Recolectar_Pedimentos; }
        set { lBo_Osa_Recolectar_Pedimentos = value; }
    }
    public string Osa_InstruccionesEspecialesEntrega
    {
        get { return lStr_Osa_InstruccionesEspecialesEntrega; }
        set { lStr_Osa_InstruccionesEspecialesEntrega = value; }
    }
    public string Osa_Control
    {
        get { return lStr_Osa_Control; }
        set { lStr_Osa_Control = value; }
    }
    public string Osa_SalesOrder
    {
        get { return lStr_Osa_SalesOrder; }
        set { lStr_Osa_SalesOrder = value; }
    }
    public string Osa_Pedido
    {
        get { return lStr_Osa_Pedido; }
        set { lStr_Osa_Pedido = value; }
    }
    public string Osa_Pedimento
    {
        get { return lStr_Osa_Pedimento; }
        set { lStr_Osa_Pedimento = value; }
    }
    public float Osa_Volumen
    {
        get { return lFlo_Osa_Volumen; }
        set { lFlo_Osa_Volumen = value; }
    }
    public int Osa_Piezas
    {
        get { return lInt_Osa_Piezas; }
        set { lInt_Osa_Piezas = value; }
    }
    public int Osa_Bultos
    {
        get { return lInt_Osa_Bultos; }
        set { lInt_Osa_Bultos = value; }
    }
    public int Osa_Tarimas
    {
        get { return lInt_Osa_Tarimas; }
        set { lInt_Osa_Tarimas = value; }
    }
    public float Osa_Longitud
    {
        get { return lInt_Osa_Longitud; }
        set { lInt_Osa_Longitud = value; }
    }
    public float Osa_Ancho
    {
        get { return lInt_Osa_Ancho; }
        set { lInt_Osa_Ancho = value; }
    }
    public float Osa_Alto
    {
        get { return lInt_Osa_Alto; }
        set { lInt_Osa_Alto = value; }
    }
    public long ID_OrdenSalidaDetalle
    {
        get { return lLo_ID_OrdenSalidaDetalle; }
        set { lLo_ID_OrdenSalidaDetalle = value; }
    }
    public long ID_Producto
    {
        get { return lLo_ID_Producto; }
        set { lLo_ID_Producto = value; }
    }
    /// <summary>
    /// Kit product filter for Detalle_Consulta_DetalleKit. A value of zero or less is sent as NULL.
    /// </summary>
    public long ID_ProductoKit { get; set; }
    public decimal Osd_Cantidad
    {
        get { return lDt_Osd_Cantidad; }
        set { lDt_Osd_Cantidad = value; }
    }
    public DateTime Osd_FechaRegistro
    {
        get { return lDt_Osd_FechaRegistro; }
        set { lDt_Osd_FechaRegistro = value; }
    }
    public string Serie
    {
        get { return lSt_Serie; }
        set { lSt_Serie = value; }
    }
    public long ID_OrdenSalidaDetalleApartado
    {
        get { return lLo_ID_OrdenSalidaDetalleApartado; }
        set { lLo_ID_OrdenSalidaDetalleApartado = value; }
    }
    public long ID_OrdenEntradaDetalle
    {
        get { return lLo_ID_OrdenEntradaDetalle; }
        set { lLo_ID_OrdenEntradaDetalle = value; }
    }
    public decimal Oda_Cantidad
    {
        get { return lFl_Oda_Cantidad; }
        set { lFl_Oda_Cantidad = value; }
    }
    public DateTime Oda_FechaRegistro
    {
        get { return lDt_Oda_FechaRegistro; }
        set { lDt_Oda_FechaRegistro = value; }
    }
    public string Osl_Tarima
    {
        get { return lSt_Osl_Tarima; }
        set { lSt_Osl_Tarima = value; }
    }
    public string Osd_Lote
    {
        get { return lSt_Osd_Lote; }
        set { lSt_Osd_Lote = value; }
    }
    public string Osd_Serie { get; set; }
    public string Filtro
    {
        get { return lSt_Filtro; }
        set { lSt_Filtro = value; }
    }
    public string Ordenamiento
    {
        get { return lSt_Ordenamiento; }
        set { lSt_Ordenamiento = value; }
    }
    public string Referencia
    {
        get { return lSt_Referencia; }
        set { lSt_Referencia = value; }
    }
    public int TipoDoA
    {
        get { return lSt_TipoDoA; }
        set { lSt_TipoDoA = value; }
    }
    public string Oed_Serie
    {
        get { return lSt_Oed_Serie; }
        set { lSt_Oed_Serie = value; }
    }
    public int ID_ServicioAdicional
    {
        get { return lInt_ID_ServicioAdicional; }
        set { lInt_ID_ServicioAdicional = value; }
    }
    public int ID_Empaque
    {
        get { return lInt_ID_Empaque; }
        set { lInt_ID_Empaque = value; }
    }
    public int ID_OrdenSalidaServicioAdicional
    {
        get { return lInt_ID_OrdenSalidaServicioAdicional; }
        set { lInt_ID_OrdenSalidaServicioAdicional = value; }
    }
    public int Sda_Cantidad
    {
        get { return lInt_Sda_Cantidad; }
        set { lInt_Sda_Cantidad = value; }
    }
    public float Sda_Monto
    {
        get { return Dou_Sda_Monto; }
        set { Dou_Sda_Monto = value; }
    }
    public int Sda_NumerodePersona
    {
        get { return lInt_Sda_NumerodePersona; }
        set { lInt_Sda_NumerodePersona = value; }
    }
    public string Sda_Observacion
    {
        get { return lSt_Sda_Observacion; }
        set { lSt_Sda_Observacion = value; }
    }
    public DateTime Sda_FechaRegistro
    {
        get { return lDt_Sda_FechaRegistro; }
        set { lDt_Sda_FechaRegistro = value; }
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
    public string EstatusBitacora
    {
        get { return lI_EstatusBitacora; }
        set { lI_EstatusBitacora = value; }
    }
    public string Color
    {
        get { return lI_Color; }
        set { lI_Color = value; }
    }
    public string FechaInicio
    {
        get { return sFechaInicio; }
        set { sFechaInicio = value; }
    }
    public string FechaTermino
    {
        get { return sFechaTermino; }
        set { sFechaTermino = value; }
    }
    public string Error
    {
        get { return lI_Error; }
        set { lI_Error = value; }
    }
    public string ErrorDesc
    {
        get { return lI_ErrorDesc; }
        set { lI_ErrorDesc = value; }
    }
    public double MontoFacturarDist
    {
        get { return l_MontoFacturarDist; }
        set { l_MontoFacturarDist = value; }
    }
    public string AplicaValidacionFacturacionDist
    {
        get { return lI_AplicaValidacionFacturacionDist; }
        set { lI_AplicaValidacionFacturacionDist = value; }
    }
    public string Guia
    {
        get { return fGuia; }
        set { fGuia = value; }
    }
    public string IdentificadorUnico
    {
        get { return fIdentificadorUnico; }
        set { fIdentificadorUnico = value; }
    }
    public string Status
    {
        get { return fStatus; }
        set { fStatus = value; }
    }
    public string Carrier
    {
        get { return fCarrier; }
        set { fCarrier = value; }
    }
    public string InfoServicio
    {
        get { return fInfoServicio; }
        set { fInfoServicio = value; }
    }
    public string PesoEnvio
    {
        get { return fPesoEnvio; }
        set { fPesoEnvio = value; }
    }
    public string PesoPaquete
    {
        get { return fPesoPaquete; }
        set { fPesoPaquete = value; }
    }
    public string SecuenciaPaquete
    {
        get { return fSecuenciaPaquete; }
        set { fSecuenciaPaquete = value; }
    }
    public string ContadorPaquete
    {
        get { return fContadorPaquete; }
        set { fContadorPaquete = value; }
    }
    public string Embalage
    {
        get { return fEmbalage; }
        set { fEmbalage = value; }
    }
    public string FechaEstatus
    {
        get { return fFechaEstatus; }
        set { fFechaEstatus = value; }
    }
    public string Destino
    {
        get { return fDestino; }
        set { fDestino = value; }
    }
    public string Osa_ContactoEntrega
    {
        get { return fContactoEntrega; }
        set { fContactoEntrega = value; }
    }
    public string UMPesoEnvio
    {
        get { return fUMPesoEnvio; }
        set { fUMPesoEnvio = value; }
    }
    public string UMPesoPaquete
    {
        get { return fUMPesoPaquete; }
        set { fUMPesoPaquete = value; }
    }
    #endregion
    
    #region Edita x Ticket 
    /// <summary>
    /// Picks procedure mode 2 for standard orders and mode 1 otherwise, with the ticket inside
    /// quotes. A null ID_Incidencia gives null from EscapaTexto, which string concatenation turns
    /// into an empty quoted value ''.
    /// </summary>
    public DataSet EditaXTicket()
    {
        if (lb_OS_Estandar)
        {
            Sentencia = " execute sp_MELVIFEN_ConsultaEditaXTicket 2,'" + EscapaTexto(ID_Incidencia) + "' ";
        }
        else
        {
            Sentencia = "execute sp_MELVIFEN_ConsultaEditaXTicket 1,'" + EscapaTexto(ID_Incidencia) + "' ";
        }

        return GeneraSet();
    }
    #endregion

    #region Obtener Partidas Servicios Adicionales (dataset) salida directa
    public DataSet ObtienePartidasServicioAdicional()
    {
        // Trim runs before escaping, so a null ID_Incidencia throws NullReferenceException here,
        // while a ticket padded with spaces is sent trimmed.
        Sentencia = "execute sp_MELVIFEN_OrdenSalidaServiciosAdicionalesConsulta '" + EscapaTexto(ID_Incidencia.Trim()) + "'";
        return GeneraSet();
    }
    #endregion
   
    /// <summary>
    /// Reads one row from the parameter table and returns true only when its pag_valor, once
    /// trimmed, is exactly "1". For example, " 1 " gives true, while "0", "true" or an empty table
    /// give false.
    /// </summary>
    public bool EditarEntidadOrigen()
    {
        bool lb=false;
        Sentencia = "select pag_valor from melvifen_Gestionparametro where pag_parametro ='ID_Editar_OS_Entidad_Origen' ";
        DataSet valor = GeneraSet();
        if (valor.Tables[0].Rows.Count > 0)
        {
           lb= valor.Tables[0].Rows[0]["pag_valor"].ToString().Trim() == "1" ? true : false;
        }
        else
            lb= false;

        return lb;
    }

    public bool actualizaQR()
    {
        // A blank ticket is sent as the NULL literal. A blank QR value leaves @Osa_QrCode out of
        // the call altogether instead of sending NULL or an empty string.
        Sentencia = "EXEC sp_MELVIFEN_OrdenSalidaQRActualiza @ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + EscapaTexto(ID_Incidencia.Trim()) + "'")
       + (Osa_QrCode == null || Osa_QrCode.Trim().Length == 0 ? "" : ",@Osa_QrCode = '" + EscapaTexto(Osa_QrCode.Trim()) + "'");
        // Returns the base class's ExecConResultadoStd outcome for the command built above.
        return ExecConResultadoStd();
    }

    public string Osa_QrCode { get; set; }

    public DataSet BloquearOrden()
    {
        // TipoBlo goes through EscapaEntero, so a non-numeric value such as "x" or an empty string
        // is sent as NULL. ID_PersonaUsuario is always numeric text.
        Sentencia = "execute sp_MELVIFEN_BloquearOrdenSalida '" + EscapaTexto(ID_Incidencia.Trim()) + "'," + EscapaEntero(TipoBlo) + "," + ID_PersonaUsuario.ToString();

        DataSet oDstemp = new DataSet();

        oDstemp = GeneraSet();
        // Takes the status from the first row of the first table. An empty result throws
        // IndexOutOfRangeException here, before anything is logged.
        EstatusBitacora = oDstemp.Tables[0].Rows[0]["error"].ToString().Trim();
        BitacoraSalidas();

        return oDstemp;
    }

    public DataSet DesBloquearOrden()
    {
        // Builds exactly the same command text as BloquearOrden, so the only thing that tells
        // blocking from unblocking is the TipoBlo value the caller sets beforehand.
        Sentencia = "execute sp_MELVIFEN_BloquearOrdenSalida '" + EscapaTexto(ID_Incidencia.Trim()) + "'," + EscapaEntero(TipoBlo) + "," + ID_PersonaUsuario.ToString() ;

        DataSet oDstemp = new DataSet();

        oDstemp = GeneraSet();
        // Copies the first-table error code into the log status, then logs the command text
        // through BitacoraSalidas.
        EstatusBitacora = oDstemp.Tables[0].Rows[0]["error"].ToString().Trim();
        BitacoraSalidas();

        return oDstemp;
    }

    #region Obtener Partidas Detalle (dataset)
    public DataSet ObtienePartidasDetalle()
    {
        // Sends NULL for a blank ticket or a blank product filter. Otherwise each value is
        // trimmed, escaped and quoted.
        Sentencia = "EXEC sp_MELVIFEN_OrdenSalidaDetGrid_Mobil @ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + EscapaTexto(ID_Incidencia.Trim()) + "'")
       + ",@Producto = " + (Osa_ProductoDet == null || Osa_ProductoDet.Trim().Length == 0 ? "NULL" : "'" + EscapaTexto(Osa_ProductoDet.Trim()) + "'" );
        return GeneraSet();
    }
    #endregion

    public DataSet FechaCompromisoActualiza()
    {
        // Takes no parameters, so the result depends on no property of this instance.
        Sentencia = "EXEC sp_MELVIFEN_OrdenSalida_Mobil_FechaCompromisoActualiza";
        return GeneraSet();
    }

    public DataSet ConsultaOrdenesSalidaCab()
    {
        // Dates are written as yyyyMMdd, which drops any time of day, and a MinValue date becomes
        // NULL. A blank search text becomes NULL as well.
        Sentencia = "EXEC sp_MELVIFEN_OrdenSalidaCabConsulta_Mobil @Referencia = " + (Busqueda == null || Busqueda.Trim().Length == 0 ? "NULL" : "'" + EscapaTexto(Busqueda.Trim()) + "'")
         + ",@FechaInicio = " + (fechaInicio == DateTime.MinValue ? "NULL" : "'" + string.Format("{0:yyyyMMdd}", fechaInicio) + "'")
         + ",@FechaTermino = " + (fechaTermino == DateTime.MinValue ? "NULL" : "'" + string.Format("{0:yyyyMMdd}", fechaTermino) + "'")
         + ",@EstatusSalida = " + EscapaEntero(Estatus)
         + ",@ID_Persona = " + ID_PersonaUsuario
         + ",@ID_Roll = " + ID_Roll
         ;
        return GeneraSet();
    }
    
    public DataSet TiempoEstimadoServicio()
    {
        Sentencia = "EXEC sp_MELVIFEN_OrdenSalida_Mobil_TiempoEstimadoServicio @ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + EscapaTexto(ID_Incidencia.Trim()) + "'")
         + ",@ID_EntidadNegocio = " + (ID_EntidadNegocio <= 0 ? "NULL" : ID_EntidadNegocio.ToString())
         + ",@ID_EntidadNegocioDireccion = " + (ID_EntidadNegocioDireccion <= 0 ? "NULL" : ID_EntidadNegocioDireccion.ToString())
         ;
        return GeneraSet();
    }

    public bool GeneraOrdenSalidaUniforme()
    {
        bool lb_res = true;

        // The four values are joined without quotes. Osd_Cantidad uses decimal ToString(), so the
        // current culture picks its decimal separator.
        Sentencia =
        "exec sp_MELVIFEN_prc_OrdensalidaUniformes " +
        "@ID_EntidadNegocioCliente=" + ID_EntidadNegocioClienteDestino +
        ", @id_producto=" + ID_Producto +
        ",@Cantidad=" + Osd_Cantidad +
        ",@id_PersonaUsuario =" + ID_PersonaUsuario;

        DataSet result = GeneraSet();

        // Checks the Error column in the first row of the last result table. Any value other than
        // "0" copies Descripcion into ErrorDesc and returns false. ErrorDesc is not cleared on
        // success.
        if (result.Tables[result.Tables.Count - 1].Rows[0]["Error"].ToString() != "0")
        {
            ErrorDesc = result.Tables[result.Tables.Count - 1].Rows[0]["Descripcion"].ToString();
            lb_res = false;
        }

        return lb_res;
    }


    #region Guardar Orden de Salida
    public bool GuardaOrdenSalida()
    {
        // Later becomes the index of the last table in the result, where the procedure returns its
        // status row.
        int i = 0;
        // Each of these holds the text form of an optional value, either its digits or the literal
        // NULL, so that it can be joined unquoted into the command.
        string dID_EntidadNegocioDireccionConfirmado = "", dID_TipoServicioDistribucion = "",
            dID_PersonaContactoCallCenter = "", dp = "", ds = "", das = "", dby = "", dcb = "", ddi = "", ddo = "",
            ddr = "", dds = "", ddt = "", ddif = "";

        // The -1 sentinel becomes NULL. This value is sent as @ID_TipoEnvio, so the ID_TipoEnvio
        // property itself is not part of the save.
        if (ID_TipoEnvioHot == -1)
        {
            ddo = "NULL";
        }
        else
        {
            ddo = ID_TipoEnvioHot.ToString();
        }

        // For the confirmed address, distribution service type, FTL service type and call-center
        // contact, 0 means "none" and is sent as NULL.
        if (ID_EntidadNegocioDireccionConfirmado == 0)
        {
            dID_EntidadNegocioDireccionConfirmado = "NULL";
        }
        else
        {
            dID_EntidadNegocioDireccionConfirmado = ID_EntidadNegocioDireccionConfirmado.ToString();
        }

        if (ID_TipoServicioDistribucion == 0)
        {
            dID_TipoServicioDistribucion = "NULL";
        }
        else
        {
            dID_TipoServicioDistribucion = ID_TipoServicioDistribucion.ToString();
        }

        if (ID_TipoServicioDistribucionFtl == 0)
        {
            ddi = "NULL";
        }
        else
        {
            ddi = ID_TipoServicioDistribucionFtl.ToString();
        }

        if (ID_PersonaContactoCallCenter == 0)
        {
            dID_PersonaContactoCallCenter = "NULL";
        }
        else
        {
            dID_PersonaContactoCallCenter = ID_PersonaContactoCallCenter.ToString();
        }

        // The two procedure ids use -1 as "none", unlike the fields above, so a 0 here is sent as
        // a real id of 0.
        if (ID_ProcedimientoDistribucion == -1)
        {
            dp = "NULL";
        }
        else
        {
            dp = ID_ProcedimientoDistribucion.ToString();
        }

        if (ID_ProcedimientoAlmacen == -1)
        {
            ds = "NULL";
        }
        else
        {
            ds = ID_ProcedimientoAlmacen.ToString();
        }

        // Comparing the string form with "-1" has the same effect as checking ID_Almacen == -1, so
        // -1 is sent as NULL.
        if (ID_Almacen.ToString() == "-1")
        {
            das = "NULL";
        }
        else
        {
            das = ID_Almacen.ToString();
        }

        // A unit of measure of 0 is sent as NULL.
        if (ID_UnidadMedida == 0)
        {
            dby = "NULL";
        }
        else
        {
            dby = ID_UnidadMedida.ToString();
        }

        // Detects an unset shipment date by comparing its text form with the way DateTime.MinValue
        // renders, so the match depends on the current culture producing exactly this string. The
        // resulting ddr later decides whether any of the four dates are sent at all.
        if (Osa_FechaEmbarque.ToString() == "01/01/0001 12:00:00 a.m.")
        {
            ddr = "NULL";

        }
        else
        {
            ddr = string.Format("{0:yyyyMMdd}", Osa_FechaEmbarque);
        }

        if (Osa_FechaCompromisoInicio.ToString() == "01/01/0001 12:00:00 a.m.")
        {
            dds = "NULL";

        }
        else
        {
            // The commitment dates keep their time, in the yyyyMMdd HH:mm form.
            dds = string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaCompromisoInicio);
        }

        if (Osa_FechaCompromisoTermino.ToString() == "01/01/0001 12:00:00 a.m.")
        {
            ddt = "NULL";

        }
        else
        {
            ddt = string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaCompromisoTermino);
        }

        // The LDD warehouse uses the same -1 sentinel as the main warehouse.
        if (ID_AlmacenLDD.ToString() == "-1")
        {
            dcb = "NULL";
        }
        else
        {
            dcb = ID_AlmacenLDD.ToString();
        }

        // Rewrites the property itself to the literal NULL so that the standard-order block can
        // join it unquoted after trimming it.
        if (ID_ValorGrupo.ToString() == "-1" || ID_ValorGrupo.ToString() == "0" || ID_ValorGrupo.ToString() == "")
        {
            ID_ValorGrupo = "NULL";
        }

        // On every database except the one named here, an unset collection date takes the
        // commitment end date, and the property is overwritten too. For example, with no
        // collection date and a commitment end at 18:30, both end up at that same time. On the
        // named database an unset date stays at MinValue.
        if (Osa_FechaRecoleccion.ToString() == "01/01/0001 12:00:00 a.m." && BasedeDatos != "FH_CALRANEX_PREVENTA" )
        {
            ddif = string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaCompromisoTermino);
            Osa_FechaRecoleccion = Osa_FechaCompromisoTermino;
        }
        else
        {
            if (BasedeDatos != "FH_CALRANEX_PREVENTA")
                ddif = string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaRecoleccion);

            
        }

        // The parent ticket is always sent as an empty string, and @ID_Ingeniero and
        // @ID_EntidadNegocioClientePartner are always NULL, whatever their properties hold. The
        // area and area contact become NULL when blank.
        Sentencia = "EXEC sp_MELVIFEN_OrdenSalidaCab_Mobil @ID_Incidencia = '" + EscapaTexto(ID_Incidencia)
        + "',@ID_IncidenciaPadre = ''" 
        + ",@ID_PersonaEntidad = " + ID_PersonaEntidad
        + ",@ID_PersonaUsuario = " + ID_PersonaUsuario
       + ",@ID_PersonaContactoCallCenter = " + dID_PersonaContactoCallCenter
       + ",@ID_EntidadNegocioClienteOrigen = " + ID_EntidadNegocioClienteOrigen
       + ",@ID_EntidadNegocioClienteDestino = " + ID_EntidadNegocioClienteDestino
       + ",@ID_EntidadNegocioDireccionOrigen = " + ID_EntidadNegocioDireccionOrigen
       + ",@ID_EntidadNegocioDireccionDestino = " + ID_EntidadNegocioDireccionDestino
       + ",@ID_EntidadNegocioDireccionConfirmado = " + dID_EntidadNegocioDireccionConfirmado
       + ",@ID_Vehiculo = " + ID_Vehiculo
       + ",@ID_ZonaEntrega = " + ID_ZonaEntrega + ",@ID_ProcedimientoAlmacen = " + ds
       + ",@ID_ProcedimientoDistribucion = " + dp + ",@ID_UnidadMedida = " + dby
       + ",@ID_Carrier = " + ID_Transportista
       + ",@ID_Estatus = " + ID_Estatus
       + ",@ID_Almacen = " + das
       + ",@ID_AlmacenLDD = " + dcb
       + ",@ID_TipoServicioDistribucion = " + dID_TipoServicioDistribucion
       + ",@ID_TipoEnvio = " + ddo.Trim()
       + ",@ID_Ingeniero = NULL" 
       + ",@ID_EntidadNegocioClientePartner = NULL" 
       + ",@osa_Area = " + (Osa_Area == null || Osa_Area.Trim().Length == 0 ? "NULL" : "'" + EscapaTexto(Osa_Area.Trim()) + "'"  )
       + ",@Osa_ContactoArea = " + (Osa_AreaContacto == null || Osa_AreaContacto.Trim().Length == 0 ? "NULL" : "'" + EscapaTexto(Osa_AreaContacto.Trim()) + "'");

        // A payment method of -1 becomes NULL.
        Sentencia += (ID_FormaPago == -1 ? ",@ID_FormaPago = NULL" : ",@ID_FormaPago = " + ID_FormaPago.ToString());
        // A blank order number is sent as an empty string '' rather than NULL.
        Sentencia += ",@ID_Prioridad = " + ID_Prioridad + (Osa_Orden == null || Osa_Orden.Trim().Length == 0 ? ",@Osa_Orden = ''" : ",@Osa_Orden = '" + EscapaTexto(Osa_Orden) + "'");

        // The four dates are sent only when the shipment date is set. Without it all four go as
        // NULL, even if the commitment or collection dates were filled.
        if (ddr != "NULL")
        {
            // An unset collection date formats as "00010101 00:00", which contains "0001", so it
            // is replaced by NULL.
            string _Fecha = "'" + string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaRecoleccion) + "'";
            _Fecha = _Fecha.Contains("0001") ? "NULL" : _Fecha;

            // Osa_TarimaDoc is trimmed before escaping and must not be null. Osa_Cantidad is
            // written with three decimals, so 2.5 becomes 2.500, and bools are written as True or
            // False.
            Sentencia = Sentencia
           + ",@Osa_FechaEmbarque = '" + string.Format("{0:yyyyMMdd}", Osa_FechaEmbarque)
           + "',@Osa_FechaCompromisoInicio = '" + string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaCompromisoInicio)
           + "',@Osa_FechaCompromisoTermino = '" + string.Format("{0:yyyyMMdd HH:mm}", Osa_FechaCompromisoTermino)
           + "',@Osa_FechaRecoleccion = " + _Fecha
           + ",@Osa_Guia = '" + EscapaTexto(Osa_Guia) + "',@Osa_Cantidad = " + Osa_Cantidad.ToString("0.000")
           + ",@Osa_Peso = " + Osa_Peso + ",@Osa_RestriccionTracCam = " + Osa_RestriccionTracCam + ",@Osa_MaterialPeligroso = " + Osa_MaterialPeligroso
           + ",@Osa_Observaciones = '" + EscapaTexto(Osa_Observaciones) + "',@Osa_MayoristaMinorista = " + Osa_MayoristaMinorista
           + ",@Osa_ImportaExporta = " + Osa_ImportaExporta + ",@Osa_MontoImportaExporta = " + Osa_MontoImportaExporta
           + ",@Osa_Referencia = '" + EscapaTexto(Osa_Referencia) + "',@Osa_FacturarBultos = " + Osa_FacturarBultos + ",@Osa_FacturarFH = " + Osa_FacturarFH
           + ",@Osa_LDD_Kilometraje = " + Osa_LDD_Kilometraje + ",@Osa_LDD_Autorizacion = '" + EscapaTexto(Osa_LDD_Autorizacion)
           + "',@Osa_LDD_FechaAutoriza = NULL,@Osa_TarimaDoc = '" + EscapaTexto(Osa_TarimaDoc.Trim()) + "',@ID_TipoServicioDistribucionFtl = " + ddi
           + ",@Osa_TipoMaterialPeligroso = '" + EscapaTexto(Osa_TipoMaterialPeligroso) + "'";
        }
        else
        {
            // Same tail as the dated branch, except that all four dates are fixed to NULL.
            Sentencia = Sentencia
           + ",@Osa_FechaEmbarque = NULL,@Osa_FechaCompromisoInicio = NULL,@Osa_FechaCompromisoTermino = NULL,@Osa_FechaRecoleccion = NULL"
           + ",@Osa_Guia = '" + EscapaTexto(Osa_Guia) + "',@Osa_Cantidad = " + Osa_Cantidad.ToString("0.000")
           + ",@Osa_Peso = " + Osa_Peso + ",@Osa_RestriccionTracCam = " + Osa_RestriccionTracCam + ",@Osa_MaterialPeligroso = " + Osa_MaterialPeligroso
           + ",@Osa_Observaciones = '" + EscapaTexto(Osa_Observaciones) + "',@Osa_MayoristaMinorista = " + Osa_MayoristaMinorista
           + ",@Osa_ImportaExporta = " + Osa_ImportaExporta + ",@Osa_MontoImportaExporta = " + Osa_MontoImportaExporta
           + ",@Osa_Referencia = '" + EscapaTexto(Osa_Referencia) + "',@Osa_FacturarBultos = " + Osa_FacturarBultos + ",@Osa_FacturarFH = " + Osa_FacturarFH
           + ",@Osa_LDD_Kilometraje = " + Osa_LDD_Kilometraje + ",@Osa_LDD_Autorizacion = '" + EscapaTexto(Osa_LDD_Autorizacion)
           + "',@Osa_LDD_FechaAutoriza = NULL,@Osa_TarimaDoc = '" + EscapaTexto(Osa_TarimaDoc.Trim()) + "',@ID_TipoServicioDistribucionFtl = " + ddi
           + ",@Osa_TipoMaterialPeligroso = '" + EscapaTexto(Osa_TipoMaterialPeligroso) + "'";
        }


        if (lb_OS_Estandar)
        {
            // Only for standard orders. Osa_ContactoEntrega is trimmed and must not be null, and
            // zone and distribution center go in quotes while the other ids go without.
            Sentencia = Sentencia + ",@Osa_EquipoSeguridad=" + Osa_EquipoSeguridad 
            + ",@Osa_EntregaADetalle=" + Osa_EntregaADetalle 
            + ",@Osa_EntregaCajaCerrada=" + Osa_EntregaCajaCerrada 
            + ",@Osa_Entregar_FACTURAS=" + Osa_Entregar_FACTURAS 
            + ",@Osa_Entregar_OrdenesDeCompra=" + Osa_Entregar_OrdenesDeCompra 
            + ",@Osa_Entregar_Remision=" + Osa_Entregar_Remision 
            + ",@Osa_Entregar_HojDeSeguridad=" + Osa_Entregar_HojDeSeguridad 
            + ",@Osa_Entregar_Pedimentos=" + Osa_Entregar_Pedimentos 
            + ",@Osa_Entregar_PackingList=" + Osa_Entregar_PackingList 
            + ",@Osa_Entregar_Otros=" + Osa_Entregar_Otros 
            + ",@Osa_Recolectar_IMR=" + Osa_Recolectar_IMR 
            + ",@Osa_Recolectar_Folios=" + Osa_Recolectar_Folios 
            + ",@Osa_Recolectar_GR=" + Osa_Recolectar_GR 
            + ",@Osa_Recolectar_FacturaConFirma=" + Osa_Recolectar_FacturaConFirma 
            + ",@Osa_Recolectar_FacturaConSello=" + Osa_Recolectar_FacturaConSello 
            + ",@Osa_Recolectar_TalonDeEmbarque=" + Osa_Recolectar_TalonDeEmbarque 
            + ",@Osa_Recolectar_GuiaDeEmbarque=" + Osa_Recolectar_GuiaDeEmbarque 
            + ",@Osa_Recolectar_NotaDentrega=" + Osa_Recolectar_NotaDentrega 
            + ",@Osa_Recolectar_Pedimentos=" + Osa_Recolectar_Pedimentos 
            + ",@Osa_InstruccionesEspecialesEntrega='" + EscapaTexto(Osa_InstruccionesEspecialesEntrega) 
            + "',@Osa_Control='" + EscapaTexto(Osa_Control)
            + "',@Osa_SalesOrder='" + EscapaTexto(Osa_SalesOrder)
            + "',@Osa_Pedido='" + EscapaTexto(Osa_Pedido) 
            + "',@Osa_Pedimento='" + EscapaTexto(Osa_Pedimento) 
            + "',@Osa_Volumen=" + Osa_Volumen.ToString() 
            + ",@osa_Piezas=" + Osa_Piezas.ToString() 
            + ",@Osa_Bultos=" + Osa_Bultos.ToString() 
            + ",@Osa_Tarimas=" + Osa_Tarimas.ToString() 
            + ",@Osa_Longitud=" + Osa_Longitud.ToString() 
            + ",@Osa_Ancho=" + Osa_Ancho.ToString() 
            + ",@Osa_Alto=" + Osa_Alto.ToString () 
            + ",@Osa_Entregar_CertificadoAnalisis="+  lBo_Osa_Entregar_CertificadoAnalisis
            + ",@FechaCreacion3B11 = NULL,@Premium = NULL"
            + ",@ImpSal_Contacto = '" + EscapaTexto(Osa_ContactoEntrega.Trim()) + "'" 
            + ",@ID_VehiculoFamilia=" + ID_VehiculoFamilia.ToString()
            + ",@ID_ValorGrupo="+ ID_ValorGrupo.Trim()
            + ",@ID_EntidadNegocioResponsable=" + ID_EntidadNegocioResponsable.ToString()
            + ",@ID_EstadoOrigen=" + ID_EstadoOrigen
            + ",@ID_EstadoDestino=" + ID_EstadoDestino
            + ",@ID_TipoServicioFacturacion=" + ID_TipoServicioFacturacion
            + ",@ID_Zona='" + ID_Zona + "'"
            + ",@ID_Cedis='" + ID_Cedis + "'"
            + ",@osa_Flejado=" + osa_flejado
            + ",@ID_EntidadNegocioFacturar=" + ID_EntidadNegocioFacturar.ToString()
            ;
        }

        // Adds the shipment-order ticket after a separating comma through validarParametro, then
        // hands the whole text to RemoverUltimaComa before it is run.
        Sentencia = RemoverUltimaComa(Sentencia+"," +validarParametro("@ID_IncidenciaOrdenEmbarque",ID_IncidenciaOrdenEmbarque, true));
        // Reads sBase from the current HTTP session, so this method needs a live web request with
        // that session key. Otherwise HttpContext.Current or the session entry is null and it
        // throws before the try block below.
        if (System.Web.HttpContext.Current.Session["sBase"].ToString().ToUpper() == "FH_PRIRORIX")
        {
            // Only for that database: a related entity of zero or less is sent as NULL.
            Sentencia += ",@ID_EntidadNegocioRelacionada = " + (ID_EntidadNegocioRelacionada <= 0 ? "NULL" : ID_EntidadNegocioRelacionada.ToString());
        }

        // Any failure in running the command or reading its status row lands in the catch below,
        // which records error code "10" and the full exception text.
        try
        {
            DataSet dsSalidaTempo = GeneraSet();
            
            i = dsSalidaTempo.Tables.Count;
            i--;


            // The procedure's status row sits in the last table. A non-zero Error there copies the
            // code and its ErrorDes text into the properties and marks the save as failed.
            if (dsSalidaTempo.Tables[i].Rows[0]["Error"].ToString().Trim() != "0")
            {
                Error = dsSalidaTempo.Tables[i].Rows[0]["Error"].ToString().Trim();
                ErrorDesc = dsSalidaTempo.Tables[i].Rows[0]["ErrorDes"].ToString().Trim();
                lb_Retorno = false; 
                EstatusBitacora = "1";
            }

            // An ID_OrdenSalida of 0 is treated as a new order. The ticket id that the procedure
            // returns replaces ID_Incidencia, and this is how the caller learns it.
            if (ID_OrdenSalida == 0)
            {
                Error = dsSalidaTempo.Tables[i].Rows[0]["Error"].ToString().Trim();
                ErrorDesc = dsSalidaTempo.Tables[i].Rows[0]["ErrorDes"].ToString().Trim();


                ID_Incidencia = dsSalidaTempo.Tables[i].Rows[0]["id_incidencia"].ToString().Trim();

                // A null or blank commitment date in the result leaves the current property value
                // as it is. DateTime.Parse reads the value with the current culture.
                if (dsSalidaTempo.Tables[i].Rows[0]["Osa_FechaCompromisoInicio"] != System.DBNull.Value && dsSalidaTempo.Tables[i].Rows[0]["Osa_FechaCompromisoInicio"].ToString().Trim().Length > 0)
                {
                    Osa_FechaCompromisoInicio = DateTime.Parse(dsSalidaTempo.Tables[i].Rows[0]["Osa_FechaCompromisoInicio"].ToString());
                }
                if (dsSalidaTempo.Tables[i].Rows[0]["Osa_FechaCompromisoTermino"] != System.DBNull.Value && dsSalidaTempo.Tables[i].Rows[0]["Osa_FechaCompromisoTermino"].ToString().Trim().Length > 0)
                {
                    Osa_FechaCompromisoTermino = DateTime.Parse(dsSalidaTempo.Tables[i].Rows[0]["Osa_FechaCompromisoTermino"].ToString());
                }

                // If the result lacks either billing column, or the amount is not numeric, both
                // values fall back to 0.0 and "".
                try
                {
                    MontoFacturarDist = Convert.ToDouble(dsSalidaTempo.Tables[i].Rows[0]["MontoFacturarDist"].ToString());
                    AplicaValidacionFacturacionDist = dsSalidaTempo.Tables[i].Rows[0]["AplicaValidacionFacturacionDist"].ToString();
                }
                catch
                {
                    MontoFacturarDist = 0.0;
                    AplicaValidacionFacturacionDist = "";
                }
                
            }

            // Error holds "0" either from its default or from the result row, and only then does
            // the save count as successful.
            if (Error == "0")
            {
                lb_Retorno = true;
            }

            // Overwrites the log status with the raw, untrimmed error value, replacing the "1" set
            // above when an error came back.
            EstatusBitacora = dsSalidaTempo.Tables[i].Rows[0]["error"].ToString();

        }
        catch (Exception es)
        {
            lb_Retorno = false;
            EstatusBitacora = "1";
            Error = "10";
            ErrorDesc = es.ToString().Trim();
        }
        // Runs after both success and failure, so every save attempt is logged with the command
        // text it built.
        BitacoraSalidas();

        return lb_Retorno;
    }
    #endregion


    #region Valida Salida
    public DataSet ValidaSalida()
    {
        // The ticket is quoted, and a null becomes an empty value ''.
        Sentencia = "execute sp_melvifen_ValidaScaneado '" + EscapaTexto(ID_Incidencia) + "'";
        return GeneraSet();
    }
    #endregion

    #region Aplica Salida
    public DataSet Afecta_Salida()
    {
        // Sends the ticket and the acting person, then takes the log status from the first row of
        // the last result table.
        Sentencia = "EXEC sp_MELVIFEN_OrdenSalidaAfecta @ID_Incidencia = '" + EscapaTexto(ID_Incidencia)
       + "',@ID_Persona = " + ID_PersonaUsuario;
        DataSet oDs = GeneraSet();
        EstatusBitacora = oDs.Tables[oDs.Tables.Count - 1].Rows[0]["error"].ToString().Trim();
        BitacoraSalidas();
        return oDs;
    }
    #endregion

    #region Cancela Salida
    public DataSet Cancela_Salida()
    {
        // Unlike Afecta_Salida, this reads the status from the first table, so the two procedures
        // are expected to return it in different places.
        Sentencia = "execute sp_MELVIFEN_OrdenSalidaCancela '" + EscapaTexto(ID_Incidencia) + "'," + ID_PersonaUsuario;
        DataSet oDs = GeneraSet();
        EstatusBitacora = oDs.Tables[0].Rows[0]["error"].ToString().Trim();
        BitacoraSalidas();
        return oDs;
    }
    #endregion

    #region Guarda Orden de Salida Detalle
    public DataSet GuardaOrdenSalidaDetalle()
    {
        // The parameters are added by name through ParamAdd. Only @Osd_CantidadApartado is given
        // an explicit value, Oda_Cantidad cast from decimal to float.
        Sentencia = "EXEC sp_MELVIFEN_OrdenSalidaDet_Mobil ";
        ParamAdd("@ID_OrdenSalidaDetalle");
        ParamAdd("@ID_Incidencia");
        ParamAdd("@ID_PersonaUsuario");
        ParamAdd("@ID_Producto");
        ParamAdd("@Osd_Cantidad");
        ParamAdd("@ID_OrdenEntradaDetalle");
        ParamAdd("@Osd_CantidadApartado", (float)Oda_Cantidad);
        ParamAdd("@Osd_Lote");
        ParamAdd("@Osd_Serie");
        DataSet lds_Return = GeneraSet();

        // Takes Error and ErrorDesc from the last result table through
        // clsMELVIFEN_Utils.LastTable. The status is logged first, and only then is the
        // description stored in MensajeDeResultado.
        EstatusBitacora = clsMELVIFEN_Utils.LastTable(lds_Return).Rows[0]["Error"].ToString().Trim();
        BitacoraSalidas();

        MensajeDeResultado = clsMELVIFEN_Utils.LastTable(lds_Return).Rows[0]["ErrorDesc"].ToString().Trim();

        return lds_Return;
    }
    #endregion

    #region Apartado de Soluciones
    #region Consulta Disponibilidad
    public DataSet Existencia()
    {
        // Product and warehouse are sent as bare numbers, so unset properties go as 0.
        Sentencia = "execute sp_MELVIFEN_ExistenciaSalidaDetalle " + ID_Producto + "," + ID_Almacen;
        return GeneraSet();
    }

    public DataSet ConsultaOrdenSalidaDetalleDisponible()
    {
        // Osl_Tarima and Oed_Serie are trimmed and must not be null. The command text starts
        // straight with the procedure name, without EXEC.
        Sentencia = "sp_MELVIFEN_OrdenSalidaDetDisponible " +
            ID_Producto.ToString() + "," + ID_Almacen.ToString() + ",'" + EscapaTexto(Osl_Tarima.ToString().Trim()) + "'," +
            "'" + EscapaTexto(Oed_Serie.ToString().Trim()) + "'";

        return GeneraSet();
    }
    #endregion

    #region Guarda_Orden_Salida_Detalle_Aparta
    public DataSet GuardaOrdenSalidaDetalleAparta(string lsProceso)
    {
        // The arguments are positional, so their order has to match the procedure's parameter
        // list. lsProceso and Osl_Tarima must not be null, and the quantity uses decimal
        // ToString().
        Sentencia =
            "Exec sp_MELVIFEN_OrdenSalidaDetApartado2 " +
                ID_OrdenSalidaDetalle.ToString() + ",'" +
                EscapaTexto(ID_Incidencia.ToString().Trim()) + "'," +
                ID_PersonaUsuario.ToString() + "," +
                ID_Producto.ToString() + "," +
                ID_OrdenEntradaDetalle.ToString() + "," +
                Oda_Cantidad.ToString() + "," +
                "'" + EscapaTexto(Osl_Tarima.ToString().Trim()) + "'," +
                "'" + EscapaTexto(lsProceso.Trim()) + "'";
        DataSet oDs = GeneraSet();
        // Takes the log status from the first row of the last result table.
        EstatusBitacora = oDs.Tables[oDs.Tables.Count - 1].Rows[0]["error"].ToString().Trim();
        BitacoraSalidas();
        return oDs;
    }
    #endregion
    #endregion

    #region Agrega Servicios Adicionales
    public void InicializaSalidaServicioAdicionalOrdenSalida()
    {
        // Deletes every extra-service row of the ticket directly in the table rather than through
        // a procedure.
        Sentencia = "delete MELVIFEN_ordensalidaservicioadicional where id_incidencia='" + EscapaTexto(ID_Incidencia.ToString().Trim()) + "'";
        try
        {
            // A failure is swallowed, and the log records status 1 instead of 0. The caller gets
            // no return value either way.
            GeneraSet();
            EstatusBitacora = "0";
        }
        catch
        {
            EstatusBitacora = "1";
        }
        BitacoraSalidas();
    }


    public bool GuardaOrdenSalidaServicioAdicional()
    {
        bool Result = false;
        // An empty packaging id of 0 is sent as the unquoted SQL null.
        string cID_Empaque = ID_Empaque == 0 ? "null" : ID_Empaque.ToString();

        // Eleven positional arguments. The observation is trimmed and upper-cased before escaping,
        // so it must not be null.
        Sentencia = "EXEC sp_MELVIFEN_OrdenSalidaServicioAdicional " + ID_OrdenSalida.ToString() + ",'" + EscapaTexto(ID_Incidencia.ToString().Trim()) + "'," + ID_PersonaEntidad.ToString() + "," + ID_ServicioAdicional.ToString();
        Sentencia = Sentencia + "," + ID_PersonaUsuario.ToString() + "," + ID_OrdenSalidaServicioAdicional.ToString() + "," + cID_Empaque + "," +
            Sda_Cantidad.ToString() + "," + Sda_Monto.ToString() + ",";
        Sentencia = Sentencia + Sda_NumerodePersona.ToString() + ",'" + EscapaTexto(Sda_Observacion.Trim().ToUpper()) + "'";

        try
        {
            DataSet oDstemp = GeneraSet();
            // Result turns true as soon as the call returns, even if ID_ERROR is non-zero. It only
            // flips back to false when the call throws or the first row has no ID_ERROR column.
            Result = true;
            EstatusBitacora = oDstemp.Tables[0].Rows[0]["ID_ERROR"].ToString().Trim();
        }
        catch
        {
            Result = false;
            EstatusBitacora = "1";
        }
        BitacoraSalidas();
        return Result;
    }
    #endregion

    #region Pallets Disponibles
    public DataSet CargaComboPallet()
    {
        // Osl_Tarima is trimmed and must not be null.
        Sentencia = "sp_MELVIFEN_OrdenSalidaDetDisponiblePallet " + ID_Producto.ToString() + "," +
            ID_Almacen.ToString() + ",'" + EscapaTexto(Osl_Tarima.Trim()) + "'";
        return GeneraSet();
    }
    #endregion

    #region Cajas Disponibles
    public DataSet CargaComboCajaDiponible()
    {
        // Oed_Serie is trimmed and must not be null.
        Sentencia = "sp_MELVIFEN_ConsultaCajaDisponible " + ID_Producto.ToString() + "," +
            ID_Almacen.ToString() + ",'" + EscapaTexto(Oed_Serie.Trim()) + "'";
        return GeneraSet();
    }
    #endregion

    #region Campos Filtro
    public DataSet CamposFiltro(string Tipo)
    {
        // The filter type is escaped and quoted, and a null becomes ''.
        Sentencia = "execute sp_melvifen_CamposFiltro '" + EscapaTexto(Tipo) + "'";
        return GeneraSet();
    }
    #endregion

    #region Carga grid grid_apartado_disponible
    public DataSet CargaGridApartadoDisponible()
    {
        // Filtro, Ordenamiento and Referencia are trimmed and must all be set. The document type
        // and warehouse are joined unquoted at the end.
        Sentencia = "execute sp_MELVIFEN_OrdensalidaDetApartadoDisponible '" + EscapaTexto(ID_Incidencia.ToString().Trim()) + "'," +
            ID_Producto.ToString() + ",'" + EscapaTexto(Filtro.Trim()) + "','" + EscapaTexto(Ordenamiento.Trim()) + "','" + EscapaTexto(Referencia.Trim()) + "'," +
            lSt_TipoDoA + "," + ID_Almacen;
        return GeneraSet();
    }

    #endregion
    #region Carga grid grid_apartado_confirmado
    public DataSet ConsultaOrdenSalidaDetalleApartado()
    {
        // The detail id is followed by the ticket, pallet and series, each trimmed and quoted.
        Sentencia = "sp_MELVIFEN_OrdenSalidaDetApartadoConsulta " + ID_OrdenSalidaDetalle.ToString() + ",'" +
        EscapaTexto(ID_Incidencia.ToString().Trim()) + "','" + EscapaTexto(Osl_Tarima.ToString().Trim()) + "','" + EscapaTexto(Oed_Serie.ToString().Trim()) + "'";


        return GeneraSet();
    }
    #endregion

    #region Carga combo combo_pallet_apartado
    public DataSet CargaComboPalletApartado()
    {
        // Like the confirmed-reservation query, but with only the pallet as the last filter.
        Sentencia = "sp_MELVIFEN_OrdenSalidaDetApartadoConsultaPallet " + ID_OrdenSalidaDetalle.ToString() + ",'" +
            EscapaTexto(ID_Incidencia.ToString().Trim()) + "','" + EscapaTexto(Osl_Tarima.ToString().Trim()) + "'";


        return GeneraSet();
    }
    #endregion

    #region Carga combo combo_caja_apartado
    public DataSet CargaComboCajaApartado()
    {
        // Like the pallet combo, but filtered by series.
        Sentencia = "sp_MELVIFEN_ConsultaCajaApartado " + ID_OrdenSalidaDetalle.ToString() + ",'" +
            EscapaTexto(ID_Incidencia.ToString().Trim()) + "','" + EscapaTexto(Oed_Serie.ToString().Trim()) + "'";


        return GeneraSet();
    }
    #endregion

    #region GeneraDATA
    public DataSet GeneraDatosArchivoSAP()
    {
        // Sends only the trimmed ticket, so ID_Incidencia must not be null.
        Sentencia = "sp_TALVEVO_GeneraArchivoSap '" + EscapaTexto(ID_Incidencia.ToString().Trim()) + "'";
        return GeneraSet();
    }
    #endregion

    #region Genera detalle de salida del ticket de entrada seleccionado.
    public DataSet GuardaOrdenSalidaDetalleDesdeTicketEntrada(string id_IncidenciaEntrada)
    {
        // The source entry ticket comes first and the current outbound ticket second, followed by
        // the acting person.
        Sentencia = "sp_MELVIFEN_GeneraDetSalidaxTicketEntrada '" + EscapaTexto(id_IncidenciaEntrada) + "','" +
            EscapaTexto(ID_Incidencia) + "'," + ID_PersonaUsuario;
        DataSet lds = GeneraSet();
        // The error code is logged first. EstatusBitacora is then overwritten with the Descripcion
        // text, so after the call that property holds the description rather than a code.
        EstatusBitacora = lds.Tables[lds.Tables.Count - 1].Rows[0]["error"].ToString().Trim();
        BitacoraSalidas();

        EstatusBitacora = lds.Tables[lds.Tables.Count - 1].Rows[0]["Descripcion"].ToString().Trim();

        return lds;
    }
    #endregion
    #region Buscar Nº SERIE
    public DataSet BuscaSerie()
    {
        // Searches by the Serie property, which starts as "".
        Sentencia = "sp_MELVIFEN_Rpt_ConsultaSeries '" + EscapaTexto(Serie) + "'";
        return GeneraSet();
    }
    #endregion

    #region Consulta Ritmo de trabajo (Ingreso y Egreso Material/Equipo)
    public DataSet ConsultaOrdensalidaIngresoEgreso()
    {
        // The ticket is quoted, and a null becomes ''.
        Sentencia = "exec sp_MELVIFEN_OrdensalidaIngresoEgreso '" + EscapaTexto(ID_Incidencia) + "'";
        return GeneraSet();
    }
    #endregion
    #region Paqueteria A
    /// <summary>
    /// Must run before Sentencia is replaced, because the logged message is whatever command text
    /// is current. The database name is copied into both the database and PersonaEntidad fields,
    /// and the menu id is fixed at 12.
    /// </summary>
    private void BitacoraSalidas()
    {
        oBitacora.BasedeDatos = BasedeDatos.ToString().Trim();
        oBitacora.PersonaEntidad = BasedeDatos.ToString().Trim();
        oBitacora.ID_Menu = 12;
        oBitacora.Mensaje = Sentencia;
        oBitacora.ID_PersonaUsuario = ID_PersonaUsuario;
        oBitacora.ID_Roll = ID_Roll;
        oBitacora.Estatus = EstatusBitacora;
        oBitacora.BitacoraVerificaPermiso();
    }
    public DataSet ObtieneGuias(string Guia,string Tipo, string id_Entidad)
    {
        // Tipo and id_Entidad go through EscapaEntero, so non-numeric values become NULL.
        // Referencia and ID_Incidencia come from this instance's properties rather than from
        // parameters.
        Sentencia = "Execute SP_MELVIFEN_ImpPaqueteriaA " +
            " @tipo = " + EscapaEntero(Tipo) + 
            ",@ImpPaq_Guia='" + EscapaTexto(Guia) + 
            "',@id_Entidad=" + EscapaEntero(id_Entidad) +
            ",@ImpPaq_Referencia='" + EscapaTexto(Referencia) +
            "',@id_incidencia='" + EscapaTexto(ID_Incidencia) + 
            "'";
        return GeneraSet();
    }

    

    #endregion

    #region Paqueteria BRIVOTIX
    public DataSet ObtieneGuiasBRIVOTIX()
    {
        // Runs the same procedure as ObtieneGuias with only @tipo = 0 and no other arguments.
        Sentencia = "Execute SP_MELVIFEN_ImpPaqueteriaA  @tipo = 0";
        return GeneraSet();
    }

    public DataSet GuardaImportacionBRIVOTIX()
    {
        // Uses @tipo = 2 with every parcel field trimmed and quoted. Referencia has no default
        // value, so it must be set before the call or Trim throws.
        Sentencia = "Execute SP_MELVIFEN_ImpPaqueteriaA " +
            " @tipo = 2" 
            + ", @ImpPaq_Guia = '" + EscapaTexto(Guia.ToString().Trim())
            + "', @ImpPaq_Identificador = '" + EscapaTexto(IdentificadorUnico.ToString().Trim())
            + "', @ImpPaq_Estatus = '" + EscapaTexto(Status.ToString().Trim())
            + "', @ImpPaq_Carrier  = '"+EscapaTexto(Carrier.ToString().Trim())          
            + "', @ImpPaq_Referencia = '" + EscapaTexto(Referencia.ToString().Trim())          
            + "', @ImpPaq_InfoServicio = '" + EscapaTexto(InfoServicio.ToString().Trim())          
            + "', @ImpPaq_PesoEnvio = '" + EscapaTexto(PesoEnvio.ToString().Trim())          
            + "', @ImpPaq_PesoPaquete = '" + EscapaTexto(PesoPaquete.ToString().Trim())          
            + "', @ImpPaq_SecuenciaPaquete = '" + EscapaTexto(SecuenciaPaquete.ToString().Trim())          
            + "', @ImpPaq_ContadorPaquete = '" + EscapaTexto(ContadorPaquete.ToString().Trim())          
            + "', @ImpPaq_Embalage = '" + EscapaTexto(Embalage.ToString().Trim())          
            + "', @ImpPaq_FechaEstatus = '" + EscapaTexto(FechaEstatus.ToString().Trim())    
            + "', @ImpPaq_ContactoEntrega= '" + EscapaTexto(Osa_ContactoEntrega.ToString().Trim())      
            + "', @ImpPaq_UMPesoEnvio = '" + EscapaTexto(UMPesoEnvio.ToString().Trim())          
            + "', @ImpPaq_UMPesoPaquete  = '" + EscapaTexto(UMPesoPaquete.ToString().Trim())          
            + "', @ImpPaq_Destino = '" + EscapaTexto(Destino.ToString().Trim())        
            + "'";
        return GeneraSet();
    }
    #endregion
    #region Mantenimiento Apartar Afectar Salida

    public DataSet ConsultaMntApartarAfectar()
    {
        // Runs on a separate base-class object that shares only the database name, so this
        // instance's Sentencia is left untouched and the query is not logged.
        clsMELVIFEN_ClaseBase lcls_Cons = new clsMELVIFEN_ClaseBase();
        lcls_Cons.BaseDeDatos = BasedeDatos;

        // Tipo, ID_Estatus and the string dates come from the base class or from properties. Each
        // parameter is added through validarParametro, and the trailing comma is removed before
        // running.
        lcls_Cons.Sentencia = "Execute sp_MELVIFEN_Mnt_OrdenSalida " +
         clsMELVIFEN_ClaseBase.validarParametro("@Tipo", Tipo.ToString(), false) +
         clsMELVIFEN_ClaseBase.validarParametro("@FechaInicio", Valida_Fecha(FechaInicio.ToString(), "Inicio"), true) +
         clsMELVIFEN_ClaseBase.validarParametro("@FechaTermino", Valida_Fecha(FechaTermino.ToString(), "Termino"), true) +
         clsMELVIFEN_ClaseBase.validarParametro("@Color", Color, true) +
         clsMELVIFEN_ClaseBase.validarParametro("@ID_Estatus", ID_Estatus.ToString (), false) +
         clsMELVIFEN_ClaseBase.validarParametro("@ID_PersonaUsuario", ID_PersonaUsuario.ToString(), false) +
         clsMELVIFEN_ClaseBase.validarParametro("@ID_IncidenciaEmbarque", ID_IncidenciaOrdenEmbarque,true) +
         clsMELVIFEN_ClaseBase.validarParametro("@ID_Estatus_Embarque", ID_Estatus_Embarque.ToString(), false)
         ;

        lcls_Cons.Sentencia = clsMELVIFEN_ClaseBase.RemoverUltimaComa(lcls_Cons.Sentencia);
        return lcls_Cons.GeneraSet();
    }
    #endregion

    #region Agregar CAMPO Orden Embarque
    /// <summary>
    /// Shipment-order ticket, sent by GuardaOrdenSalida and by ConsultaMntApartarAfectar.
    /// </summary>
    public string ID_IncidenciaOrdenEmbarque { get; set; }
    #endregion

    #region Agregar CAMPO Orden Embarque
    
    public int ID_Estatus_Embarque { get; set; }
    #endregion


    /// <summary>
    /// correo electronico del destinatario para el envio de notificación
    /// </summary>
    public string CorreoDestinatario { get; set; }

    /// <summary>
    /// id de la entidad negocio relacionada
    /// </summary>
    public int ID_EntidadNegocioRelacionada { get; set; }

    public string Osa_Area { get; set; }
    public string Osa_AreaContacto { get; set; }

    public string Osa_TiempoEstimadoServicio { get; set; }

    /// <summary>
    /// Filters for TiempoEstimadoServicio, where a value of zero or less is sent as NULL.
    /// </summary>
    public int ID_EntidadNegocio { get; set; }
    public int ID_EntidadNegocioDireccion { get; set; }
    public int HorasServicio { get; set; }
    public int MinutosServicio { get; set; }

    public int HorasServicioFH_Sur { get; set; }
    public int MinutosServicioFH_Sur { get; set; }
    
    public string Osa_TiempoEstimadoServicioFH_Sur { get; set; }

    #region Tarimas por ticket

    public DataSet ConsultaTarimaPorTicket()
    {
        try
        {
            // Mode 1 of the per-ticket pallet procedure. Any exception, including a null
            // ID_Incidencia, makes the method return null instead of a DataSet, so callers must
            // check for null.
            Sentencia = RemoverUltimaComa("Exec sp_MELVIFEN_ConsultaTarimaxTicketSalida @Tipo = 1," + validarParametro("@Ticket", ID_Incidencia.ToString().Trim(), true));
            return GeneraSet();
        }
        catch (Exception)
        {
            return null;
        }
    }

    public bool TicketConParcialidad()
    {
        // Mode 3 asks for the partial-delivery count. The method returns true when the Parcialidad
        // of the first row is above 0; a missing row or a non-integer value throws, since nothing
        // catches it here.
        Sentencia = RemoverUltimaComa("exec sp_MELVIFEN_ConsultaTarimaxTicketSalida @Tipo = 3, " + validarParametro("@Ticket", ID_Incidencia.Trim(), true));
        DataSet lds_Parcialidad = GeneraSet();
        return int.Parse(lds_Parcialidad.Tables[0].Rows[0]["Parcialidad"].ToString()) > 0;
    }

    public DataSet ConsultaDatosEtiquetaxTicketSalida()
    {
        try
        {
            // Mode 2 adds the reserved detail id, read from the public field, to the ticket. As in
            // mode 1, any failure returns null.
            Sentencia = RemoverUltimaComa("Exec sp_MELVIFEN_ConsultaTarimaxTicketSalida @Tipo = 2," + validarParametro("@Ticket", ID_Incidencia.Trim(), true)
                + validarParametro("@ID_OrdenSalidaDetalleApartado", lLo_ID_OrdenSalidaDetalleApartado.ToString().Trim(), true));
            return GeneraSet();
        }
        catch (Exception)
        {
            return null;
        }
    }
    #endregion

    #region Envio de orden

    public bool enviaCorreoCustomer()
    {
        // @Entregafolios is fixed at 1. A blank ticket is sent as NULL.
        Sentencia = "EXEC sp_MELVIFEN_CorreoSalida_Mobil @ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + EscapaTexto(ID_Incidencia.Trim()) + "'")
            + ",@Entregafolios = 1";
        try
        {
            GeneraSet();
            // Both outcomes pass 0 as the first argument to generaResultado, so only the boolean
            // return and the message text tell success from failure.
            generaResultado(0, "Se ha envíado la orden de salida a customer.");
            return true;
        }
        catch
        {
            generaResultado(0, "Error de comunicación 2.");
            return false;
        }
    }

    public bool enviarOrdenSalidaATablasProduccion()
    {
        bool lb_Resultado = false;
        // The transaction starts before the try block, and every path below ends in exactly one
        // Commit or Rollback.
        BeginTransaction();
        transaccionIniciada = true;
        try
        {
        // A blank ticket or a person id of zero or less is sent as NULL.
        Sentencia = "EXEC sp_MELVIFEN_GeneraOrdenSalidaMobil @ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + EscapaTexto(ID_Incidencia.Trim()) + "'")
            + ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString());

        if (ExecConResultadoStd())
        {
            // Overwrites ID_ProcedimientoDistribucion with the value from the last result table. A
            // non-integer there throws, which rolls back and rethrows.
            ID_ProcedimientoDistribucion = int.Parse(Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["ID_ProcedimientoDistribucion"].ToString());
            // Only these three procedure ids go through the outbound message exchange. Any other
            // value commits straight away.
            if (ID_ProcedimientoDistribucion == 134 || ID_ProcedimientoDistribucion == 136 || ID_ProcedimientoDistribucion == 222)
            {
                DataSet lds_Mensaje = new DataSet();
                clsMELVIFEN_WS_Interfaz oInterfaz = new clsMELVIFEN_WS_Interfaz();
                // The interface object always points at this fixed database name, whatever
                // database this instance uses.
                oInterfaz.BaseDeDatos = "FH_PRIRORIX";
                Sentencia = "exec sp_MELVIFEN_ObtieneMensajeAEnviar @id_incidencia ='" + EscapaTexto(ID_Incidencia) + "', @Id_PersonaUsuario =" + ID_PersonaUsuario.ToString();
                lds_Mensaje = GeneraSet();
                // An empty result rolls back. A table with no rows throws instead, which also
                // rolls back through the catch.
                if (lds_Mensaje.Tables.Count > 0)
                {
                    oInterfaz.stringXML = lds_Mensaje.Tables[0].Rows[0]["XML"].ToString();
                    // Sets the web method only when the transaction code is Wst_44. Otherwise the
                    // method is left as the interface object has it.
                    if (lds_Mensaje.Tables[0].Rows[0]["Transaccion"].ToString().Trim() == "Wst_44")
                    {
                        oInterfaz.MetodoWebService = clsMELVIFEN_WS_Interfaz.Metodos.MELVIFEN_Wst_44;
                    }
                    if (oInterfaz.Envia())
                    {
                        // Commits only when the send succeeded, the response was processed and the
                        // returned status is 340. Anything else rolls back.
                        if (oInterfaz.ProcesaRespuesta() && oInterfaz.ID_Estatus == 340)
                        {
                            // A failure while storing the returned reference and XML is swallowed,
                            // so the commit still goes ahead.
                            try
                            {
                                Sentencia = "Exec sp_MELVIFEN_ActualizaReferencia_Wst44  @id_incidencia ='" + EscapaTexto(ID_Incidencia)
                                    + "', @referencia='" + EscapaTexto(oInterfaz.Referencia)
                                    + "',@XML='" + EscapaTexto(oInterfaz.Respuesta) + "'";
                                lds_Mensaje = GeneraSet();
                            }
                            catch
                            {
                            }
                            Commit();
                            lb_Resultado = true;
                        }
                        else
                        {
                            Rollback();
                            lb_Resultado = false;
                        }
                    }
                    else
                    {
                        // A failed send copies the interface's error text into ErrorDesc before
                        // rolling back.
                        ErrorDesc = oInterfaz.ErrorInterFaz;
                        Rollback();
                        lb_Resultado = false;
                    }
                }
                else
                {
                    Rollback();
                    lb_Resultado = false;
                }
            }
            else
            {
                Commit();
                lb_Resultado = true;
            }
        }
        else
        {
            Rollback();
            lb_Resultado = false;
        }
        }
        catch
        {
            Rollback();
            // Rolls back and then rethrows, so callers still see the original exception.
            throw;
        }
        return lb_Resultado;
    }
    #endregion

    #region Otros metodos

    public DataSet Detalle_Consulta_Agrupado()
    {
        // Grouped detail lines for the ticket, with a blank ticket sent as NULL.
        Sentencia = "EXEC sp_MELVIFEN_OrdenSalidaDetalle_Mobil_Consulta_Agrupado @ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + EscapaTexto(ID_Incidencia.Trim()) + "'");
        return GeneraSet();
    }

    public DataSet Detalle_Consulta_DetalleKit()
    {
        // Components of one kit on the ticket. A kit id of zero or less is sent as NULL.
        Sentencia = "EXEC sp_MELVIFEN_OrdenSalidaDetalle_Mobil_Consulta_DetalleKit @ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + EscapaTexto(ID_Incidencia.Trim()) + "'")
            + ",@ID_ProductoKit = " + (ID_ProductoKit <= 0 ? "NULL" : ID_ProductoKit.ToString());
        return GeneraSet();
    }

    public float Producto_Disponible()
    {
        float lf_Disponible = 0f;
        // A product id of zero or less is sent as NULL.
        Sentencia = "EXEC sp_MELVIFEN_OrdenEntradaDetalle_Producto_Disponible @ID_Producto = " + (ID_Producto <= 0 ? "NULL" : ID_Producto.ToString());
        GeneraSet();
        // Reads the base class's Resultado rather than the value GeneraSet returns. It returns 0
        // when there are no tables or rows, or no Oed_CantidadDisponible column.
        if (Resultado != null && Resultado.Tables.Count > 0
            && Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0
            && Resultado.Tables[Resultado.Tables.Count - 1].Columns.Contains("Oed_CantidadDisponible"))
        {
            try
            {
                // TryParse leaves lf_Disponible at 0 when the text is not a number. For example
                // "12.5" gives 12.5, while "" gives 0.
                float.TryParse(Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["Oed_CantidadDisponible"].ToString(), out lf_Disponible);
            }
            catch
            {
            }
        }
        return lf_Disponible;
    }

    public bool ValidaDisponible()
    {
      // Returns the ExecConResultadoStd outcome for the ticket's availability check. A blank
      // ticket is sent as NULL.
      Sentencia = "EXEC sp_MELVIFEN_OrdenSalida_Mobil_ValidaDisponible @ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + EscapaTexto(ID_Incidencia.Trim()) + "'");
        return ExecConResultadoStd();
    }

    private static string EscapaTexto(string valor)
    {
        // Doubles each single quote, so it's becomes it''s and stays inside the surrounding quoted
        // literal. A null input returns null, which string concatenation turns into an empty
        // value.
        return valor == null ? null : valor.Replace("'", "''");
    }

    private static string EscapaEntero(string valor)
    {
        long numero;
        // Returns the trimmed text when it parses as a long, and the NULL literal otherwise. For
        // example " 15 " gives 15, while "1.5", "" or null all give NULL.
        return (valor != null && long.TryParse(valor.Trim(), out numero)) ? valor.Trim() : "NULL";
    }

    #endregion

}
