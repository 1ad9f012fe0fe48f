namespace ClerkLibrary.ActionServiceReference {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ActionServiceReference.IClerkActionsExAd")]
    public interface IClerkActionsExAd {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/Login", ReplyAction="http://tempuri.org/IClerkActions/LoginResponse")]
        ClerkLibrary.ActionServiceReference.Employee Login(string organisationGuid, int serviceCenterId, int workPlaceId, string userLogin, string userPassword);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/Logoff", ReplyAction="http://tempuri.org/IClerkActions/LogoffResponse")]
        void Logoff(string organisationGuid, int serviceCenterId, int workPlaceId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/Disconnect", ReplyAction="http://tempuri.org/IClerkActions/DisconnectResponse")]
        void Disconnect(string organisationGuid, int serviceCenterId, int workPlaceId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/DisconnectByAlarm", ReplyAction="http://tempuri.org/IClerkActions/DisconnectByAlarmResponse")]
        void DisconnectByAlarm(string organisationGuid, int serviceCenterId, int workPlaceId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/BreakStart", ReplyAction="http://tempuri.org/IClerkActions/BreakStartResponse")]
        void BreakStart(string organisationGuid, int serviceCenterId, int workPlaceId, int breakTypeId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/BreakComplete", ReplyAction="http://tempuri.org/IClerkActions/BreakCompleteResponse")]
        void BreakComplete(string organisationGuid, int serviceCenterId, int workPlaceId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetCustomer", ReplyAction="http://tempuri.org/IClerkActions/GetCustomerResponse")]
        ClerkLibrary.ActionServiceReference.Customer GetCustomer(string organisationGuid, int serviceCenterId, int workPlaceId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/AddCustomer", ReplyAction="http://tempuri.org/IClerkActions/AddCustomerResponse")]
        ClerkLibrary.ActionServiceReference.Customer AddCustomer(string organisationGuid, int serviceCenterId, int workPlaceId, int serviceId, int customerTypeId, int languageId, string phone, string email, string name, string info, string documentNum);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/UpdateCustomer", ReplyAction="http://tempuri.org/IClerkActions/UpdateCustomerResponse")]
        void UpdateCustomer(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, string phone, string email, string name, string info, string documentNum, string passport, int inn, int edrpou, string address, System.DateTime birthDate, string driverLic);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/WakeUpCustomer", ReplyAction="http://tempuri.org/IClerkActions/WakeUpCustomerResponse")]
        void WakeUpCustomer(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/DropCustomer", ReplyAction="http://tempuri.org/IClerkActions/DropCustomerResponse")]
        void DropCustomer(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, string comment);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetQueueCustomers", ReplyAction="http://tempuri.org/IClerkActions/GetQueueCustomersResponse")]
        ClerkLibrary.ActionServiceReference.Customer[] GetQueueCustomers(string organisationGuid, int serviceCenterId, int workPlaceId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/CallCustomerFromQueue", ReplyAction="http://tempuri.org/IClerkActions/CallCustomerFromQueueResponse")]
        ClerkLibrary.ActionServiceReference.Customer CallCustomerFromQueue(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/AddJob", ReplyAction="http://tempuri.org/IClerkActions/AddJobResponse")]
        System.Guid AddJob(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, int serviceId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/StartJob", ReplyAction="http://tempuri.org/IClerkActions/StartJobResponse")]
        void StartJob(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/StartNextJob", ReplyAction="http://tempuri.org/IClerkActions/StartNextJobResponse")]
        void StartNextJob(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, System.Guid nextJobGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/SuspendJob", ReplyAction="http://tempuri.org/IClerkActions/SuspendJobResponse")]
        void SuspendJob(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, string comment);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/SuspendJobForTime", ReplyAction="http://tempuri.org/IClerkActions/SuspendJobForTimeResponse")]
        void SuspendJobForTime(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, string comment, int suspendTime);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/ResumeSuspendedJob", ReplyAction="http://tempuri.org/IClerkActions/ResumeSuspendedJobResponse")]
        ClerkLibrary.ActionServiceReference.Customer ResumeSuspendedJob(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/CompleteJob", ReplyAction="http://tempuri.org/IClerkActions/CompleteJobResponse")]
        void CompleteJob(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/DropJob", ReplyAction="http://tempuri.org/IClerkActions/DropJobResponse")]
        void DropJob(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, string comment);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/ChangeJob", ReplyAction="http://tempuri.org/IClerkActions/ChangeJobResponse")]
        void ChangeJob(string organisationGuid, int serviceCenterId, int workPlaceId, int newServiceId, System.Guid jobGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/ChangeJobAndPop", ReplyAction="http://tempuri.org/IClerkActions/ChangeJobAndPopResponse")]
        void ChangeJobAndPop(string organisationGuid, int serviceCenterId, int workPlaceId, int newServiceId, System.Guid jobGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/RedirectToEmployee", ReplyAction="http://tempuri.org/IClerkActions/RedirectToEmployeeResponse")]
        void RedirectToEmployee(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, int employeeId, bool needComeBack, string comment);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/ChangeJobAndRedirectToEmployee", ReplyAction="http://tempuri.org/IClerkActions/ChangeJobAndRedirectToEmployeeResponse")]
        void ChangeJobAndRedirectToEmployee(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, int employeeId, bool needComeBack, int newServiceId, string comment);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/RedirectToWorkPlace", ReplyAction="http://tempuri.org/IClerkActions/RedirectToWorkPlaceResponse")]
        void RedirectToWorkPlace(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, int newWorkPlaceId, bool needComeBack, string comment);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/ChangeJobAndRedirectToWorkPlace", ReplyAction="http://tempuri.org/IClerkActions/ChangeJobAndRedirectToWorkPlaceResponse")]
        void ChangeJobAndRedirectToWorkPlace(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, int newWorkPlaceId, bool needComeBack, int newServiceId, string comment);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/SendBackToEmployee", ReplyAction="http://tempuri.org/IClerkActions/SendBackToEmployeeResponse")]
        void SendBackToEmployee(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, string comment);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/ChangeJobAndSendBackToEmployee", ReplyAction="http://tempuri.org/IClerkActions/ChangeJobAndSendBackToEmployeeResponse")]
        void ChangeJobAndSendBackToEmployee(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, int newServiceId, string comment);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/SendBackToWorkPlace", ReplyAction="http://tempuri.org/IClerkActions/SendBackToWorkPlaceResponse")]
        void SendBackToWorkPlace(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, string comment);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/ChangeJobAndSendBackToWorkPlace", ReplyAction="http://tempuri.org/IClerkActions/ChangeJobAndSendBackToWorkPlaceResponse")]
        void ChangeJobAndSendBackToWorkPlace(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, int newServiceId, string comment);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetSuspendedJobs", ReplyAction="http://tempuri.org/IClerkActions/GetSuspendedJobsResponse")]
        ClerkLibrary.ActionServiceReference.Job[] GetSuspendedJobs(string organisationGuid, int serviceCenterId, int workPlaceId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetAdditionalJobs", ReplyAction="http://tempuri.org/IClerkActions/GetAdditionalJobsResponse")]
        ClerkLibrary.ActionServiceReference.Job[] GetAdditionalJobs(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetWorkPlaces", ReplyAction="http://tempuri.org/IClerkActions/GetWorkPlacesResponse")]
        ClerkLibrary.ActionServiceReference.WorkPlace[] GetWorkPlaces(string organisationGuid, int serviceCenterId, int workPlaceId, int serviceId, System.Guid jobGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetAllWorkplaces", ReplyAction="http://tempuri.org/IClerkActions/GetAllWorkplacesResponse")]
        ClerkLibrary.ActionServiceReference.WorkPlace[] GetAllWorkplaces(string organisationGuid, int serviceCenterId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetQueueState", ReplyAction="http://tempuri.org/IClerkActions/GetQueueStateResponse")]
        ClerkLibrary.ActionServiceReference.QueueState GetQueueState(string organisationGuid, int serviceCenterId, int workPlaceId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetQueueState2", ReplyAction="http://tempuri.org/IClerkActions/GetQueueState2Response")]
        ClerkLibrary.ActionServiceReference.QueueState GetQueueState2(string organisationGuid, int serviceCenterId, int workPlaceId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetRedirectorInfo", ReplyAction="http://tempuri.org/IClerkActions/GetRedirectorInfoResponse")]
        ClerkLibrary.ActionServiceReference.RedirectorInfo GetRedirectorInfo(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetPlaceInfo", ReplyAction="http://tempuri.org/IClerkActions/GetPlaceInfoResponse")]
        ClerkLibrary.ActionServiceReference.PlaceInfo GetPlaceInfo(string organisationGuid, string domain, string ipAddress, string hostName);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetParameters", ReplyAction="http://tempuri.org/IClerkActions/GetParametersResponse")]
        ClerkLibrary.ActionServiceReference.WorkPlaceParameters GetParameters(string organisationGuid, int serviceCenterId, int workPlaceId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetParameters2", ReplyAction="http://tempuri.org/IClerkActions/GetParameters2Response")]
        ClerkLibrary.ActionServiceReference.WorkPlaceParameters GetParameters2(string organisationGuid, int serviceCenterId, int workPlaceId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetWorkplaceProperties", ReplyAction="http://tempuri.org/IClerkActions/GetWorkplacePropertiesResponse")]
        ClerkLibrary.ActionServiceReference.WorkplaceProperties GetWorkplaceProperties(string organisationGuid, int serviceCenterId, int workPlaceId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetWorkPlaceState", ReplyAction="http://tempuri.org/IClerkActions/GetWorkPlaceStateResponse")]
        int GetWorkPlaceState(string organisationGuid, int serviceCenterId, int workPlaceId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetJobs", ReplyAction="http://tempuri.org/IClerkActions/GetJobsResponse")]
        ClerkLibrary.ActionServiceReference.JobInfo[] GetJobs(string organisationGuid, int serviceCenterId, int workPlaceId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetJobsForCustomerType", ReplyAction="http://tempuri.org/IClerkActions/GetJobsForCustomerTypeResponse")]
        ClerkLibrary.ActionServiceReference.JobInfo[] GetJobsForCustomerType(string organisationGuid, int serviceCenterId, int workPlaceId, int customerTypeId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetJobsForWorkplace", ReplyAction="http://tempuri.org/IClerkActions/GetJobsForWorkplaceResponse")]
        ClerkLibrary.ActionServiceReference.JobInfo[] GetJobsForWorkplace(string organisationGuid, int serviceCenterId, int workPlaceId, int customerTypeId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetJobsForEmployee", ReplyAction="http://tempuri.org/IClerkActions/GetJobsForEmployeeResponse")]
        ClerkLibrary.ActionServiceReference.JobInfo[] GetJobsForEmployee(string organisationGuid, int serviceCenterId, int employeeId, int customerTypeId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetEmployees", ReplyAction="http://tempuri.org/IClerkActions/GetEmployeesResponse")]
        ClerkLibrary.ActionServiceReference.EmployeeInfo[] GetEmployees(string organisationGuid, int serviceCenterId, int workPlaceId, int serviceId, System.Guid jobGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetAllEmployees", ReplyAction="http://tempuri.org/IClerkActions/GetAllEmployeesResponse")]
        ClerkLibrary.ActionServiceReference.EmployeeInfo[] GetAllEmployees(string organisationGuid, int serviceCenterId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetMaxProcessingTime", ReplyAction="http://tempuri.org/IClerkActions/GetMaxProcessingTimeResponse")]
        int GetMaxProcessingTime(string organisationGuid, int serviceCenterId, int workPlaceId, int serviceId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/CheckOrganisationGuid", ReplyAction="http://tempuri.org/IClerkActions/CheckOrganisationGuidResponse")]
        void CheckOrganisationGuid(string organisationGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetBreakInfo", ReplyAction="http://tempuri.org/IClerkActions/GetBreakInfoResponse")]
        ClerkLibrary.ActionServiceReference.BreakInfo GetBreakInfo(string organisationGuid, int breakTypeId, int LanguageId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetBreakIdList", ReplyAction="http://tempuri.org/IClerkActions/GetBreakIdListResponse")]
        int[] GetBreakIdList(string organisationGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetPayJobInfo", ReplyAction="http://tempuri.org/IClerkActions/GetPayJobInfoResponse")]
        ClerkLibrary.ActionServiceReference.PayJobInfo GetPayJobInfo(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/SetPlaceInfo", ReplyAction="http://tempuri.org/IClerkActions/SetPlaceInfoResponse")]
        void SetPlaceInfo(string organisationGuid, int serviceCenterId, int workPlaceId, string addInfo);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetCustomerTypes", ReplyAction="http://tempuri.org/IClerkActions/GetCustomerTypesResponse")]
        ClerkLibrary.ActionServiceReference.CustomerType[] GetCustomerTypes(string organisationGuid, int serviceCenterId, int workPlaceId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActions/GetLanguages", ReplyAction="http://tempuri.org/IClerkActions/GetLanguagesResponse")]
        ClerkLibrary.ActionServiceReference.LanguageInfo[] GetLanguages(string organisationGuid, int serviceCenterId, int workPlaceId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActionsEx/GetOrgGuidByName", ReplyAction="http://tempuri.org/IClerkActionsEx/GetOrgGuidByNameResponse")]
        System.Guid GetOrgGuidByName(string organisationName);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActionsEx/GetCustomerList", ReplyAction="http://tempuri.org/IClerkActionsEx/GetCustomerListResponse")]
        ClerkLibrary.ActionServiceReference.Job[] GetCustomerList(string organisationGuid, int serviceCenterId, int workPlaceId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActionsEx/GetParticularCustomer", ReplyAction="http://tempuri.org/IClerkActionsEx/GetParticularCustomerResponse")]
        ClerkLibrary.ActionServiceReference.Customer GetParticularCustomer(string organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IClerkActionsExAd/LoginAD", ReplyAction="http://tempuri.org/IClerkActionsExAd/LoginADResponse")]
        ClerkLibrary.ActionServiceReference.Employee LoginAD(string organisationGuid, int serviceCenterId, int workPlaceId, string userLogin, string firstName, string lastName, string initialName, int postId);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ActionServiceReference.IPEService")]
    public interface IPEService {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPEService/SendPosTransactionInfo", ReplyAction="http://tempuri.org/IPEService/SendPosTransactionInfoResponse")]
        void SendPosTransactionInfo(System.Guid organisationGuid, int serviceCenterId, int workPlaceId, System.Guid jobGuid, int payEventId, string retCode, string retCodeMessage, int extServiceId, string customerName, string customerINN, double amount, double commission, string paymentParams, string returnParams);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPEService/SendAdminPosTransactionInfo", ReplyAction="http://tempuri.org/IPEService/SendAdminPosTransactionInfoResponse")]
        void SendAdminPosTransactionInfo(System.Guid organisationGuid, int serviceCenterId, int employeeId, string ipAddress, string hostName, System.Guid jobGuid, int payEventId, string retCode, string retCodeMessage, int extServiceId, string customerName, string customerINN, double amount, double commission, string paymentParams, string returnParams);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ActionServiceReference.IStatusOfEndpoint")]
    public interface IStatusOfEndpoint {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStatusOfEndpoint/CheckConnection", ReplyAction="http://tempuri.org/IStatusOfEndpoint/CheckConnectionResponse")]
        ClerkLibrary.ActionServiceReference.ConnectionStatus CheckConnection();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStatusOfEndpoint/CheckDatabaseConnection", ReplyAction="http://tempuri.org/IStatusOfEndpoint/CheckDatabaseConnectionResponse")]
        ClerkLibrary.ActionServiceReference.ConnectionStatus CheckDatabaseConnection(string organisationGuid);
    }
}
