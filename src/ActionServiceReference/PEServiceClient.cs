namespace ClerkLibrary.ActionServiceReference {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PEServiceClient : System.ServiceModel.ClientBase<IPEService>, IPEService {
        
        public PEServiceClient() {
        }
        
        public PEServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PEServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PEServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PEServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void SendPosTransactionInfo(System.Guid organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, int payEventId, string retCode, string retCodeMessage, int extServiceId, string customerName, string customerINN, double amount, double commission, string paymentParams, string returnParams) {
            base.Channel.SendPosTransactionInfo(organisationGuid, serviceCenterId, workPlaceId, jobGuid, payEventId, retCode, retCodeMessage, extServiceId, customerName, customerINN, amount, commission, paymentParams, returnParams);
        }
        
        public void SendAdminPosTransactionInfo(System.Guid organisationGuid, int serviceCenterId, int employeeId, string ipAddress, string hostName, System.Guid jobGuid, int payEventId, string retCode, string retCodeMessage, int extServiceId, string customerName, string customerINN, double amount, double commission, string paymentParams, string returnParams) {
            base.Channel.SendAdminPosTransactionInfo(organisationGuid, serviceCenterId, employeeId, ipAddress, hostName, jobGuid, payEventId, retCode, retCodeMessage, extServiceId, customerName, customerINN, amount, commission, paymentParams, returnParams);
        }
    }
}
