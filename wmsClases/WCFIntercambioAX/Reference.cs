namespace MELVIFEN.wmsClases.WCFIntercambioAX {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GastoClient : System.ServiceModel.ClientBase<MELVIFEN.wmsClases.WCFIntercambioAX.IGasto>, MELVIFEN.wmsClases.WCFIntercambioAX.IGasto {
        
        public GastoClient() {
        }
        
        public GastoClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public GastoClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GastoClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GastoClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public int RegistrarGastoCabezera(MELVIFEN.wmsClases.WCFIntercambioAX.Empresa eEmpresa, MELVIFEN.wmsClases.WCFIntercambioAX.ComprobanteGastoCabezera comprobante) {
            return base.Channel.RegistrarGastoCabezera(eEmpresa, comprobante);
        }
        
        public int RegistrarGastoDetalle(MELVIFEN.wmsClases.WCFIntercambioAX.Empresa eEmpresa, MELVIFEN.wmsClases.WCFIntercambioAX.ComprobanteGastoDetalle comprobante) {
            return base.Channel.RegistrarGastoDetalle(eEmpresa, comprobante);
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PedidoVentaClient : System.ServiceModel.ClientBase<MELVIFEN.wmsClases.WCFIntercambioAX.IPedidoVenta>, MELVIFEN.wmsClases.WCFIntercambioAX.IPedidoVenta {
        
        public PedidoVentaClient() {
        }
        
        public PedidoVentaClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PedidoVentaClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PedidoVentaClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PedidoVentaClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string GenerarPedidoVenta(MELVIFEN.wmsClases.WCFIntercambioAX.Empresa eEmpresa, MELVIFEN.wmsClases.WCFIntercambioAX.PedidoVentaCabezera pedido) {
            return base.Channel.GenerarPedidoVenta(eEmpresa, pedido);
        }
    }
}
