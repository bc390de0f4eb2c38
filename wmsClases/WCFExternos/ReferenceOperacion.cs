namespace MELVIFEN.wmsClases.WCFExternos {
    using System.Runtime.Serialization;
    using System;
    using System.ComponentModel;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Operacion", Namespace="http://schemas.datacontract.org/2004/07/WCF_Services.Entidades")]
    [System.SerializableAttribute()]
    public class Operacion : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.DateTime dtFechaPagoPedimentokField;
        
        private WCFExternos.FacturaOperacion[] lstFacturakField;
        
        private WCFExternos.GuiaHouse[] lstGuiasHousekField;
        
        private int nAduanakField;
        
        private int nBultoskField;
        
        private long nIdReferenciakField;
        
        private int nPatentekField;
        
        private int nPedimentokField;
        
        private decimal nPesokField;
        
        private int sCEDISkField;
        
        private string sClaveContablekField;
        
        private string sClaveOperativakField;
        
        private string sDireccionDestinokField;
        
        private string sGuiaMasterkField;
        
        private string sNumeroTiendakField;
        
        private string sReferenciakField;
        
        private string sRfckField;
        
        private string sTipoServiciokField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<dtFechaPagoPedimento>k__BackingField", IsRequired=true)]
        public System.DateTime dtFechaPagoPedimentok__BackingField {
            get {
                return this.dtFechaPagoPedimentokField;
            }
            set {
                if ((this.dtFechaPagoPedimentokField.Equals(value) != true)) {
                    this.dtFechaPagoPedimentokField = value;
                    this.RaisePropertyChanged("dtFechaPagoPedimentok__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<lstFactura>k__BackingField", IsRequired=true)]
        public WCFExternos.FacturaOperacion[] lstFacturak__BackingField {
            get {
                return this.lstFacturakField;
            }
            set {
                if ((object.ReferenceEquals(this.lstFacturakField, value) != true)) {
                    this.lstFacturakField = value;
                    this.RaisePropertyChanged("lstFacturak__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<lstGuiasHouse>k__BackingField", IsRequired=true)]
        public WCFExternos.GuiaHouse[] lstGuiasHousek__BackingField {
            get {
                return this.lstGuiasHousekField;
            }
            set {
                if ((object.ReferenceEquals(this.lstGuiasHousekField, value) != true)) {
                    this.lstGuiasHousekField = value;
                    this.RaisePropertyChanged("lstGuiasHousek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<nAduana>k__BackingField", IsRequired=true)]
        public int nAduanak__BackingField {
            get {
                return this.nAduanakField;
            }
            set {
                if ((this.nAduanakField.Equals(value) != true)) {
                    this.nAduanakField = value;
                    this.RaisePropertyChanged("nAduanak__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<nBultos>k__BackingField", IsRequired=true)]
        public int nBultosk__BackingField {
            get {
                return this.nBultoskField;
            }
            set {
                if ((this.nBultoskField.Equals(value) != true)) {
                    this.nBultoskField = value;
                    this.RaisePropertyChanged("nBultosk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<nIdReferencia>k__BackingField", IsRequired=true)]
        public long nIdReferenciak__BackingField {
            get {
                return this.nIdReferenciakField;
            }
            set {
                if ((this.nIdReferenciakField.Equals(value) != true)) {
                    this.nIdReferenciakField = value;
                    this.RaisePropertyChanged("nIdReferenciak__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<nPatente>k__BackingField", IsRequired=true)]
        public int nPatentek__BackingField {
            get {
                return this.nPatentekField;
            }
            set {
                if ((this.nPatentekField.Equals(value) != true)) {
                    this.nPatentekField = value;
                    this.RaisePropertyChanged("nPatentek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<nPedimento>k__BackingField", IsRequired=true)]
        public int nPedimentok__BackingField {
            get {
                return this.nPedimentokField;
            }
            set {
                if ((this.nPedimentokField.Equals(value) != true)) {
                    this.nPedimentokField = value;
                    this.RaisePropertyChanged("nPedimentok__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<nPeso>k__BackingField", IsRequired=true)]
        public decimal nPesok__BackingField {
            get {
                return this.nPesokField;
            }
            set {
                if ((this.nPesokField.Equals(value) != true)) {
                    this.nPesokField = value;
                    this.RaisePropertyChanged("nPesok__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sCEDIS>k__BackingField", IsRequired=true)]
        public int sCEDISk__BackingField {
            get {
                return this.sCEDISkField;
            }
            set {
                if ((this.sCEDISkField.Equals(value) != true)) {
                    this.sCEDISkField = value;
                    this.RaisePropertyChanged("sCEDISk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sClaveContable>k__BackingField", IsRequired=true)]
        public string sClaveContablek__BackingField {
            get {
                return this.sClaveContablekField;
            }
            set {
                if ((object.ReferenceEquals(this.sClaveContablekField, value) != true)) {
                    this.sClaveContablekField = value;
                    this.RaisePropertyChanged("sClaveContablek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sClaveOperativa>k__BackingField", IsRequired=true)]
        public string sClaveOperativak__BackingField {
            get {
                return this.sClaveOperativakField;
            }
            set {
                if ((object.ReferenceEquals(this.sClaveOperativakField, value) != true)) {
                    this.sClaveOperativakField = value;
                    this.RaisePropertyChanged("sClaveOperativak__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sDireccionDestino>k__BackingField", IsRequired=true)]
        public string sDireccionDestinok__BackingField {
            get {
                return this.sDireccionDestinokField;
            }
            set {
                if ((object.ReferenceEquals(this.sDireccionDestinokField, value) != true)) {
                    this.sDireccionDestinokField = value;
                    this.RaisePropertyChanged("sDireccionDestinok__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sGuiaMaster>k__BackingField", IsRequired=true)]
        public string sGuiaMasterk__BackingField {
            get {
                return this.sGuiaMasterkField;
            }
            set {
                if ((object.ReferenceEquals(this.sGuiaMasterkField, value) != true)) {
                    this.sGuiaMasterkField = value;
                    this.RaisePropertyChanged("sGuiaMasterk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sNumeroTienda>k__BackingField", IsRequired=true)]
        public string sNumeroTiendak__BackingField {
            get {
                return this.sNumeroTiendakField;
            }
            set {
                if ((object.ReferenceEquals(this.sNumeroTiendakField, value) != true)) {
                    this.sNumeroTiendakField = value;
                    this.RaisePropertyChanged("sNumeroTiendak__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sReferencia>k__BackingField", IsRequired=true)]
        public string sReferenciak__BackingField {
            get {
                return this.sReferenciakField;
            }
            set {
                if ((object.ReferenceEquals(this.sReferenciakField, value) != true)) {
                    this.sReferenciakField = value;
                    this.RaisePropertyChanged("sReferenciak__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sRfc>k__BackingField", IsRequired=true)]
        public string sRfck__BackingField {
            get {
                return this.sRfckField;
            }
            set {
                if ((object.ReferenceEquals(this.sRfckField, value) != true)) {
                    this.sRfckField = value;
                    this.RaisePropertyChanged("sRfck__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sTipoServicio>k__BackingField", IsRequired=true)]
        public string sTipoServiciok__BackingField {
            get {
                return this.sTipoServiciokField;
            }
            set {
                if ((object.ReferenceEquals(this.sTipoServiciokField, value) != true)) {
                    this.sTipoServiciokField = value;
                    this.RaisePropertyChanged("sTipoServiciok__BackingField");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="FacturaOperacion", Namespace="http://schemas.datacontract.org/2004/07/WCF_Services.Entidades")]
    [System.SerializableAttribute()]
    public class FacturaOperacion : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.DateTime dtFechaFacturakField;
        
        private WCFExternos.Partida[] lstPartidaskField;
        
        private decimal nCantidadASNkField;
        
        private long nIdFacturakField;
        
        private string sNumeroFacturakField;
        
        private string sPaisFacturacionkField;
        
        private string sShipmentkField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<dtFechaFactura>k__BackingField", IsRequired=true)]
        public System.DateTime dtFechaFacturak__BackingField {
            get {
                return this.dtFechaFacturakField;
            }
            set {
                if ((this.dtFechaFacturakField.Equals(value) != true)) {
                    this.dtFechaFacturakField = value;
                    this.RaisePropertyChanged("dtFechaFacturak__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<lstPartidas>k__BackingField", IsRequired=true)]
        public WCFExternos.Partida[] lstPartidask__BackingField {
            get {
                return this.lstPartidaskField;
            }
            set {
                if ((object.ReferenceEquals(this.lstPartidaskField, value) != true)) {
                    this.lstPartidaskField = value;
                    this.RaisePropertyChanged("lstPartidask__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<nCantidadASN>k__BackingField", IsRequired=true)]
        public decimal nCantidadASNk__BackingField {
            get {
                return this.nCantidadASNkField;
            }
            set {
                if ((this.nCantidadASNkField.Equals(value) != true)) {
                    this.nCantidadASNkField = value;
                    this.RaisePropertyChanged("nCantidadASNk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<nIdFactura>k__BackingField", IsRequired=true)]
        public long nIdFacturak__BackingField {
            get {
                return this.nIdFacturakField;
            }
            set {
                if ((this.nIdFacturakField.Equals(value) != true)) {
                    this.nIdFacturakField = value;
                    this.RaisePropertyChanged("nIdFacturak__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sNumeroFactura>k__BackingField", IsRequired=true)]
        public string sNumeroFacturak__BackingField {
            get {
                return this.sNumeroFacturakField;
            }
            set {
                if ((object.ReferenceEquals(this.sNumeroFacturakField, value) != true)) {
                    this.sNumeroFacturakField = value;
                    this.RaisePropertyChanged("sNumeroFacturak__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sPaisFacturacion>k__BackingField", IsRequired=true)]
        public string sPaisFacturacionk__BackingField {
            get {
                return this.sPaisFacturacionkField;
            }
            set {
                if ((object.ReferenceEquals(this.sPaisFacturacionkField, value) != true)) {
                    this.sPaisFacturacionkField = value;
                    this.RaisePropertyChanged("sPaisFacturacionk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sShipment>k__BackingField", IsRequired=true)]
        public string sShipmentk__BackingField {
            get {
                return this.sShipmentkField;
            }
            set {
                if ((object.ReferenceEquals(this.sShipmentkField, value) != true)) {
                    this.sShipmentkField = value;
                    this.RaisePropertyChanged("sShipmentk__BackingField");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="GuiaHouse", Namespace="http://schemas.datacontract.org/2004/07/WCF_Services.Entidades")]
    [System.SerializableAttribute()]
    public class GuiaHouse : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string sGuiaHousekField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sGuiaHouse>k__BackingField", IsRequired=true)]
        public string sGuiaHousek__BackingField {
            get {
                return this.sGuiaHousekField;
            }
            set {
                if ((object.ReferenceEquals(this.sGuiaHousekField, value) != true)) {
                    this.sGuiaHousekField = value;
                    this.RaisePropertyChanged("sGuiaHousek__BackingField");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="Partida", Namespace="http://schemas.datacontract.org/2004/07/WCF_Services.Entidades")]
    [System.SerializableAttribute()]
    public class Partida : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private WCFExternos.DescripcionMercancia EntityDescripcionMercanciakField;
        
        private decimal nCantidadPreviokField;
        
        private decimal nCantidadkField;
        
        private int nConsecutivokField;
        
        private long nIdPartidakField;
        
        private decimal nPrecioUnitariokField;
        
        private string sCajakField;
        
        private string sDescripcionProductokField;
        
        private string sLotekField;
        
        private string sMarcakField;
        
        private string sNumeroPartekField;
        
        private string sPaisOrigenProductokField;
        
        private string sSKUkField;
        
        private string sSeriekField;
        
        private string sUMCkField;
        
        private string sUPCkField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<EntityDescripcionMercancia>k__BackingField", IsRequired=true)]
        public WCFExternos.DescripcionMercancia EntityDescripcionMercanciak__BackingField {
            get {
                return this.EntityDescripcionMercanciakField;
            }
            set {
                if ((object.ReferenceEquals(this.EntityDescripcionMercanciakField, value) != true)) {
                    this.EntityDescripcionMercanciakField = value;
                    this.RaisePropertyChanged("EntityDescripcionMercanciak__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<nCantidadPrevio>k__BackingField", IsRequired=true)]
        public decimal nCantidadPreviok__BackingField {
            get {
                return this.nCantidadPreviokField;
            }
            set {
                if ((this.nCantidadPreviokField.Equals(value) != true)) {
                    this.nCantidadPreviokField = value;
                    this.RaisePropertyChanged("nCantidadPreviok__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<nCantidad>k__BackingField", IsRequired=true)]
        public decimal nCantidadk__BackingField {
            get {
                return this.nCantidadkField;
            }
            set {
                if ((this.nCantidadkField.Equals(value) != true)) {
                    this.nCantidadkField = value;
                    this.RaisePropertyChanged("nCantidadk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<nConsecutivo>k__BackingField", IsRequired=true)]
        public int nConsecutivok__BackingField {
            get {
                return this.nConsecutivokField;
            }
            set {
                if ((this.nConsecutivokField.Equals(value) != true)) {
                    this.nConsecutivokField = value;
                    this.RaisePropertyChanged("nConsecutivok__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<nIdPartida>k__BackingField", IsRequired=true)]
        public long nIdPartidak__BackingField {
            get {
                return this.nIdPartidakField;
            }
            set {
                if ((this.nIdPartidakField.Equals(value) != true)) {
                    this.nIdPartidakField = value;
                    this.RaisePropertyChanged("nIdPartidak__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<nPrecioUnitario>k__BackingField", IsRequired=true)]
        public decimal nPrecioUnitariok__BackingField {
            get {
                return this.nPrecioUnitariokField;
            }
            set {
                if ((this.nPrecioUnitariokField.Equals(value) != true)) {
                    this.nPrecioUnitariokField = value;
                    this.RaisePropertyChanged("nPrecioUnitariok__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sCaja>k__BackingField", IsRequired=true)]
        public string sCajak__BackingField {
            get {
                return this.sCajakField;
            }
            set {
                if ((object.ReferenceEquals(this.sCajakField, value) != true)) {
                    this.sCajakField = value;
                    this.RaisePropertyChanged("sCajak__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sDescripcionProducto>k__BackingField", IsRequired=true)]
        public string sDescripcionProductok__BackingField {
            get {
                return this.sDescripcionProductokField;
            }
            set {
                if ((object.ReferenceEquals(this.sDescripcionProductokField, value) != true)) {
                    this.sDescripcionProductokField = value;
                    this.RaisePropertyChanged("sDescripcionProductok__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sLote>k__BackingField", IsRequired=true)]
        public string sLotek__BackingField {
            get {
                return this.sLotekField;
            }
            set {
                if ((object.ReferenceEquals(this.sLotekField, value) != true)) {
                    this.sLotekField = value;
                    this.RaisePropertyChanged("sLotek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sMarca>k__BackingField", IsRequired=true)]
        public string sMarcak__BackingField {
            get {
                return this.sMarcakField;
            }
            set {
                if ((object.ReferenceEquals(this.sMarcakField, value) != true)) {
                    this.sMarcakField = value;
                    this.RaisePropertyChanged("sMarcak__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sNumeroParte>k__BackingField", IsRequired=true)]
        public string sNumeroPartek__BackingField {
            get {
                return this.sNumeroPartekField;
            }
            set {
                if ((object.ReferenceEquals(this.sNumeroPartekField, value) != true)) {
                    this.sNumeroPartekField = value;
                    this.RaisePropertyChanged("sNumeroPartek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sPaisOrigenProducto>k__BackingField", IsRequired=true)]
        public string sPaisOrigenProductok__BackingField {
            get {
                return this.sPaisOrigenProductokField;
            }
            set {
                if ((object.ReferenceEquals(this.sPaisOrigenProductokField, value) != true)) {
                    this.sPaisOrigenProductokField = value;
                    this.RaisePropertyChanged("sPaisOrigenProductok__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sSKU>k__BackingField", IsRequired=true)]
        public string sSKUk__BackingField {
            get {
                return this.sSKUkField;
            }
            set {
                if ((object.ReferenceEquals(this.sSKUkField, value) != true)) {
                    this.sSKUkField = value;
                    this.RaisePropertyChanged("sSKUk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sSerie>k__BackingField", IsRequired=true)]
        public string sSeriek__BackingField {
            get {
                return this.sSeriekField;
            }
            set {
                if ((object.ReferenceEquals(this.sSeriekField, value) != true)) {
                    this.sSeriekField = value;
                    this.RaisePropertyChanged("sSeriek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sUMC>k__BackingField", IsRequired=true)]
        public string sUMCk__BackingField {
            get {
                return this.sUMCkField;
            }
            set {
                if ((object.ReferenceEquals(this.sUMCkField, value) != true)) {
                    this.sUMCkField = value;
                    this.RaisePropertyChanged("sUMCk__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sUPC>k__BackingField", IsRequired=true)]
        public string sUPCk__BackingField {
            get {
                return this.sUPCkField;
            }
            set {
                if ((object.ReferenceEquals(this.sUPCkField, value) != true)) {
                    this.sUPCkField = value;
                    this.RaisePropertyChanged("sUPCk__BackingField");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="DescripcionMercancia", Namespace="http://schemas.datacontract.org/2004/07/WCF_Services.Entidades")]
    [System.SerializableAttribute()]
    public class DescripcionMercancia : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string sLotekField;
        
        private string sMarcakField;
        
        private string sModelokField;
        
        private string sSeriekField;
        
        private string sSubModelokField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sLote>k__BackingField", IsRequired=true)]
        public string sLotek__BackingField {
            get {
                return this.sLotekField;
            }
            set {
                if ((object.ReferenceEquals(this.sLotekField, value) != true)) {
                    this.sLotekField = value;
                    this.RaisePropertyChanged("sLotek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sMarca>k__BackingField", IsRequired=true)]
        public string sMarcak__BackingField {
            get {
                return this.sMarcakField;
            }
            set {
                if ((object.ReferenceEquals(this.sMarcakField, value) != true)) {
                    this.sMarcakField = value;
                    this.RaisePropertyChanged("sMarcak__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sModelo>k__BackingField", IsRequired=true)]
        public string sModelok__BackingField {
            get {
                return this.sModelokField;
            }
            set {
                if ((object.ReferenceEquals(this.sModelokField, value) != true)) {
                    this.sModelokField = value;
                    this.RaisePropertyChanged("sModelok__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sSerie>k__BackingField", IsRequired=true)]
        public string sSeriek__BackingField {
            get {
                return this.sSeriekField;
            }
            set {
                if ((object.ReferenceEquals(this.sSeriekField, value) != true)) {
                    this.sSeriekField = value;
                    this.RaisePropertyChanged("sSeriek__BackingField");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="<sSubModelo>k__BackingField", IsRequired=true)]
        public string sSubModelok__BackingField {
            get {
                return this.sSubModelokField;
            }
            set {
                if ((object.ReferenceEquals(this.sSubModelokField, value) != true)) {
                    this.sSubModelokField = value;
                    this.RaisePropertyChanged("sSubModelok__BackingField");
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
