namespace WMS_m.WCFPartes {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="WCFPartes.IPartes")]
    public interface IPartes {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPartes/CatalogoPartes", ReplyAction="http://tempuri.org/IPartes/CatalogoPartesResponse")]
        MELVIFEN.wmsClases.WCFPartes.ErrorValidacionPartes[] CatalogoPartes(out MELVIFEN.wmsClases.WCFPartes.IdentificadoresParte identificadorespartes, MELVIFEN.wmsClases.WCFPartes.Parte[] lstPartes, MELVIFEN.wmsClases.WCFPartes.Action eAction);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPartes/ConsultarPartes", ReplyAction="http://tempuri.org/IPartes/ConsultarPartesResponse")]
        MELVIFEN.wmsClases.WCFPartes.Parte[] ConsultarPartes(MELVIFEN.wmsClases.WCFPartes.FiltroPartes ValorFiltro, MELVIFEN.wmsClases.WCFPartes.TipoBusqueda tipoBusqueda);
    }
}
