namespace MELVIFEN.wmsClases.WCFIntercambioAX {
    
    /// <summary>
    /// Contratos del servicio de intercambio con Axapta (SIR) que usan los clientes AnticipoClient,
    /// DepositoClient, GastoClient y PedidoVentaClient: solo las operaciones que ellos llaman.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="WCFIntercambioAX.IAnticipo")]
    public interface IAnticipo {
        
        /// <summary>
        /// WCF routes calls by these Action and ReplyAction URIs, so they must match the service
        /// exactly; the method name does not set them.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAnticipo/RegistrarAnticipo", ReplyAction="http://tempuri.org/IAnticipo/RegistrarAnticipoResponse")]
        int RegistrarAnticipo(MELVIFEN.wmsClases.WCFIntercambioAX.Empresa eEmpresa, MELVIFEN.wmsClases.WCFIntercambioAX.Anticipo anticipo);
    }
    
    /// <summary>
    /// ConfigurationName is the contract name the client endpoint config refers to; the interface
    /// can be renamed, but changing this string breaks the endpoint lookup.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="WCFIntercambioAX.IDeposito")]
    public interface IDeposito {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDeposito/RegistraSolicitudDeposito", ReplyAction="http://tempuri.org/IDeposito/RegistraSolicitudDepositoResponse")]
        int RegistraSolicitudDeposito(MELVIFEN.wmsClases.WCFIntercambioAX.Empresa eEmpresa, MELVIFEN.wmsClases.WCFIntercambioAX.Deposito deposito);
    }
    
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="WCFIntercambioAX.IGasto")]
    public interface IGasto {
        
        /// <summary>
        /// Parameter names become element names in the wrapped SOAP body, so renaming eEmpresa or
        /// comprobante changes what the service receives.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGasto/RegistrarGastoCabezera", ReplyAction="http://tempuri.org/IGasto/RegistrarGastoCabezeraResponse")]
        int RegistrarGastoCabezera(MELVIFEN.wmsClases.WCFIntercambioAX.Empresa eEmpresa, MELVIFEN.wmsClases.WCFIntercambioAX.ComprobanteGastoCabezera comprobante);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGasto/RegistrarGastoDetalle", ReplyAction="http://tempuri.org/IGasto/RegistrarGastoDetalleResponse")]
        int RegistrarGastoDetalle(MELVIFEN.wmsClases.WCFIntercambioAX.Empresa eEmpresa, MELVIFEN.wmsClases.WCFIntercambioAX.ComprobanteGastoDetalle comprobante);
    }
    
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="WCFIntercambioAX.IPedidoVenta")]
    public interface IPedidoVenta {
        
        /// <summary>
        /// Unlike the other operations, this one returns a string, not an int.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPedidoVenta/GenerarPedidoVenta", ReplyAction="http://tempuri.org/IPedidoVenta/GenerarPedidoVentaResponse")]
        string GenerarPedidoVenta(MELVIFEN.wmsClases.WCFIntercambioAX.Empresa eEmpresa, MELVIFEN.wmsClases.WCFIntercambioAX.PedidoVentaCabezera pedido);
    }
    
    /// <summary>
    /// Tipo de la solicitud de depósito (Deposito.nTipo). El código solo lo usa como tipo del campo.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="TipoSolicitud", Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Axapta")]
    public enum TipoSolicitud : int {
    }
    
    /// <summary>
    /// Factura complemento de un pedido de venta (PedidoVentaCabezera.nFacuturaComplemento). El código solo
    /// lo usa como tipo del campo.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="FacturaComplemento", Namespace="http://schemas.datacontract.org/2004/07/SOLLETIX.SIR.Modelo.Axapta")]
    public enum FacturaComplemento : int {
    }
}
