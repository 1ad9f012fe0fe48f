namespace ClerkLibrary.ActionServiceReference {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class StatusOfEndpointClient : System.ServiceModel.ClientBase<IStatusOfEndpoint>, IStatusOfEndpoint {
        
        public StatusOfEndpointClient() {
        }
        
        public StatusOfEndpointClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public StatusOfEndpointClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public StatusOfEndpointClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public StatusOfEndpointClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public ConnectionStatus CheckConnection() {
            return base.Channel.CheckConnection();
        }
        
        public ConnectionStatus CheckDatabaseConnection(string organisationGuid) {
            return base.Channel.CheckDatabaseConnection(organisationGuid);
        }
    }
}
