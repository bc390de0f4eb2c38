namespace MELVIFEN.wmsClases.WCFPartes {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CatalogoPartes", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class CatalogoPartesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Partes", IsNullable=false)]
        public MELVIFEN.wmsClases.WCFPartes.Parte[] lstPartes;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Partes")]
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
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CatalogoPartesResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class CatalogoPartesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Partes", IsNullable=false)]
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
    
    /// <summary>
    /// Proxy para la intercomunicación con el Servicio para los métodos CRUD de
    /// Partes.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PartesClient : System.ServiceModel.ClientBase<MELVIFEN.wmsClases.WCFPartes.IPartes>, MELVIFEN.wmsClases.WCFPartes.IPartes {
        
        public PartesClient() {
        }
        
        public PartesClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PartesClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PartesClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PartesClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MELVIFEN.wmsClases.WCFPartes.CatalogoPartesResponse MELVIFEN.wmsClases.WCFPartes.IPartes.CatalogoPartes(MELVIFEN.wmsClases.WCFPartes.CatalogoPartesRequest request) {
            return base.Channel.CatalogoPartes(request);
        }
        
        /// <summary>
        /// Este método se encarga de registrar/actualizar/borrar un parte en la base de datos.
        /// Existe la posibilidad de agrupar varios de estos en cada llamada. Consiste en recibir
        /// un arreglo de objetos de la clase Parte y el tipo de acción a realizar.
        /// </summary>
        public MELVIFEN.wmsClases.WCFPartes.ErrorValidacionPartes[] CatalogoPartes(MELVIFEN.wmsClases.WCFPartes.Parte[] lstPartes, MELVIFEN.wmsClases.WCFPartes.Action eAction, out MELVIFEN.wmsClases.WCFPartes.IdentificadoresParte identificadorespartes) {
            MELVIFEN.wmsClases.WCFPartes.CatalogoPartesRequest inValue = new MELVIFEN.wmsClases.WCFPartes.CatalogoPartesRequest();
            inValue.lstPartes = lstPartes;
            inValue.eAction = eAction;
            MELVIFEN.wmsClases.WCFPartes.CatalogoPartesResponse retVal = ((MELVIFEN.wmsClases.WCFPartes.IPartes)(this)).CatalogoPartes(inValue);
            identificadorespartes = retVal.identificadorespartes;
            return retVal.CatalogoPartesResult;
        }
        
        public System.Threading.Tasks.Task<MELVIFEN.wmsClases.WCFPartes.CatalogoPartesResponse> CatalogoPartesAsync(MELVIFEN.wmsClases.WCFPartes.CatalogoPartesRequest request) {
            return base.Channel.CatalogoPartesAsync(request);
        }
        
        /// <summary>
        /// Este método se encarga de consultar Partes en la base de datos, el criterio es el
        /// Parámetro ValorFiltro. Este debe mandarse en el campo correspondiente de
        /// acuerdo al tipo de búsqueda: (Parte, Fraccion, Descripcion, PaisOrigen, Cliente o
        /// Proveedor).
        /// </summary>
        public MELVIFEN.wmsClases.WCFPartes.Parte[] ConsultarPartes(MELVIFEN.wmsClases.WCFPartes.FiltroPartes ValorFiltro, MELVIFEN.wmsClases.WCFPartes.TipoBusqueda tipoBusqueda) {
            return base.Channel.ConsultarPartes(ValorFiltro, tipoBusqueda);
        }
        
        public System.Threading.Tasks.Task<MELVIFEN.wmsClases.WCFPartes.Parte[]> ConsultarPartesAsync(MELVIFEN.wmsClases.WCFPartes.FiltroPartes ValorFiltro, MELVIFEN.wmsClases.WCFPartes.TipoBusqueda tipoBusqueda) {
            return base.Channel.ConsultarPartesAsync(ValorFiltro, tipoBusqueda);
        }
    }
}
