namespace wsWMS_IXLATO.WCFTelegram {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class WCFTelegramClient : System.ServiceModel.ClientBase<wsWMS_IXLATO.WCFTelegram.IWCFTelegram>, wsWMS_IXLATO.WCFTelegram.IWCFTelegram {

        public WCFTelegramClient() {
        }

        public WCFTelegramClient(string endpointConfigurationName) :
                base(endpointConfigurationName) {
        }

        public WCFTelegramClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress) {
        }

        public WCFTelegramClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress) {
        }

        public WCFTelegramClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public void EnviaNotificacion(string sMensaje, string sChat) {
            base.Channel.EnviaNotificacion(sMensaje, sChat);
        }
    }
}
