namespace wsWMS_IXLATO.WCFTelegram {
    /// <summary>
    /// Contrato del servicio WCF de notificaciones por Telegram (lo que llama WCFTelegramClient).
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="WCFTelegram.IWCFTelegram")]
    public interface IWCFTelegram {

        /// <summary>
        /// Without IsOneWay this is request-reply, so callers wait for the service even though
        /// nothing is returned. The contract's ConfigurationName must match the endpoint contract
        /// in configuration.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute()]
        void EnviaNotificacion(string sMensaje, string sChat);
    }
}
