namespace MELVIFEN.wmsClases.WCFExternos {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EntitiesOperacionExternos", Namespace="http://schemas.datacontract.org/2004/07/WCF_Services.Entidades")]
    [System.SerializableAttribute()]
    public partial class EntitiesOperacionExternos : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private FechasTrafico[] FechasTraficoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime dFechaEventoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime dFechallegadaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int nPedimentoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sAduanaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sCodigoField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sReferenciaField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FechasTrafico[] FechasTrafico {
            get {
                return this.FechasTraficoField;
            }
            set {
                if ((object.ReferenceEquals(this.FechasTraficoField, value) != true)) {
                    this.FechasTraficoField = value;
                    this.RaisePropertyChanged("FechasTrafico");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime dFechaEvento {
            get {
                return this.dFechaEventoField;
            }
            set {
                if ((this.dFechaEventoField.Equals(value) != true)) {
                    this.dFechaEventoField = value;
                    this.RaisePropertyChanged("dFechaEvento");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime dFechallegada {
            get {
                return this.dFechallegadaField;
            }
            set {
                if ((this.dFechallegadaField.Equals(value) != true)) {
                    this.dFechallegadaField = value;
                    this.RaisePropertyChanged("dFechallegada");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int nPedimento {
            get {
                return this.nPedimentoField;
            }
            set {
                if ((this.nPedimentoField.Equals(value) != true)) {
                    this.nPedimentoField = value;
                    this.RaisePropertyChanged("nPedimento");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sAduana {
            get {
                return this.sAduanaField;
            }
            set {
                if ((object.ReferenceEquals(this.sAduanaField, value) != true)) {
                    this.sAduanaField = value;
                    this.RaisePropertyChanged("sAduana");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sCodigo {
            get {
                return this.sCodigoField;
            }
            set {
                if ((object.ReferenceEquals(this.sCodigoField, value) != true)) {
                    this.sCodigoField = value;
                    this.RaisePropertyChanged("sCodigo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sReferencia {
            get {
                return this.sReferenciaField;
            }
            set {
                if ((object.ReferenceEquals(this.sReferenciaField, value) != true)) {
                    this.sReferenciaField = value;
                    this.RaisePropertyChanged("sReferencia");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FechasTrafico", Namespace="http://schemas.datacontract.org/2004/07/WCF_Services.Entidades")]
    [System.SerializableAttribute()]
    public partial class FechasTrafico : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime Fecha_EmbarqueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime Fecha_EntradaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime Fecha_FacturaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime Fecha_Hora_CruceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime Fecha_Hora_PedimentoPagField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime Fecha_Hora_PedimentoValField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime Fecha_Hora_Relacion_CruceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime Fecha_Hora_TraficoField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Fecha_Embarque {
            get {
                return this.Fecha_EmbarqueField;
            }
            set {
                if ((this.Fecha_EmbarqueField.Equals(value) != true)) {
                    this.Fecha_EmbarqueField = value;
                    this.RaisePropertyChanged("Fecha_Embarque");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Fecha_Entrada {
            get {
                return this.Fecha_EntradaField;
            }
            set {
                if ((this.Fecha_EntradaField.Equals(value) != true)) {
                    this.Fecha_EntradaField = value;
                    this.RaisePropertyChanged("Fecha_Entrada");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Fecha_Factura {
            get {
                return this.Fecha_FacturaField;
            }
            set {
                if ((this.Fecha_FacturaField.Equals(value) != true)) {
                    this.Fecha_FacturaField = value;
                    this.RaisePropertyChanged("Fecha_Factura");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Fecha_Hora_Cruce {
            get {
                return this.Fecha_Hora_CruceField;
            }
            set {
                if ((this.Fecha_Hora_CruceField.Equals(value) != true)) {
                    this.Fecha_Hora_CruceField = value;
                    this.RaisePropertyChanged("Fecha_Hora_Cruce");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Fecha_Hora_PedimentoPag {
            get {
                return this.Fecha_Hora_PedimentoPagField;
            }
            set {
                if ((this.Fecha_Hora_PedimentoPagField.Equals(value) != true)) {
                    this.Fecha_Hora_PedimentoPagField = value;
                    this.RaisePropertyChanged("Fecha_Hora_PedimentoPag");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Fecha_Hora_PedimentoVal {
            get {
                return this.Fecha_Hora_PedimentoValField;
            }
            set {
                if ((this.Fecha_Hora_PedimentoValField.Equals(value) != true)) {
                    this.Fecha_Hora_PedimentoValField = value;
                    this.RaisePropertyChanged("Fecha_Hora_PedimentoVal");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Fecha_Hora_Relacion_Cruce {
            get {
                return this.Fecha_Hora_Relacion_CruceField;
            }
            set {
                if ((this.Fecha_Hora_Relacion_CruceField.Equals(value) != true)) {
                    this.Fecha_Hora_Relacion_CruceField = value;
                    this.RaisePropertyChanged("Fecha_Hora_Relacion_Cruce");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Fecha_Hora_Trafico {
            get {
                return this.Fecha_Hora_TraficoField;
            }
            set {
                if ((this.Fecha_Hora_TraficoField.Equals(value) != true)) {
                    this.Fecha_Hora_TraficoField = value;
                    this.RaisePropertyChanged("Fecha_Hora_Trafico");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ClienteParte", Namespace="http://schemas.datacontract.org/2004/07/WCF_Services.Entidades")]
    public enum ClienteParte : int {
        
        [System.Runtime.Serialization.EnumMember()]
        Pelrelio = 5093,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FormaPago", Namespace="http://schemas.datacontract.org/2004/07/WCF_Services.Entidades")]
    public enum FormaPago : int {
        
        [System.Runtime.Serialization.EnumMember()]
        ByEfectivo = 0,
        
        [System.Runtime.Serialization.EnumMember()]
        ByFianza = 2,
        
        [System.Runtime.Serialization.EnumMember()]
        ByDepositoCuentaAduanera = 4,
        
        [System.Runtime.Serialization.EnumMember()]
        ByTempoSujetaImpuesto = 5,
        
        [System.Runtime.Serialization.EnumMember()]
        ByPendientePago = 6,
        
        [System.Runtime.Serialization.EnumMember()]
        ByCargoPartidaPresuGobFederal = 7,
        
        [System.Runtime.Serialization.EnumMember()]
        ByFranquicia = 8,
        
        [System.Runtime.Serialization.EnumMember()]
        ByExcentoPago = 9,
        
        [System.Runtime.Serialization.EnumMember()]
        ByCertiEspTesorePublico = 10,
        
        [System.Runtime.Serialization.EnumMember()]
        ByCertiEspTesorePrivado = 11,
        
        [System.Runtime.Serialization.EnumMember()]
        ByCompensacion = 12,
        
        [System.Runtime.Serialization.EnumMember()]
        ByPagoYaEfectuado = 13,
        
        [System.Runtime.Serialization.EnumMember()]
        ByCondonaciones = 14,
        
        [System.Runtime.Serialization.EnumMember()]
        ByCtasAduaGarantiXPreciosEstimados = 15,
        
        [System.Runtime.Serialization.EnumMember()]
        ByAcreditamiento = 16,
        
        [System.Runtime.Serialization.EnumMember()]
        ByEstimuloFiscal = 18,
        
        [System.Runtime.Serialization.EnumMember()]
        ByOtrosMediosGarantia = 19,
        
        [System.Runtime.Serialization.EnumMember()]
        ByPagoConformeArti7 = 20,
        
        [System.Runtime.Serialization.EnumMember()]
        ByCreditoEnIVAeIEPS = 21,
        
        [System.Runtime.Serialization.EnumMember()]
        ByGarantiaEnIVAeIEPS = 22,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="WCFExternos.IWCFExternos")]
    public interface IWCFExternos {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWCFExternos/DatosOperacionAduanas", ReplyAction="http://tempuri.org/IWCFExternos/DatosOperacionAduanasResponse")]
        Operacion DatosOperacionAduanas(string sReferencia);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWCFExternos/ConsultaUUID", ReplyAction="http://tempuri.org/IWCFExternos/ConsultaUUIDResponse")]
        System.Data.DataSet ConsultaUUID(string p_sCliente, string p_sCuentaGastos, string p_UnidadNegocio);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWCFExternos/ConsultaOperacionAE", ReplyAction="http://tempuri.org/IWCFExternos/ConsultaOperacionAEResponse")]
        System.Data.DataSet ConsultaOperacionAE(string p_sCliente, string p_sReferencia);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWCFExternos/ConsultaUUIDFacturas", ReplyAction="http://tempuri.org/IWCFExternos/ConsultaUUIDFacturasResponse")]
        System.Data.DataSet ConsultaUUIDFacturas(string p_sControl);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWCFExternos/ConsultaImpuestos", ReplyAction="http://tempuri.org/IWCFExternos/ConsultaImpuestosResponse")]
        System.Data.DataSet ConsultaImpuestos(TipoImpuesto enumTipoImpuesto, FormaPago enumFormaPago, string sReferencia);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWCFExternos/ConsultaCalranex", ReplyAction="http://tempuri.org/IWCFExternos/ConsultaCalranexResponse")]
        EntitiesOperacionExternos[] ConsultaCalranex(string sFactura);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWCFExternos/ConsultaEventos", ReplyAction="http://tempuri.org/IWCFExternos/ConsultaEventosResponse")]
        EntitiesDesaduanamiento ConsultaEventos(string sFactura);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWCFExternos/EnviarOperacionesAduana", ReplyAction="http://tempuri.org/IWCFExternos/EnviarOperacionesAduanaResponse")]
        void EnviarOperacionesAduana();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWCFExternos/IndexarResultadoEscaneo", ReplyAction="http://tempuri.org/IWCFExternos/IndexarResultadoEscaneoResponse")]
        bool IndexarResultadoEscaneo(int nIdTipoDocto, string sReferencia, string sNombreArchivo, byte[] arrArchivo, ref string sError);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWCFExternos/ConsultarInformacionPartes", ReplyAction="http://tempuri.org/IWCFExternos/ConsultarInformacionPartesResponse")]
        Partes ConsultarInformacionPartes(ClienteParte cliente, string modelo);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TipoImpuesto", Namespace="http://schemas.datacontract.org/2004/07/WCF_Services.Entidades")]
    public enum TipoImpuesto : int {
        
        [System.Runtime.Serialization.EnumMember()]
        ByDTA = 0,
        
        [System.Runtime.Serialization.EnumMember()]
        ByCC = 1,
        
        [System.Runtime.Serialization.EnumMember()]
        ByIVA = 2,
        
        [System.Runtime.Serialization.EnumMember()]
        ByISAN = 3,
        
        [System.Runtime.Serialization.EnumMember()]
        ByIEPS = 4,
        
        [System.Runtime.Serialization.EnumMember()]
        ByIGI = 5,
        
        [System.Runtime.Serialization.EnumMember()]
        ByREC = 6,
        
        [System.Runtime.Serialization.EnumMember()]
        ByOTROS = 7,
        
        [System.Runtime.Serialization.EnumMember()]
        ByMULTAS = 8,
        
        [System.Runtime.Serialization.EnumMember()]
        By303 = 9,
        
        [System.Runtime.Serialization.EnumMember()]
        ByRT = 10,
        
        [System.Runtime.Serialization.EnumMember()]
        ByBSS = 11,
        
        [System.Runtime.Serialization.EnumMember()]
        ByPRV = 12,
        
        [System.Runtime.Serialization.EnumMember()]
        ByEUR = 13,
        
        [System.Runtime.Serialization.EnumMember()]
        ByREU = 14,
        
        [System.Runtime.Serialization.EnumMember()]
        ByECI = 15,
        
        [System.Runtime.Serialization.EnumMember()]
        ByITV = 16,
        
        [System.Runtime.Serialization.EnumMember()]
        ByMT = 17,
        
        [System.Runtime.Serialization.EnumMember()]
        ByCNT = 18,
        
        [System.Runtime.Serialization.EnumMember()]
        ByDFC = 19,
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EntitiesDesaduanamiento", Namespace="http://schemas.datacontract.org/2004/07/WCF_Services.Entidades")]
    [System.SerializableAttribute()]
    public partial class EntitiesDesaduanamiento : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private EntitiesDesaduanaEvento[] lstEventosField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sAduanaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sPatenteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sPedimentoField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EntitiesDesaduanaEvento[] lstEventos {
            get {
                return this.lstEventosField;
            }
            set {
                if ((object.ReferenceEquals(this.lstEventosField, value) != true)) {
                    this.lstEventosField = value;
                    this.RaisePropertyChanged("lstEventos");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sAduana {
            get {
                return this.sAduanaField;
            }
            set {
                if ((object.ReferenceEquals(this.sAduanaField, value) != true)) {
                    this.sAduanaField = value;
                    this.RaisePropertyChanged("sAduana");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sPatente {
            get {
                return this.sPatenteField;
            }
            set {
                if ((object.ReferenceEquals(this.sPatenteField, value) != true)) {
                    this.sPatenteField = value;
                    this.RaisePropertyChanged("sPatente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sPedimento {
            get {
                return this.sPedimentoField;
            }
            set {
                if ((object.ReferenceEquals(this.sPedimentoField, value) != true)) {
                    this.sPedimentoField = value;
                    this.RaisePropertyChanged("sPedimento");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EntitiesDesaduanaEvento", Namespace="http://schemas.datacontract.org/2004/07/WCF_Services.Entidades")]
    [System.SerializableAttribute()]
    public partial class EntitiesDesaduanaEvento : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime dFechaEventoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short nEstadoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int nPrevalidadorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private short nSubEstadoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte nTipoOperacionField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime dFechaEvento {
            get {
                return this.dFechaEventoField;
            }
            set {
                if ((this.dFechaEventoField.Equals(value) != true)) {
                    this.dFechaEventoField = value;
                    this.RaisePropertyChanged("dFechaEvento");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short nEstado {
            get {
                return this.nEstadoField;
            }
            set {
                if ((this.nEstadoField.Equals(value) != true)) {
                    this.nEstadoField = value;
                    this.RaisePropertyChanged("nEstado");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int nPrevalidador {
            get {
                return this.nPrevalidadorField;
            }
            set {
                if ((this.nPrevalidadorField.Equals(value) != true)) {
                    this.nPrevalidadorField = value;
                    this.RaisePropertyChanged("nPrevalidador");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short nSubEstado {
            get {
                return this.nSubEstadoField;
            }
            set {
                if ((this.nSubEstadoField.Equals(value) != true)) {
                    this.nSubEstadoField = value;
                    this.RaisePropertyChanged("nSubEstado");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte nTipoOperacion {
            get {
                return this.nTipoOperacionField;
            }
            set {
                if ((this.nTipoOperacionField.Equals(value) != true)) {
                    this.nTipoOperacionField = value;
                    this.RaisePropertyChanged("nTipoOperacion");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Partes", Namespace="http://schemas.datacontract.org/2004/07/WCF_Services.Entidades")]
    [System.SerializableAttribute()]
    public partial class Partes : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodigoEANField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescripcionFacturaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ModeloField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NumeroParteField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CodigoEAN {
            get {
                return this.CodigoEANField;
            }
            set {
                if ((object.ReferenceEquals(this.CodigoEANField, value) != true)) {
                    this.CodigoEANField = value;
                    this.RaisePropertyChanged("CodigoEAN");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DescripcionFactura {
            get {
                return this.DescripcionFacturaField;
            }
            set {
                if ((object.ReferenceEquals(this.DescripcionFacturaField, value) != true)) {
                    this.DescripcionFacturaField = value;
                    this.RaisePropertyChanged("DescripcionFactura");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Modelo {
            get {
                return this.ModeloField;
            }
            set {
                if ((object.ReferenceEquals(this.ModeloField, value) != true)) {
                    this.ModeloField = value;
                    this.RaisePropertyChanged("Modelo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NumeroParte {
            get {
                return this.NumeroParteField;
            }
            set {
                if ((object.ReferenceEquals(this.NumeroParteField, value) != true)) {
                    this.NumeroParteField = value;
                    this.RaisePropertyChanged("NumeroParte");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class WCFExternosClient : System.ServiceModel.ClientBase<IWCFExternos>, IWCFExternos {
        
        public WCFExternosClient() {
        }
        
        public WCFExternosClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public WCFExternosClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WCFExternosClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WCFExternosClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Operacion DatosOperacionAduanas(string sReferencia) {
            return base.Channel.DatosOperacionAduanas(sReferencia);
        }
        
        public System.Data.DataSet ConsultaUUID(string p_sCliente, string p_sCuentaGastos, string p_UnidadNegocio) {
            return base.Channel.ConsultaUUID(p_sCliente, p_sCuentaGastos, p_UnidadNegocio);
        }
        
        public System.Data.DataSet ConsultaOperacionAE(string p_sCliente, string p_sReferencia) {
            return base.Channel.ConsultaOperacionAE(p_sCliente, p_sReferencia);
        }
        
        public System.Data.DataSet ConsultaUUIDFacturas(string p_sControl) {
            return base.Channel.ConsultaUUIDFacturas(p_sControl);
        }
        
        public System.Data.DataSet ConsultaImpuestos(TipoImpuesto enumTipoImpuesto, FormaPago enumFormaPago, string sReferencia) {
            return base.Channel.ConsultaImpuestos(enumTipoImpuesto, enumFormaPago, sReferencia);
        }
        
        public EntitiesOperacionExternos[] ConsultaCalranex(string sFactura) {
            return base.Channel.ConsultaCalranex(sFactura);
        }
        
        public EntitiesDesaduanamiento ConsultaEventos(string sFactura) {
            return base.Channel.ConsultaEventos(sFactura);
        }
        
        public void EnviarOperacionesAduana() {
            base.Channel.EnviarOperacionesAduana();
        }
        
        public bool IndexarResultadoEscaneo(int nIdTipoDocto, string sReferencia, string sNombreArchivo, byte[] arrArchivo, ref string sError) {
            return base.Channel.IndexarResultadoEscaneo(nIdTipoDocto, sReferencia, sNombreArchivo, arrArchivo, ref sError);
        }
        
        public Partes ConsultarInformacionPartes(ClienteParte cliente, string modelo) {
            return base.Channel.ConsultarInformacionPartes(cliente, modelo);
        }
    }
}
