namespace WMS_m.WCFPartes {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class PartesClient : System.ServiceModel.ClientBase<WMS_m.WCFPartes.IPartes>, WMS_m.WCFPartes.IPartes {
        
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
        
        public MELVIFEN.wmsClases.WCFPartes.ErrorValidacionPartes[] CatalogoPartes(out MELVIFEN.wmsClases.WCFPartes.IdentificadoresParte identificadorespartes, MELVIFEN.wmsClases.WCFPartes.Parte[] lstPartes, MELVIFEN.wmsClases.WCFPartes.Action eAction) {
            return base.Channel.CatalogoPartes(out identificadorespartes, lstPartes, eAction);
        }
        
        public MELVIFEN.wmsClases.WCFPartes.Parte[] ConsultarPartes(MELVIFEN.wmsClases.WCFPartes.FiltroPartes ValorFiltro, MELVIFEN.wmsClases.WCFPartes.TipoBusqueda tipoBusqueda) {
            return base.Channel.ConsultarPartes(ValorFiltro, tipoBusqueda);
        }
    }
}
