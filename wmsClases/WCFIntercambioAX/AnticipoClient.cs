namespace MELVIFEN.wmsClases.WCFIntercambioAX {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Anticipo", Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Axapta")]
    [System.SerializableAttribute()]
    public partial class Anticipo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal nAmountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sClienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sControlField;
        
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
        public decimal nAmount {
            get {
                return this.nAmountField;
            }
            set {
                if ((this.nAmountField.Equals(value) != true)) {
                    this.nAmountField = value;
                    this.RaisePropertyChanged("nAmount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sCliente {
            get {
                return this.sClienteField;
            }
            set {
                if ((object.ReferenceEquals(this.sClienteField, value) != true)) {
                    this.sClienteField = value;
                    this.RaisePropertyChanged("sCliente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sControl {
            get {
                return this.sControlField;
            }
            set {
                if ((object.ReferenceEquals(this.sControlField, value) != true)) {
                    this.sControlField = value;
                    this.RaisePropertyChanged("sControl");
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
}
namespace MELVIFEN.wmsClases.WCFIntercambioAX {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Deposito", Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Axapta")]
    [System.SerializableAttribute()]
    public partial class Deposito : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime dFechaSolicitudField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MELVIFEN.wmsClases.WCFIntercambioAX.EstatusSolicitud nEstatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal nImporteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MELVIFEN.wmsClases.WCFIntercambioAX.TipoSolicitud nTipoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sConceptoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sFolioField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sInstruccionesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sUnidadField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sVendAccountField;
        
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
        public System.DateTime dFechaSolicitud {
            get {
                return this.dFechaSolicitudField;
            }
            set {
                if ((this.dFechaSolicitudField.Equals(value) != true)) {
                    this.dFechaSolicitudField = value;
                    this.RaisePropertyChanged("dFechaSolicitud");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public MELVIFEN.wmsClases.WCFIntercambioAX.EstatusSolicitud nEstatus {
            get {
                return this.nEstatusField;
            }
            set {
                if ((this.nEstatusField.Equals(value) != true)) {
                    this.nEstatusField = value;
                    this.RaisePropertyChanged("nEstatus");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal nImporte {
            get {
                return this.nImporteField;
            }
            set {
                if ((this.nImporteField.Equals(value) != true)) {
                    this.nImporteField = value;
                    this.RaisePropertyChanged("nImporte");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MELVIFEN.wmsClases.WCFIntercambioAX.TipoSolicitud nTipo {
            get {
                return this.nTipoField;
            }
            set {
                if ((this.nTipoField.Equals(value) != true)) {
                    this.nTipoField = value;
                    this.RaisePropertyChanged("nTipo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sConcepto {
            get {
                return this.sConceptoField;
            }
            set {
                if ((object.ReferenceEquals(this.sConceptoField, value) != true)) {
                    this.sConceptoField = value;
                    this.RaisePropertyChanged("sConcepto");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sFolio {
            get {
                return this.sFolioField;
            }
            set {
                if ((object.ReferenceEquals(this.sFolioField, value) != true)) {
                    this.sFolioField = value;
                    this.RaisePropertyChanged("sFolio");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sInstrucciones {
            get {
                return this.sInstruccionesField;
            }
            set {
                if ((object.ReferenceEquals(this.sInstruccionesField, value) != true)) {
                    this.sInstruccionesField = value;
                    this.RaisePropertyChanged("sInstrucciones");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sUnidad {
            get {
                return this.sUnidadField;
            }
            set {
                if ((object.ReferenceEquals(this.sUnidadField, value) != true)) {
                    this.sUnidadField = value;
                    this.RaisePropertyChanged("sUnidad");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sVendAccount {
            get {
                return this.sVendAccountField;
            }
            set {
                if ((object.ReferenceEquals(this.sVendAccountField, value) != true)) {
                    this.sVendAccountField = value;
                    this.RaisePropertyChanged("sVendAccount");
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
}
namespace MELVIFEN.wmsClases.WCFIntercambioAX {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ComprobanteGastoCabezera", Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Axapta")]
    [System.SerializableAttribute()]
    public partial class ComprobanteGastoCabezera : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime dFechaHoraLlegadaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime dFechaHoraSalidaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime dFechaSolField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal nKMFinalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal nKMInicialField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal nKMRecorridoField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal nTotalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sCiudadDestinoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sCiudadOrigenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sCustAccountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sFolioField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sObservacionesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sUnidadField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sVendAccountField;
        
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
        public System.DateTime dFechaHoraLlegada {
            get {
                return this.dFechaHoraLlegadaField;
            }
            set {
                if ((this.dFechaHoraLlegadaField.Equals(value) != true)) {
                    this.dFechaHoraLlegadaField = value;
                    this.RaisePropertyChanged("dFechaHoraLlegada");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime dFechaHoraSalida {
            get {
                return this.dFechaHoraSalidaField;
            }
            set {
                if ((this.dFechaHoraSalidaField.Equals(value) != true)) {
                    this.dFechaHoraSalidaField = value;
                    this.RaisePropertyChanged("dFechaHoraSalida");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime dFechaSol {
            get {
                return this.dFechaSolField;
            }
            set {
                if ((this.dFechaSolField.Equals(value) != true)) {
                    this.dFechaSolField = value;
                    this.RaisePropertyChanged("dFechaSol");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal nKMFinal {
            get {
                return this.nKMFinalField;
            }
            set {
                if ((this.nKMFinalField.Equals(value) != true)) {
                    this.nKMFinalField = value;
                    this.RaisePropertyChanged("nKMFinal");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal nKMInicial {
            get {
                return this.nKMInicialField;
            }
            set {
                if ((this.nKMInicialField.Equals(value) != true)) {
                    this.nKMInicialField = value;
                    this.RaisePropertyChanged("nKMInicial");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal nKMRecorrido {
            get {
                return this.nKMRecorridoField;
            }
            set {
                if ((this.nKMRecorridoField.Equals(value) != true)) {
                    this.nKMRecorridoField = value;
                    this.RaisePropertyChanged("nKMRecorrido");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal nTotal {
            get {
                return this.nTotalField;
            }
            set {
                if ((this.nTotalField.Equals(value) != true)) {
                    this.nTotalField = value;
                    this.RaisePropertyChanged("nTotal");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sCiudadDestino {
            get {
                return this.sCiudadDestinoField;
            }
            set {
                if ((object.ReferenceEquals(this.sCiudadDestinoField, value) != true)) {
                    this.sCiudadDestinoField = value;
                    this.RaisePropertyChanged("sCiudadDestino");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sCiudadOrigen {
            get {
                return this.sCiudadOrigenField;
            }
            set {
                if ((object.ReferenceEquals(this.sCiudadOrigenField, value) != true)) {
                    this.sCiudadOrigenField = value;
                    this.RaisePropertyChanged("sCiudadOrigen");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sCustAccount {
            get {
                return this.sCustAccountField;
            }
            set {
                if ((object.ReferenceEquals(this.sCustAccountField, value) != true)) {
                    this.sCustAccountField = value;
                    this.RaisePropertyChanged("sCustAccount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sFolio {
            get {
                return this.sFolioField;
            }
            set {
                if ((object.ReferenceEquals(this.sFolioField, value) != true)) {
                    this.sFolioField = value;
                    this.RaisePropertyChanged("sFolio");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sObservaciones {
            get {
                return this.sObservacionesField;
            }
            set {
                if ((object.ReferenceEquals(this.sObservacionesField, value) != true)) {
                    this.sObservacionesField = value;
                    this.RaisePropertyChanged("sObservaciones");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sUnidad {
            get {
                return this.sUnidadField;
            }
            set {
                if ((object.ReferenceEquals(this.sUnidadField, value) != true)) {
                    this.sUnidadField = value;
                    this.RaisePropertyChanged("sUnidad");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sVendAccount {
            get {
                return this.sVendAccountField;
            }
            set {
                if ((object.ReferenceEquals(this.sVendAccountField, value) != true)) {
                    this.sVendAccountField = value;
                    this.RaisePropertyChanged("sVendAccount");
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
}
namespace MELVIFEN.wmsClases.WCFIntercambioAX {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ComprobanteGastoDetalle", Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Axapta")]
    [System.SerializableAttribute()]
    public partial class ComprobanteGastoDetalle : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime dFechaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal nImporteTotalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal nIvaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int nRecIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sFolioField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sItemIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sTaxGroupField;
        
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
        public System.DateTime dFecha {
            get {
                return this.dFechaField;
            }
            set {
                if ((this.dFechaField.Equals(value) != true)) {
                    this.dFechaField = value;
                    this.RaisePropertyChanged("dFecha");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal nImporteTotal {
            get {
                return this.nImporteTotalField;
            }
            set {
                if ((this.nImporteTotalField.Equals(value) != true)) {
                    this.nImporteTotalField = value;
                    this.RaisePropertyChanged("nImporteTotal");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal nIva {
            get {
                return this.nIvaField;
            }
            set {
                if ((this.nIvaField.Equals(value) != true)) {
                    this.nIvaField = value;
                    this.RaisePropertyChanged("nIva");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int nRecId {
            get {
                return this.nRecIdField;
            }
            set {
                if ((this.nRecIdField.Equals(value) != true)) {
                    this.nRecIdField = value;
                    this.RaisePropertyChanged("nRecId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sFolio {
            get {
                return this.sFolioField;
            }
            set {
                if ((object.ReferenceEquals(this.sFolioField, value) != true)) {
                    this.sFolioField = value;
                    this.RaisePropertyChanged("sFolio");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sItemId {
            get {
                return this.sItemIdField;
            }
            set {
                if ((object.ReferenceEquals(this.sItemIdField, value) != true)) {
                    this.sItemIdField = value;
                    this.RaisePropertyChanged("sItemId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sTaxGroup {
            get {
                return this.sTaxGroupField;
            }
            set {
                if ((object.ReferenceEquals(this.sTaxGroupField, value) != true)) {
                    this.sTaxGroupField = value;
                    this.RaisePropertyChanged("sTaxGroup");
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
}
namespace MELVIFEN.wmsClases.WCFIntercambioAX {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PedidoVentaCabezera", Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Axapta")]
    [System.SerializableAttribute()]
    public partial class PedidoVentaCabezera : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MELVIFEN.wmsClases.WCFIntercambioAX.PedidoVentaDetalle[] lstDetalleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MELVIFEN.wmsClases.WCFIntercambioAX.FacturaComplemento nFacuturaComplementoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sAccountNumField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sDepartamentoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sGuiaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sModenaField;
        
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
        public MELVIFEN.wmsClases.WCFIntercambioAX.PedidoVentaDetalle[] lstDetalle {
            get {
                return this.lstDetalleField;
            }
            set {
                if ((object.ReferenceEquals(this.lstDetalleField, value) != true)) {
                    this.lstDetalleField = value;
                    this.RaisePropertyChanged("lstDetalle");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MELVIFEN.wmsClases.WCFIntercambioAX.FacturaComplemento nFacuturaComplemento {
            get {
                return this.nFacuturaComplementoField;
            }
            set {
                if ((this.nFacuturaComplementoField.Equals(value) != true)) {
                    this.nFacuturaComplementoField = value;
                    this.RaisePropertyChanged("nFacuturaComplemento");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sAccountNum {
            get {
                return this.sAccountNumField;
            }
            set {
                if ((object.ReferenceEquals(this.sAccountNumField, value) != true)) {
                    this.sAccountNumField = value;
                    this.RaisePropertyChanged("sAccountNum");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sDepartamento {
            get {
                return this.sDepartamentoField;
            }
            set {
                if ((object.ReferenceEquals(this.sDepartamentoField, value) != true)) {
                    this.sDepartamentoField = value;
                    this.RaisePropertyChanged("sDepartamento");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sGuia {
            get {
                return this.sGuiaField;
            }
            set {
                if ((object.ReferenceEquals(this.sGuiaField, value) != true)) {
                    this.sGuiaField = value;
                    this.RaisePropertyChanged("sGuia");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sModena {
            get {
                return this.sModenaField;
            }
            set {
                if ((object.ReferenceEquals(this.sModenaField, value) != true)) {
                    this.sModenaField = value;
                    this.RaisePropertyChanged("sModena");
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
}
namespace MELVIFEN.wmsClases.WCFIntercambioAX {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PedidoVentaDetalle", Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Axapta")]
    [System.SerializableAttribute()]
    public partial class PedidoVentaDetalle : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal nAmountField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int nNumLineaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sInventTransIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sItemIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sReferenciaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sSalesIdField;
        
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
        public decimal nAmount {
            get {
                return this.nAmountField;
            }
            set {
                if ((this.nAmountField.Equals(value) != true)) {
                    this.nAmountField = value;
                    this.RaisePropertyChanged("nAmount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int nNumLinea {
            get {
                return this.nNumLineaField;
            }
            set {
                if ((this.nNumLineaField.Equals(value) != true)) {
                    this.nNumLineaField = value;
                    this.RaisePropertyChanged("nNumLinea");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sInventTransId {
            get {
                return this.sInventTransIdField;
            }
            set {
                if ((object.ReferenceEquals(this.sInventTransIdField, value) != true)) {
                    this.sInventTransIdField = value;
                    this.RaisePropertyChanged("sInventTransId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sItemId {
            get {
                return this.sItemIdField;
            }
            set {
                if ((object.ReferenceEquals(this.sItemIdField, value) != true)) {
                    this.sItemIdField = value;
                    this.RaisePropertyChanged("sItemId");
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sSalesId {
            get {
                return this.sSalesIdField;
            }
            set {
                if ((object.ReferenceEquals(this.sSalesIdField, value) != true)) {
                    this.sSalesIdField = value;
                    this.RaisePropertyChanged("sSalesId");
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
}
namespace MELVIFEN.wmsClases.WCFIntercambioAX {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class AnticipoClient : System.ServiceModel.ClientBase<IAnticipo>, IAnticipo {
        
        public AnticipoClient() {
        }
        
        public AnticipoClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public AnticipoClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AnticipoClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AnticipoClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public int RegistrarAnticipo(MELVIFEN.wmsClases.WCFIntercambioAX.Empresa eEmpresa, MELVIFEN.wmsClases.WCFIntercambioAX.Anticipo anticipo) {
            return base.Channel.RegistrarAnticipo(eEmpresa, anticipo);
        }
    }
}
namespace MELVIFEN.wmsClases.WCFIntercambioAX {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class DepositoClient : System.ServiceModel.ClientBase<IDeposito>, IDeposito {
        
        public DepositoClient() {
        }
        
        public DepositoClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DepositoClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DepositoClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DepositoClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public int RegistraSolicitudDeposito(MELVIFEN.wmsClases.WCFIntercambioAX.Empresa eEmpresa, MELVIFEN.wmsClases.WCFIntercambioAX.Deposito deposito) {
            return base.Channel.RegistraSolicitudDeposito(eEmpresa, deposito);
        }
    }
}
