namespace MELVIFEN.wmsClases.WCFPartes {
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FiltroPartes))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Parte", Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Partes")]
    [System.SerializableAttribute()]
    public class Parte : MELVIFEN.wmsClases.WCFPartes.Entity99Partes {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int[] LstClavesExoticoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MELVIFEN.wmsClases.WCFPartes.FacturaPartes[] LstFacturasPartesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MELVIFEN.wmsClases.WCFPartes.Entity103PartesIdentificadores[] lstPartesIdentificadoresField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] lstReglaNomsParteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] lstRelacClienteParteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int nConsecutivoSubmodeloField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sPartePadreField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sReferenciaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sSubdivisionField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int[] LstClavesExotico {
            get {
                return this.LstClavesExoticoField;
            }
            set {
                if ((object.ReferenceEquals(this.LstClavesExoticoField, value) != true)) {
                    this.LstClavesExoticoField = value;
                    this.RaisePropertyChanged("LstClavesExotico");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MELVIFEN.wmsClases.WCFPartes.FacturaPartes[] LstFacturasPartes {
            get {
                return this.LstFacturasPartesField;
            }
            set {
                if ((object.ReferenceEquals(this.LstFacturasPartesField, value) != true)) {
                    this.LstFacturasPartesField = value;
                    this.RaisePropertyChanged("LstFacturasPartes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MELVIFEN.wmsClases.WCFPartes.Entity103PartesIdentificadores[] lstPartesIdentificadores {
            get {
                return this.lstPartesIdentificadoresField;
            }
            set {
                if ((object.ReferenceEquals(this.lstPartesIdentificadoresField, value) != true)) {
                    this.lstPartesIdentificadoresField = value;
                    this.RaisePropertyChanged("lstPartesIdentificadores");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] lstReglaNomsParte {
            get {
                return this.lstReglaNomsParteField;
            }
            set {
                if ((object.ReferenceEquals(this.lstReglaNomsParteField, value) != true)) {
                    this.lstReglaNomsParteField = value;
                    this.RaisePropertyChanged("lstReglaNomsParte");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] lstRelacClienteParte {
            get {
                return this.lstRelacClienteParteField;
            }
            set {
                if ((object.ReferenceEquals(this.lstRelacClienteParteField, value) != true)) {
                    this.lstRelacClienteParteField = value;
                    this.RaisePropertyChanged("lstRelacClienteParte");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int nConsecutivoSubmodelo {
            get {
                return this.nConsecutivoSubmodeloField;
            }
            set {
                if ((this.nConsecutivoSubmodeloField.Equals(value) != true)) {
                    this.nConsecutivoSubmodeloField = value;
                    this.RaisePropertyChanged("nConsecutivoSubmodelo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sPartePadre {
            get {
                return this.sPartePadreField;
            }
            set {
                if ((object.ReferenceEquals(this.sPartePadreField, value) != true)) {
                    this.sPartePadreField = value;
                    this.RaisePropertyChanged("sPartePadre");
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
        public string sSubdivision {
            get {
                return this.sSubdivisionField;
            }
            set {
                if ((object.ReferenceEquals(this.sSubdivisionField, value) != true)) {
                    this.sSubdivisionField = value;
                    this.RaisePropertyChanged("sSubdivision");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FiltroPartes", Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Partes")]
    public class FiltroPartes : MELVIFEN.wmsClases.WCFPartes.Parte {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FacturaPartes", Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Partes")]
    public class FacturaPartes : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int[] LstPartidasField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sNumeroFacturaField;
        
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
        public int[] LstPartidas {
            get {
                return this.LstPartidasField;
            }
            set {
                if ((object.ReferenceEquals(this.LstPartidasField, value) != true)) {
                    this.LstPartidasField = value;
                    this.RaisePropertyChanged("LstPartidas");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sNumeroFactura {
            get {
                return this.sNumeroFacturaField;
            }
            set {
                if ((object.ReferenceEquals(this.sNumeroFacturaField, value) != true)) {
                    this.sNumeroFacturaField = value;
                    this.RaisePropertyChanged("sNumeroFactura");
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
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Entity103PartesIdentificadores", Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Facturas")]
    public class Entity103PartesIdentificadores : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime dFechaEdicionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int nIdIdenPerm69Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int nIdParte99Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int nIdParteIdent103Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int nIdUsuarioEdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte nTipoIdentificadorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sComplemento1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sComplemento2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sComplemento3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sFirmaDescargoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sNumeroField;
        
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
        public System.DateTime dFechaEdicion {
            get {
                return this.dFechaEdicionField;
            }
            set {
                if ((this.dFechaEdicionField.Equals(value) != true)) {
                    this.dFechaEdicionField = value;
                    this.RaisePropertyChanged("dFechaEdicion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int nIdIdenPerm69 {
            get {
                return this.nIdIdenPerm69Field;
            }
            set {
                if ((this.nIdIdenPerm69Field.Equals(value) != true)) {
                    this.nIdIdenPerm69Field = value;
                    this.RaisePropertyChanged("nIdIdenPerm69");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int nIdParte99 {
            get {
                return this.nIdParte99Field;
            }
            set {
                if ((this.nIdParte99Field.Equals(value) != true)) {
                    this.nIdParte99Field = value;
                    this.RaisePropertyChanged("nIdParte99");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int nIdParteIdent103 {
            get {
                return this.nIdParteIdent103Field;
            }
            set {
                if ((this.nIdParteIdent103Field.Equals(value) != true)) {
                    this.nIdParteIdent103Field = value;
                    this.RaisePropertyChanged("nIdParteIdent103");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int nIdUsuarioEd {
            get {
                return this.nIdUsuarioEdField;
            }
            set {
                if ((this.nIdUsuarioEdField.Equals(value) != true)) {
                    this.nIdUsuarioEdField = value;
                    this.RaisePropertyChanged("nIdUsuarioEd");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte nTipoIdentificador {
            get {
                return this.nTipoIdentificadorField;
            }
            set {
                if ((this.nTipoIdentificadorField.Equals(value) != true)) {
                    this.nTipoIdentificadorField = value;
                    this.RaisePropertyChanged("nTipoIdentificador");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sComplemento1 {
            get {
                return this.sComplemento1Field;
            }
            set {
                if ((object.ReferenceEquals(this.sComplemento1Field, value) != true)) {
                    this.sComplemento1Field = value;
                    this.RaisePropertyChanged("sComplemento1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sComplemento2 {
            get {
                return this.sComplemento2Field;
            }
            set {
                if ((object.ReferenceEquals(this.sComplemento2Field, value) != true)) {
                    this.sComplemento2Field = value;
                    this.RaisePropertyChanged("sComplemento2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sComplemento3 {
            get {
                return this.sComplemento3Field;
            }
            set {
                if ((object.ReferenceEquals(this.sComplemento3Field, value) != true)) {
                    this.sComplemento3Field = value;
                    this.RaisePropertyChanged("sComplemento3");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sFirmaDescargo {
            get {
                return this.sFirmaDescargoField;
            }
            set {
                if ((object.ReferenceEquals(this.sFirmaDescargoField, value) != true)) {
                    this.sFirmaDescargoField = value;
                    this.RaisePropertyChanged("sFirmaDescargo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sNumero {
            get {
                return this.sNumeroField;
            }
            set {
                if ((object.ReferenceEquals(this.sNumeroField, value) != true)) {
                    this.sNumeroField = value;
                    this.RaisePropertyChanged("sNumero");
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
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ErrorValidacionPartes", Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Partes")]
    public class ErrorValidacionPartes : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sErrorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sParteField;
        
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
        public string sError {
            get {
                return this.sErrorField;
            }
            set {
                if ((object.ReferenceEquals(this.sErrorField, value) != true)) {
                    this.sErrorField = value;
                    this.RaisePropertyChanged("sError");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sParte {
            get {
                return this.sParteField;
            }
            set {
                if ((object.ReferenceEquals(this.sParteField, value) != true)) {
                    this.sParteField = value;
                    this.RaisePropertyChanged("sParte");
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
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="IdentificadoresParte", Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Partes")]
    public class IdentificadoresParte : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private MELVIFEN.wmsClases.WCFPartes.Identificador[] IdentificadoesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sFraccionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sParteField;
        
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
        public MELVIFEN.wmsClases.WCFPartes.Identificador[] Identificadoes {
            get {
                return this.IdentificadoesField;
            }
            set {
                if ((object.ReferenceEquals(this.IdentificadoesField, value) != true)) {
                    this.IdentificadoesField = value;
                    this.RaisePropertyChanged("Identificadoes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sFraccion {
            get {
                return this.sFraccionField;
            }
            set {
                if ((object.ReferenceEquals(this.sFraccionField, value) != true)) {
                    this.sFraccionField = value;
                    this.RaisePropertyChanged("sFraccion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sParte {
            get {
                return this.sParteField;
            }
            set {
                if ((object.ReferenceEquals(this.sParteField, value) != true)) {
                    this.sParteField = value;
                    this.RaisePropertyChanged("sParte");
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
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Identificador", Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Partes")]
    public class Identificador : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NivelIdentificadorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TipoIdentificadorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> dFechaEdicionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sClaveIdentificadorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sComplemento1Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sComplemento2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sComplemento3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sDescripcionIdenificadorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sNumeroField;
        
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
        public string NivelIdentificador {
            get {
                return this.NivelIdentificadorField;
            }
            set {
                if ((object.ReferenceEquals(this.NivelIdentificadorField, value) != true)) {
                    this.NivelIdentificadorField = value;
                    this.RaisePropertyChanged("NivelIdentificador");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TipoIdentificador {
            get {
                return this.TipoIdentificadorField;
            }
            set {
                if ((object.ReferenceEquals(this.TipoIdentificadorField, value) != true)) {
                    this.TipoIdentificadorField = value;
                    this.RaisePropertyChanged("TipoIdentificador");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> dFechaEdicion {
            get {
                return this.dFechaEdicionField;
            }
            set {
                if ((this.dFechaEdicionField.Equals(value) != true)) {
                    this.dFechaEdicionField = value;
                    this.RaisePropertyChanged("dFechaEdicion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sClaveIdentificador {
            get {
                return this.sClaveIdentificadorField;
            }
            set {
                if ((object.ReferenceEquals(this.sClaveIdentificadorField, value) != true)) {
                    this.sClaveIdentificadorField = value;
                    this.RaisePropertyChanged("sClaveIdentificador");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sComplemento1 {
            get {
                return this.sComplemento1Field;
            }
            set {
                if ((object.ReferenceEquals(this.sComplemento1Field, value) != true)) {
                    this.sComplemento1Field = value;
                    this.RaisePropertyChanged("sComplemento1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sComplemento2 {
            get {
                return this.sComplemento2Field;
            }
            set {
                if ((object.ReferenceEquals(this.sComplemento2Field, value) != true)) {
                    this.sComplemento2Field = value;
                    this.RaisePropertyChanged("sComplemento2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sComplemento3 {
            get {
                return this.sComplemento3Field;
            }
            set {
                if ((object.ReferenceEquals(this.sComplemento3Field, value) != true)) {
                    this.sComplemento3Field = value;
                    this.RaisePropertyChanged("sComplemento3");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sDescripcionIdenificador {
            get {
                return this.sDescripcionIdenificadorField;
            }
            set {
                if ((object.ReferenceEquals(this.sDescripcionIdenificadorField, value) != true)) {
                    this.sDescripcionIdenificadorField = value;
                    this.RaisePropertyChanged("sDescripcionIdenificador");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sNumero {
            get {
                return this.sNumeroField;
            }
            set {
                if ((object.ReferenceEquals(this.sNumeroField, value) != true)) {
                    this.sNumeroField = value;
                    this.RaisePropertyChanged("sNumero");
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

// CatalogoPartesRequest y CatalogoPartesResponse: se compila la copia del proxy, WCFPartes/frmWST_PartesClient.cs.
#if WCFPARTES_MENSAJES_REFERENCE
namespace MELVIFEN.wmsClases.WCFPartes {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CatalogoPartes", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class CatalogoPartesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public MELVIFEN.wmsClases.WCFPartes.Parte[] lstPartes;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public MELVIFEN.wmsClases.WCFPartes.Action eAction;
        
        public CatalogoPartesRequest() {
        }
        
        public CatalogoPartesRequest(MELVIFEN.wmsClases.WCFPartes.Parte[] lstPartes, MELVIFEN.wmsClases.WCFPartes.Action eAction) {
            this.lstPartes = lstPartes;
            this.eAction = eAction;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CatalogoPartesResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class CatalogoPartesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public MELVIFEN.wmsClases.WCFPartes.ErrorValidacionPartes[] CatalogoPartesResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public MELVIFEN.wmsClases.WCFPartes.IdentificadoresParte identificadorespartes;
        
        public CatalogoPartesResponse() {
        }
        
        public CatalogoPartesResponse(MELVIFEN.wmsClases.WCFPartes.ErrorValidacionPartes[] CatalogoPartesResult, MELVIFEN.wmsClases.WCFPartes.IdentificadoresParte identificadorespartes) {
            this.CatalogoPartesResult = CatalogoPartesResult;
            this.identificadorespartes = identificadorespartes;
        }
    }
}
#endif
