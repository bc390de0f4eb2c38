namespace MELVIFEN.wmsClases.WCFPartes {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="WCFPartes.IPartes")]
    public interface IPartes {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPartes/CatalogoPartes", ReplyAction="http://tempuri.org/IPartes/CatalogoPartesResponse")]
        MELVIFEN.wmsClases.WCFPartes.CatalogoPartesResponse CatalogoPartes(MELVIFEN.wmsClases.WCFPartes.CatalogoPartesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPartes/CatalogoPartes", ReplyAction="http://tempuri.org/IPartes/CatalogoPartesResponse")]
        System.Threading.Tasks.Task<MELVIFEN.wmsClases.WCFPartes.CatalogoPartesResponse> CatalogoPartesAsync(MELVIFEN.wmsClases.WCFPartes.CatalogoPartesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPartes/ConsultarPartes", ReplyAction="http://tempuri.org/IPartes/ConsultarPartesResponse")]
        MELVIFEN.wmsClases.WCFPartes.Parte[] ConsultarPartes(MELVIFEN.wmsClases.WCFPartes.FiltroPartes ValorFiltro, MELVIFEN.wmsClases.WCFPartes.TipoBusqueda tipoBusqueda);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPartes/ConsultarPartes", ReplyAction="http://tempuri.org/IPartes/ConsultarPartesResponse")]
        System.Threading.Tasks.Task<MELVIFEN.wmsClases.WCFPartes.Parte[]> ConsultarPartesAsync(MELVIFEN.wmsClases.WCFPartes.FiltroPartes ValorFiltro, MELVIFEN.wmsClases.WCFPartes.TipoBusqueda tipoBusqueda);
    }
}
