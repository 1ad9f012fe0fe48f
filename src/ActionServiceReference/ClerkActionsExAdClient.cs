namespace ClerkLibrary.ActionServiceReference {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ClerkActionsExAdClient : System.ServiceModel.ClientBase<IClerkActionsExAd>, IClerkActionsExAd {
        
        public ClerkActionsExAdClient() {
        }
        
        public ClerkActionsExAdClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ClerkActionsExAdClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ClerkActionsExAdClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ClerkActionsExAdClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Employee Login(string organisationGuid, int serviceCenterId, int workPlaceId, string userLogin, string userPassword) {
            return base.Channel.Login(organisationGuid, serviceCenterId, workPlaceId, userLogin, userPassword);
        }
        
        public void Logoff(string organisationGuid, int serviceCenterId, int workPlaceId) {
            base.Channel.Logoff(organisationGuid, serviceCenterId, workPlaceId);
        }
        
        public void Disconnect(string organisationGuid, int serviceCenterId, int workPlaceId) {
            base.Channel.Disconnect(organisationGuid, serviceCenterId, workPlaceId);
        }
        
        public void DisconnectByAlarm(string organisationGuid, int serviceCenterId, int workPlaceId) {
            base.Channel.DisconnectByAlarm(organisationGuid, serviceCenterId, workPlaceId);
        }
        
        public void BreakStart(string organisationGuid, int serviceCenterId, int workPlaceId, int breakTypeId) {
            base.Channel.BreakStart(organisationGuid, serviceCenterId, workPlaceId, breakTypeId);
        }
        
        public void BreakComplete(string organisationGuid, int serviceCenterId, int workPlaceId) {
            base.Channel.BreakComplete(organisationGuid, serviceCenterId, workPlaceId);
        }
        
        public Customer GetCustomer(string organisationGuid, int serviceCenterId, int workPlaceId) {
            return base.Channel.GetCustomer(organisationGuid, serviceCenterId, workPlaceId);
        }
        
        public Customer AddCustomer(string organisationGuid, int serviceCenterId, int workPlaceId, int serviceId, int customerTypeId, int languageId, string phone, string email, string name, string info, string documentNum) {
            return base.Channel.AddCustomer(organisationGuid, serviceCenterId, workPlaceId, serviceId, customerTypeId, languageId, phone, email, name, info, documentNum);
        }
        
        public void UpdateCustomer(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, string phone, string email, string name, string info, string documentNum, string passport, int inn, int edrpou, string address, System.DateTime birthDate, string driverLic) {
            base.Channel.UpdateCustomer(organisationGuid, serviceCenterId, workPlaceId, jobGuid, phone, email, name, info, documentNum, passport, inn, edrpou, address, birthDate, driverLic);
        }
        
        public void WakeUpCustomer(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid) {
            base.Channel.WakeUpCustomer(organisationGuid, serviceCenterId, workPlaceId, jobGuid);
        }
        
        public void DropCustomer(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, string comment) {
            base.Channel.DropCustomer(organisationGuid, serviceCenterId, workPlaceId, jobGuid, comment);
        }
        
        public Customer[] GetQueueCustomers(string organisationGuid, int serviceCenterId, int workPlaceId) {
            return base.Channel.GetQueueCustomers(organisationGuid, serviceCenterId, workPlaceId);
        }
        
        public Customer CallCustomerFromQueue(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid) {
            return base.Channel.CallCustomerFromQueue(organisationGuid, serviceCenterId, workPlaceId, jobGuid);
        }
        
        public System.Guid AddJob(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, int serviceId) {
            return base.Channel.AddJob(organisationGuid, serviceCenterId, workPlaceId, jobGuid, serviceId);
        }
        
        public void StartJob(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid) {
            base.Channel.StartJob(organisationGuid, serviceCenterId, workPlaceId, jobGuid);
        }
        
        public void StartNextJob(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, System.Guid nextJobGuid) {
            base.Channel.StartNextJob(organisationGuid, serviceCenterId, workPlaceId, jobGuid, nextJobGuid);
        }
        
        public void SuspendJob(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, string comment) {
            base.Channel.SuspendJob(organisationGuid, serviceCenterId, workPlaceId, jobGuid, comment);
        }
        
        public void SuspendJobForTime(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, string comment, int suspendTime) {
            base.Channel.SuspendJobForTime(organisationGuid, serviceCenterId, workPlaceId, jobGuid, comment, suspendTime);
        }
        
        public Customer ResumeSuspendedJob(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid) {
            return base.Channel.ResumeSuspendedJob(organisationGuid, serviceCenterId, workPlaceId, jobGuid);
        }
        
        public void CompleteJob(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid) {
            base.Channel.CompleteJob(organisationGuid, serviceCenterId, workPlaceId, jobGuid);
        }
        
        public void DropJob(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, string comment) {
            base.Channel.DropJob(organisationGuid, serviceCenterId, workPlaceId, jobGuid, comment);
        }
        
        public void ChangeJob(string organisationGuid, int serviceCenterId, int workPlaceId, int newServiceId, System.Guid jobGuid) {
            base.Channel.ChangeJob(organisationGuid, serviceCenterId, workPlaceId, newServiceId, jobGuid);
        }
        
        public void ChangeJobAndPop(string organisationGuid, int serviceCenterId, int workPlaceId, int newServiceId, System.Guid jobGuid) {
            base.Channel.ChangeJobAndPop(organisationGuid, serviceCenterId, workPlaceId, newServiceId, jobGuid);
        }
        
        public void RedirectToEmployee(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, int employeeId, bool needComeBack, string comment) {
            base.Channel.RedirectToEmployee(organisationGuid, serviceCenterId, workPlaceId, jobGuid, employeeId, needComeBack, comment);
        }
        
        public void ChangeJobAndRedirectToEmployee(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, int employeeId, bool needComeBack, int newServiceId, string comment) {
            base.Channel.ChangeJobAndRedirectToEmployee(organisationGuid, serviceCenterId, workPlaceId, jobGuid, employeeId, needComeBack, newServiceId, comment);
        }
        
        public void RedirectToWorkPlace(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, int newWorkPlaceId, bool needComeBack, string comment) {
            base.Channel.RedirectToWorkPlace(organisationGuid, serviceCenterId, workPlaceId, jobGuid, newWorkPlaceId, needComeBack, comment);
        }
        
        public void ChangeJobAndRedirectToWorkPlace(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, int newWorkPlaceId, bool needComeBack, int newServiceId, string comment) {
            base.Channel.ChangeJobAndRedirectToWorkPlace(organisationGuid, serviceCenterId, workPlaceId, jobGuid, newWorkPlaceId, needComeBack, newServiceId, comment);
        }
        
        public void SendBackToEmployee(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, string comment) {
            base.Channel.SendBackToEmployee(organisationGuid, serviceCenterId, workPlaceId, jobGuid, comment);
        }
        
        public void ChangeJobAndSendBackToEmployee(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, int newServiceId, string comment) {
            base.Channel.ChangeJobAndSendBackToEmployee(organisationGuid, serviceCenterId, workPlaceId, jobGuid, newServiceId, comment);
        }
        
        public void SendBackToWorkPlace(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, string comment) {
            base.Channel.SendBackToWorkPlace(organisationGuid, serviceCenterId, workPlaceId, jobGuid, comment);
        }
        
        public void ChangeJobAndSendBackToWorkPlace(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, int newServiceId, string comment) {
            base.Channel.ChangeJobAndSendBackToWorkPlace(organisationGuid, serviceCenterId, workPlaceId, jobGuid, newServiceId, comment);
        }
        
        public Job[] GetSuspendedJobs(string organisationGuid, int serviceCenterId, int workPlaceId) {
            return base.Channel.GetSuspendedJobs(organisationGuid, serviceCenterId, workPlaceId);
        }
        
        public Job[] GetAdditionalJobs(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid) {
            return base.Channel.GetAdditionalJobs(organisationGuid, serviceCenterId, workPlaceId, jobGuid);
        }
        
        public WorkPlace[] GetWorkPlaces(string organisationGuid, int serviceCenterId, int workPlaceId, int serviceId, System.Guid jobGuid) {
            return base.Channel.GetWorkPlaces(organisationGuid, serviceCenterId, workPlaceId, serviceId, jobGuid);
        }
        
        public WorkPlace[] GetAllWorkplaces(string organisationGuid, int serviceCenterId) {
            return base.Channel.GetAllWorkplaces(organisationGuid, serviceCenterId);
        }
        
        public QueueState GetQueueState(string organisationGuid, int serviceCenterId, int workPlaceId) {
            return base.Channel.GetQueueState(organisationGuid, serviceCenterId, workPlaceId);
        }
        
        public QueueState GetQueueState2(string organisationGuid, int serviceCenterId, int workPlaceId) {
            return base.Channel.GetQueueState2(organisationGuid, serviceCenterId, workPlaceId);
        }
        
        public RedirectorInfo GetRedirectorInfo(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid) {
            return base.Channel.GetRedirectorInfo(organisationGuid, serviceCenterId, workPlaceId, jobGuid);
        }
        
        public PlaceInfo GetPlaceInfo(string organisationGuid, string domain, string ipAddress, string hostName) {
            return base.Channel.GetPlaceInfo(organisationGuid, domain, ipAddress, hostName);
        }
        
        public WorkPlaceParameters GetParameters(string organisationGuid, int serviceCenterId, int workPlaceId) {
            return base.Channel.GetParameters(organisationGuid, serviceCenterId, workPlaceId);
        }
        
        public WorkPlaceParameters GetParameters2(string organisationGuid, int serviceCenterId, int workPlaceId) {
            return base.Channel.GetParameters2(organisationGuid, serviceCenterId, workPlaceId);
        }
        
        public WorkplaceProperties GetWorkplaceProperties(string organisationGuid, int serviceCenterId, int workPlaceId) {
            return base.Channel.GetWorkplaceProperties(organisationGuid, serviceCenterId, workPlaceId);
        }
        
        public int GetWorkPlaceState(string organisationGuid, int serviceCenterId, int workPlaceId) {
            return base.Channel.GetWorkPlaceState(organisationGuid, serviceCenterId, workPlaceId);
        }
        
        public JobInfo[] GetJobs(string organisationGuid, int serviceCenterId, int workPlaceId) {
            return base.Channel.GetJobs(organisationGuid, serviceCenterId, workPlaceId);
        }
        
        public JobInfo[] GetJobsForCustomerType(string organisationGuid, int serviceCenterId, int workPlaceId, int customerTypeId) {
            return base.Channel.GetJobsForCustomerType(organisationGuid, serviceCenterId, workPlaceId, customerTypeId);
        }
        
        public JobInfo[] GetJobsForWorkplace(string organisationGuid, int serviceCenterId, int workPlaceId, int customerTypeId) {
            return base.Channel.GetJobsForWorkplace(organisationGuid, serviceCenterId, workPlaceId, customerTypeId);
        }
        
        public JobInfo[] GetJobsForEmployee(string organisationGuid, int serviceCenterId, int employeeId, int customerTypeId) {
            return base.Channel.GetJobsForEmployee(organisationGuid, serviceCenterId, employeeId, customerTypeId);
        }
        
        public EmployeeInfo[] GetEmployees(string organisationGuid, int serviceCenterId, int workPlaceId, int serviceId, System.Guid jobGuid) {
            return base.Channel.GetEmployees(organisationGuid, serviceCenterId, workPlaceId, serviceId, jobGuid);
        }
        
        public EmployeeInfo[] GetAllEmployees(string organisationGuid, int serviceCenterId) {
            return base.Channel.GetAllEmployees(organisationGuid, serviceCenterId);
        }
        
        public int GetMaxProcessingTime(string organisationGuid, int serviceCenterId, int workPlaceId, int serviceId) {
            return base.Channel.GetMaxProcessingTime(organisationGuid, serviceCenterId, workPlaceId, serviceId);
        }
        
        public void CheckOrganisationGuid(string organisationGuid) {
            base.Channel.CheckOrganisationGuid(organisationGuid);
        }
        
        public BreakInfo GetBreakInfo(string organisationGuid, int breakTypeId, int LanguageId) {
            return base.Channel.GetBreakInfo(organisationGuid, breakTypeId, LanguageId);
        }
        
        public int[] GetBreakIdList(string organisationGuid) {
            return base.Channel.GetBreakIdList(organisationGuid);
        }
        
        public PayJobInfo GetPayJobInfo(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid) {
            return base.Channel.GetPayJobInfo(organisationGuid, serviceCenterId, workPlaceId, jobGuid);
        }
        
        public void SetPlaceInfo(string organisationGuid, int serviceCenterId, int workPlaceId, string addInfo) {
            base.Channel.SetPlaceInfo(organisationGuid, serviceCenterId, workPlaceId, addInfo);
        }
        
        public CustomerType[] GetCustomerTypes(string organisationGuid, int serviceCenterId, int workPlaceId) {
            return base.Channel.GetCustomerTypes(organisationGuid, serviceCenterId, workPlaceId);
        }
        
        public LanguageInfo[] GetLanguages(string organisationGuid, int serviceCenterId, int workPlaceId) {
            return base.Channel.GetLanguages(organisationGuid, serviceCenterId, workPlaceId);
        }
        
        public System.Guid GetOrgGuidByName(string organisationName) {
            return base.Channel.GetOrgGuidByName(organisationName);
        }
        
        public Job[] GetCustomerList(string organisationGuid, int serviceCenterId, int workPlaceId) {
            return base.Channel.GetCustomerList(organisationGuid, serviceCenterId, workPlaceId);
        }
        
        public Customer GetParticularCustomer(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid) {
            return base.Channel.GetParticularCustomer(organisationGuid, serviceCenterId, workPlaceId, jobGuid);
        }
        
        public Employee LoginAD(string organisationGuid, int serviceCenterId, int workPlaceId, string userLogin, string firstName, string lastName, string initialName, int postId) {
            return base.Channel.LoginAD(organisationGuid, serviceCenterId, workPlaceId, userLogin, firstName, lastName, initialName, postId);
        }
    }
}
