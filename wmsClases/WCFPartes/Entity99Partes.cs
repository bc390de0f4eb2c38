#pragma warning disable 1591

namespace MELVIFEN.wmsClases.WCFPartes {
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Entity99Partes", Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Facturas")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MELVIFEN.wmsClases.WCFPartes.Parte))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MELVIFEN.wmsClases.WCFPartes.FiltroPartes))]
    public class Entity99Partes : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool bActivaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool bAplicaALADIField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool bAplicaTLCField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> bCertificadoOrigenField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> bConUniformesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> bEsModificadaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> bExoticoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> bImportadoNoRevisadoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> bNoImportableField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> bPesarMercanciaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> bSubModeloField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> bTomarFotografiaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> bUVAField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> dConsultaTarifaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> dEmisionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> dFechaAltaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime dFechaEdicionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> dVencimientoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<decimal> nCPreferencialField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> nConsecutivoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte nEstaVinculadoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<decimal> nFactorConversionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> nIDFraccDesd685Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> nIdClie07Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> nIdClienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int nIdMetodoVal101Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> nIdMotivosPartes412Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> nIdPaisCompVend01Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> nIdPaisOriDest01Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int nIdParte99Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> nIdPartePadre99Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> nIdProveedor42Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> nIdUMC10Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> nIdUMCOVE410Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> nIdUMT10Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int nIdUsuarioEdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<decimal> nMTField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal nMontoDesgravacionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<decimal> nPesoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<decimal> nPrecioUnitarioField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<byte> nPuedeRequerirPGRField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal nTasaArancelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal nTasaMaxAdvField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte nTipoArancelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<byte> nTipoExoticoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte nTipoOperacionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<byte> nTipoRegistroField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<byte> nTipoUsoMercanciaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<decimal> nValorMinimoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sCodigoBarrasField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sControlInternoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sDescripcionAAField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sDescripcionCertificadoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sDescripcionFacturaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sDescripcionTIGIEField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sESField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sFamiliaProductoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sFotografiaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sFraccionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sLeyendasField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sMotivosPartesLibreField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sNomUVAField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sObservacionesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sObservaciones2Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sParteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sRegistroField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sUMField;
        
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
        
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
        public bool bActiva {
            get {
                return this.bActivaField;
            }
            set {
                if ((this.bActivaField.Equals(value) != true)) {
                    this.bActivaField = value;
                    this.RaisePropertyChanged("bActiva");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool bAplicaALADI {
            get {
                return this.bAplicaALADIField;
            }
            set {
                if ((this.bAplicaALADIField.Equals(value) != true)) {
                    this.bAplicaALADIField = value;
                    this.RaisePropertyChanged("bAplicaALADI");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool bAplicaTLC {
            get {
                return this.bAplicaTLCField;
            }
            set {
                if ((this.bAplicaTLCField.Equals(value) != true)) {
                    this.bAplicaTLCField = value;
                    this.RaisePropertyChanged("bAplicaTLC");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> bCertificadoOrigen {
            get {
                return this.bCertificadoOrigenField;
            }
            set {
                if ((this.bCertificadoOrigenField.Equals(value) != true)) {
                    this.bCertificadoOrigenField = value;
                    this.RaisePropertyChanged("bCertificadoOrigen");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> bConUniformes {
            get {
                return this.bConUniformesField;
            }
            set {
                if ((this.bConUniformesField.Equals(value) != true)) {
                    this.bConUniformesField = value;
                    this.RaisePropertyChanged("bConUniformes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> bEsModificada {
            get {
                return this.bEsModificadaField;
            }
            set {
                if ((this.bEsModificadaField.Equals(value) != true)) {
                    this.bEsModificadaField = value;
                    this.RaisePropertyChanged("bEsModificada");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> bExotico {
            get {
                return this.bExoticoField;
            }
            set {
                if ((this.bExoticoField.Equals(value) != true)) {
                    this.bExoticoField = value;
                    this.RaisePropertyChanged("bExotico");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> bImportadoNoRevisado {
            get {
                return this.bImportadoNoRevisadoField;
            }
            set {
                if ((this.bImportadoNoRevisadoField.Equals(value) != true)) {
                    this.bImportadoNoRevisadoField = value;
                    this.RaisePropertyChanged("bImportadoNoRevisado");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> bNoImportable {
            get {
                return this.bNoImportableField;
            }
            set {
                if ((this.bNoImportableField.Equals(value) != true)) {
                    this.bNoImportableField = value;
                    this.RaisePropertyChanged("bNoImportable");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> bPesarMercancia {
            get {
                return this.bPesarMercanciaField;
            }
            set {
                if ((this.bPesarMercanciaField.Equals(value) != true)) {
                    this.bPesarMercanciaField = value;
                    this.RaisePropertyChanged("bPesarMercancia");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> bSubModelo {
            get {
                return this.bSubModeloField;
            }
            set {
                if ((this.bSubModeloField.Equals(value) != true)) {
                    this.bSubModeloField = value;
                    this.RaisePropertyChanged("bSubModelo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> bTomarFotografia {
            get {
                return this.bTomarFotografiaField;
            }
            set {
                if ((this.bTomarFotografiaField.Equals(value) != true)) {
                    this.bTomarFotografiaField = value;
                    this.RaisePropertyChanged("bTomarFotografia");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> bUVA {
            get {
                return this.bUVAField;
            }
            set {
                if ((this.bUVAField.Equals(value) != true)) {
                    this.bUVAField = value;
                    this.RaisePropertyChanged("bUVA");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> dConsultaTarifa {
            get {
                return this.dConsultaTarifaField;
            }
            set {
                if ((this.dConsultaTarifaField.Equals(value) != true)) {
                    this.dConsultaTarifaField = value;
                    this.RaisePropertyChanged("dConsultaTarifa");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> dEmision {
            get {
                return this.dEmisionField;
            }
            set {
                if ((this.dEmisionField.Equals(value) != true)) {
                    this.dEmisionField = value;
                    this.RaisePropertyChanged("dEmision");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> dFechaAlta {
            get {
                return this.dFechaAltaField;
            }
            set {
                if ((this.dFechaAltaField.Equals(value) != true)) {
                    this.dFechaAltaField = value;
                    this.RaisePropertyChanged("dFechaAlta");
                }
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
        public System.Nullable<System.DateTime> dVencimiento {
            get {
                return this.dVencimientoField;
            }
            set {
                if ((this.dVencimientoField.Equals(value) != true)) {
                    this.dVencimientoField = value;
                    this.RaisePropertyChanged("dVencimiento");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<decimal> nCPreferencial {
            get {
                return this.nCPreferencialField;
            }
            set {
                if ((this.nCPreferencialField.Equals(value) != true)) {
                    this.nCPreferencialField = value;
                    this.RaisePropertyChanged("nCPreferencial");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> nConsecutivo {
            get {
                return this.nConsecutivoField;
            }
            set {
                if ((this.nConsecutivoField.Equals(value) != true)) {
                    this.nConsecutivoField = value;
                    this.RaisePropertyChanged("nConsecutivo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte nEstaVinculado {
            get {
                return this.nEstaVinculadoField;
            }
            set {
                if ((this.nEstaVinculadoField.Equals(value) != true)) {
                    this.nEstaVinculadoField = value;
                    this.RaisePropertyChanged("nEstaVinculado");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<decimal> nFactorConversion {
            get {
                return this.nFactorConversionField;
            }
            set {
                if ((this.nFactorConversionField.Equals(value) != true)) {
                    this.nFactorConversionField = value;
                    this.RaisePropertyChanged("nFactorConversion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> nIDFraccDesd685 {
            get {
                return this.nIDFraccDesd685Field;
            }
            set {
                if ((this.nIDFraccDesd685Field.Equals(value) != true)) {
                    this.nIDFraccDesd685Field = value;
                    this.RaisePropertyChanged("nIDFraccDesd685");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> nIdClie07 {
            get {
                return this.nIdClie07Field;
            }
            set {
                if ((this.nIdClie07Field.Equals(value) != true)) {
                    this.nIdClie07Field = value;
                    this.RaisePropertyChanged("nIdClie07");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> nIdCliente {
            get {
                return this.nIdClienteField;
            }
            set {
                if ((this.nIdClienteField.Equals(value) != true)) {
                    this.nIdClienteField = value;
                    this.RaisePropertyChanged("nIdCliente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int nIdMetodoVal101 {
            get {
                return this.nIdMetodoVal101Field;
            }
            set {
                if ((this.nIdMetodoVal101Field.Equals(value) != true)) {
                    this.nIdMetodoVal101Field = value;
                    this.RaisePropertyChanged("nIdMetodoVal101");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> nIdMotivosPartes412 {
            get {
                return this.nIdMotivosPartes412Field;
            }
            set {
                if ((this.nIdMotivosPartes412Field.Equals(value) != true)) {
                    this.nIdMotivosPartes412Field = value;
                    this.RaisePropertyChanged("nIdMotivosPartes412");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> nIdPaisCompVend01 {
            get {
                return this.nIdPaisCompVend01Field;
            }
            set {
                if ((this.nIdPaisCompVend01Field.Equals(value) != true)) {
                    this.nIdPaisCompVend01Field = value;
                    this.RaisePropertyChanged("nIdPaisCompVend01");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> nIdPaisOriDest01 {
            get {
                return this.nIdPaisOriDest01Field;
            }
            set {
                if ((this.nIdPaisOriDest01Field.Equals(value) != true)) {
                    this.nIdPaisOriDest01Field = value;
                    this.RaisePropertyChanged("nIdPaisOriDest01");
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
        public System.Nullable<int> nIdPartePadre99 {
            get {
                return this.nIdPartePadre99Field;
            }
            set {
                if ((this.nIdPartePadre99Field.Equals(value) != true)) {
                    this.nIdPartePadre99Field = value;
                    this.RaisePropertyChanged("nIdPartePadre99");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> nIdProveedor42 {
            get {
                return this.nIdProveedor42Field;
            }
            set {
                if ((this.nIdProveedor42Field.Equals(value) != true)) {
                    this.nIdProveedor42Field = value;
                    this.RaisePropertyChanged("nIdProveedor42");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> nIdUMC10 {
            get {
                return this.nIdUMC10Field;
            }
            set {
                if ((this.nIdUMC10Field.Equals(value) != true)) {
                    this.nIdUMC10Field = value;
                    this.RaisePropertyChanged("nIdUMC10");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> nIdUMCOVE410 {
            get {
                return this.nIdUMCOVE410Field;
            }
            set {
                if ((this.nIdUMCOVE410Field.Equals(value) != true)) {
                    this.nIdUMCOVE410Field = value;
                    this.RaisePropertyChanged("nIdUMCOVE410");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> nIdUMT10 {
            get {
                return this.nIdUMT10Field;
            }
            set {
                if ((this.nIdUMT10Field.Equals(value) != true)) {
                    this.nIdUMT10Field = value;
                    this.RaisePropertyChanged("nIdUMT10");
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
        public System.Nullable<decimal> nMT {
            get {
                return this.nMTField;
            }
            set {
                if ((this.nMTField.Equals(value) != true)) {
                    this.nMTField = value;
                    this.RaisePropertyChanged("nMT");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal nMontoDesgravacion {
            get {
                return this.nMontoDesgravacionField;
            }
            set {
                if ((this.nMontoDesgravacionField.Equals(value) != true)) {
                    this.nMontoDesgravacionField = value;
                    this.RaisePropertyChanged("nMontoDesgravacion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<decimal> nPeso {
            get {
                return this.nPesoField;
            }
            set {
                if ((this.nPesoField.Equals(value) != true)) {
                    this.nPesoField = value;
                    this.RaisePropertyChanged("nPeso");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<decimal> nPrecioUnitario {
            get {
                return this.nPrecioUnitarioField;
            }
            set {
                if ((this.nPrecioUnitarioField.Equals(value) != true)) {
                    this.nPrecioUnitarioField = value;
                    this.RaisePropertyChanged("nPrecioUnitario");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<byte> nPuedeRequerirPGR {
            get {
                return this.nPuedeRequerirPGRField;
            }
            set {
                if ((this.nPuedeRequerirPGRField.Equals(value) != true)) {
                    this.nPuedeRequerirPGRField = value;
                    this.RaisePropertyChanged("nPuedeRequerirPGR");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal nTasaArancel {
            get {
                return this.nTasaArancelField;
            }
            set {
                if ((this.nTasaArancelField.Equals(value) != true)) {
                    this.nTasaArancelField = value;
                    this.RaisePropertyChanged("nTasaArancel");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal nTasaMaxAdv {
            get {
                return this.nTasaMaxAdvField;
            }
            set {
                if ((this.nTasaMaxAdvField.Equals(value) != true)) {
                    this.nTasaMaxAdvField = value;
                    this.RaisePropertyChanged("nTasaMaxAdv");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte nTipoArancel {
            get {
                return this.nTipoArancelField;
            }
            set {
                if ((this.nTipoArancelField.Equals(value) != true)) {
                    this.nTipoArancelField = value;
                    this.RaisePropertyChanged("nTipoArancel");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<byte> nTipoExotico {
            get {
                return this.nTipoExoticoField;
            }
            set {
                if ((this.nTipoExoticoField.Equals(value) != true)) {
                    this.nTipoExoticoField = value;
                    this.RaisePropertyChanged("nTipoExotico");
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<byte> nTipoRegistro {
            get {
                return this.nTipoRegistroField;
            }
            set {
                if ((this.nTipoRegistroField.Equals(value) != true)) {
                    this.nTipoRegistroField = value;
                    this.RaisePropertyChanged("nTipoRegistro");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<byte> nTipoUsoMercancia {
            get {
                return this.nTipoUsoMercanciaField;
            }
            set {
                if ((this.nTipoUsoMercanciaField.Equals(value) != true)) {
                    this.nTipoUsoMercanciaField = value;
                    this.RaisePropertyChanged("nTipoUsoMercancia");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<decimal> nValorMinimo {
            get {
                return this.nValorMinimoField;
            }
            set {
                if ((this.nValorMinimoField.Equals(value) != true)) {
                    this.nValorMinimoField = value;
                    this.RaisePropertyChanged("nValorMinimo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sCodigoBarras {
            get {
                return this.sCodigoBarrasField;
            }
            set {
                if ((object.ReferenceEquals(this.sCodigoBarrasField, value) != true)) {
                    this.sCodigoBarrasField = value;
                    this.RaisePropertyChanged("sCodigoBarras");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sControlInterno {
            get {
                return this.sControlInternoField;
            }
            set {
                if ((object.ReferenceEquals(this.sControlInternoField, value) != true)) {
                    this.sControlInternoField = value;
                    this.RaisePropertyChanged("sControlInterno");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sDescripcionAA {
            get {
                return this.sDescripcionAAField;
            }
            set {
                if ((object.ReferenceEquals(this.sDescripcionAAField, value) != true)) {
                    this.sDescripcionAAField = value;
                    this.RaisePropertyChanged("sDescripcionAA");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sDescripcionCertificado {
            get {
                return this.sDescripcionCertificadoField;
            }
            set {
                if ((object.ReferenceEquals(this.sDescripcionCertificadoField, value) != true)) {
                    this.sDescripcionCertificadoField = value;
                    this.RaisePropertyChanged("sDescripcionCertificado");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sDescripcionFactura {
            get {
                return this.sDescripcionFacturaField;
            }
            set {
                if ((object.ReferenceEquals(this.sDescripcionFacturaField, value) != true)) {
                    this.sDescripcionFacturaField = value;
                    this.RaisePropertyChanged("sDescripcionFactura");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sDescripcionTIGIE {
            get {
                return this.sDescripcionTIGIEField;
            }
            set {
                if ((object.ReferenceEquals(this.sDescripcionTIGIEField, value) != true)) {
                    this.sDescripcionTIGIEField = value;
                    this.RaisePropertyChanged("sDescripcionTIGIE");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sES {
            get {
                return this.sESField;
            }
            set {
                if ((object.ReferenceEquals(this.sESField, value) != true)) {
                    this.sESField = value;
                    this.RaisePropertyChanged("sES");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sFamiliaProducto {
            get {
                return this.sFamiliaProductoField;
            }
            set {
                if ((object.ReferenceEquals(this.sFamiliaProductoField, value) != true)) {
                    this.sFamiliaProductoField = value;
                    this.RaisePropertyChanged("sFamiliaProducto");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sFotografia {
            get {
                return this.sFotografiaField;
            }
            set {
                if ((object.ReferenceEquals(this.sFotografiaField, value) != true)) {
                    this.sFotografiaField = value;
                    this.RaisePropertyChanged("sFotografia");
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
        public string sLeyendas {
            get {
                return this.sLeyendasField;
            }
            set {
                if ((object.ReferenceEquals(this.sLeyendasField, value) != true)) {
                    this.sLeyendasField = value;
                    this.RaisePropertyChanged("sLeyendas");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sMotivosPartesLibre {
            get {
                return this.sMotivosPartesLibreField;
            }
            set {
                if ((object.ReferenceEquals(this.sMotivosPartesLibreField, value) != true)) {
                    this.sMotivosPartesLibreField = value;
                    this.RaisePropertyChanged("sMotivosPartesLibre");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sNomUVA {
            get {
                return this.sNomUVAField;
            }
            set {
                if ((object.ReferenceEquals(this.sNomUVAField, value) != true)) {
                    this.sNomUVAField = value;
                    this.RaisePropertyChanged("sNomUVA");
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
        public string sObservaciones2 {
            get {
                return this.sObservaciones2Field;
            }
            set {
                if ((object.ReferenceEquals(this.sObservaciones2Field, value) != true)) {
                    this.sObservaciones2Field = value;
                    this.RaisePropertyChanged("sObservaciones2");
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sRegistro {
            get {
                return this.sRegistroField;
            }
            set {
                if ((object.ReferenceEquals(this.sRegistroField, value) != true)) {
                    this.sRegistroField = value;
                    this.RaisePropertyChanged("sRegistro");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sUM {
            get {
                return this.sUMField;
            }
            set {
                if ((object.ReferenceEquals(this.sUMField, value) != true)) {
                    this.sUMField = value;
                    this.RaisePropertyChanged("sUM");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent2 = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent3;
                do {
                    PropertyChangedEvent3 = PropertyChangedEvent2;
                    System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent4 = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(PropertyChangedEvent3, value)));
                    PropertyChangedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, PropertyChangedEvent4, PropertyChangedEvent3);
                }
                    while ((PropertyChangedEvent2 != PropertyChangedEvent3));
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent2 = this.PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent3;
                do {
                    PropertyChangedEvent3 = PropertyChangedEvent2;
                    System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent4 = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(PropertyChangedEvent3, value)));
                    PropertyChangedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, PropertyChangedEvent4, PropertyChangedEvent3);
                }
                    while ((PropertyChangedEvent2 != PropertyChangedEvent3));
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

#pragma warning restore 1591
