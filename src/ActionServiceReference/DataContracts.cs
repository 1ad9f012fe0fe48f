/*
 * Data contracts exchanged with the service through WCF. Each class is a set of auto-properties
 * marked DataMember, so DataContractSerializer reads and writes them by property name, and
 * Customer.Clone is the only method. No member sets Order, so members go on the wire in
 * alphabetical order. No member sets IsRequired, so a member missing from a message is left at its
 * default of 0, false, null or Guid.Empty. Renaming a property therefore changes the message,
 * while reordering the declarations does not.
 */
namespace ClerkLibrary.ActionServiceReference {
    using System;
    using System.Runtime.Serialization;
    
    
    [DataContract]
    public class Employee {
        
        [DataMember]
        public int EmployeeId { get; set; }
        
        [DataMember]
        public string FirstName { get; set; }
        
        [DataMember]
        public string LastName { get; set; }
        
        [DataMember]
        public int PostId { get; set; }
    }
    
    /// <summary>
    /// Customer carries the same job fields as Job (JobGuid, ServiceId, ServiceName, ReceiptLetter
    /// and ReceiptNumber) plus the customer's own details; the job's comment is JobComment here but
    /// Comment in Job.
    /// </summary>
    [DataContract]
    public class Customer {
        
        [DataMember]
        public Guid JobGuid { get; set; }
        
        [DataMember]
        public string JobComment { get; set; }
        
        [DataMember]
        public int ServiceId { get; set; }
        
        [DataMember]
        public string ServiceName { get; set; }
        
        [DataMember]
        public int CustomerTypeId { get; set; }
        
        [DataMember]
        public string CustomerTypeDescription { get; set; }
        
        [DataMember]
        public string CustomerName { get; set; }
        
        [DataMember]
        public string CustomerPhone { get; set; }
        
        [DataMember]
        public string CustomerEmail { get; set; }
        
        [DataMember]
        public string CustomerInfo { get; set; }
        
        [DataMember]
        public string DocumentNum { get; set; }
        
        [DataMember]
        public string ReceiptLetter { get; set; }
        
        [DataMember]
        public int ReceiptNumber { get; set; }
        
        [DataMember]
        public bool NeedComeBack { get; set; }
        
        [DataMember]
        public int RegTypeId { get; set; }
        
        /// <summary>
        /// A shallow copy: every member is a value or an immutable string.
        /// </summary>
        public Customer Clone() {
            return (Customer)this.MemberwiseClone();
        }
    }
    
    /// <summary>
    /// Job and JobInfo share ServiceId, ServiceName, CanProcess and SortWeight; Job adds the job's
    /// Guid, its receipt fields and its comment.
    /// </summary>
    [DataContract]
    public class Job {
        
        [DataMember]
        public Guid JobGuid { get; set; }
        
        [DataMember]
        public int ServiceId { get; set; }
        
        [DataMember]
        public string ServiceName { get; set; }
        
        [DataMember]
        public string ReceiptLetter { get; set; }
        
        [DataMember]
        public int ReceiptNumber { get; set; }
        
        [DataMember]
        public string Comment { get; set; }
        
        [DataMember]
        public bool CanProcess { get; set; }
        
        [DataMember]
        public int SortWeight { get; set; }
    }
    
    [DataContract]
    public class JobInfo {
        
        [DataMember]
        public int ServiceId { get; set; }
        
        [DataMember]
        public string ServiceName { get; set; }
        
        [DataMember]
        public bool CanProcess { get; set; }
        
        [DataMember]
        public int SortWeight { get; set; }
    }
    
    /// <summary>
    /// WorkPlace, PlaceInfo and WorkplaceProperties each pair the int WorkPlaceId with
    /// WorkPlaceDisplayNumber, which is a separate string rather than a value derived from the id.
    /// </summary>
    [DataContract]
    public class WorkPlace {
        
        [DataMember]
        public int WorkPlaceId { get; set; }
        
        [DataMember]
        public string WorkPlaceDisplayNumber { get; set; }
    }
    
    /// <summary>
    /// EmployeeInfo keeps one FullName and IsActive for an EmployeeId, where Employee keeps the
    /// split first and last names and a PostId.
    /// </summary>
    [DataContract]
    public class EmployeeInfo {
        
        [DataMember]
        public int EmployeeId { get; set; }
        
        [DataMember]
        public bool IsActive { get; set; }
        
        [DataMember]
        public string FullName { get; set; }
    }
    
    /// <summary>
    /// As a data contract enum it goes on the wire by member name, not by number. Renaming
    /// NoAutoLogin or AutoLogin changes the message, and a value other than 0 or 1 cannot be
    /// serialized.
    /// </summary>
    [DataContract]
    public enum WorkPlaceAutoLoginType {
        
        [EnumMember]
        NoAutoLogin = 0,
        
        [EnumMember]
        AutoLogin = 1,
    }
    
    /// <summary>
    /// Like any member, Roles and PostId are null when the message leaves them out, and nothing
    /// here makes their lengths equal.
    /// </summary>
    [DataContract]
    public class PlaceInfo {
        
        [DataMember]
        public int ServiceCenterId { get; set; }
        
        [DataMember]
        public int WorkPlaceId { get; set; }
        
        [DataMember]
        public string WorkPlaceDisplayNumber { get; set; }
        
        [DataMember]
        public int IsVirtual { get; set; }
        
        /// <summary>
        /// LDAPAuth reuses WorkPlaceAutoLoginType, so its only two values are also NoAutoLogin (0)
        /// and AutoLogin (1).
        /// </summary>
        [DataMember]
        public WorkPlaceAutoLoginType LDAPAuth { get; set; }
        
        [DataMember]
        public WorkPlaceAutoLoginType AutoLogin { get; set; }
        
        [DataMember]
        public string LDAPName { get; set; }
        
        /// <summary>
        /// Directory group names of the queue roles; PostId holds the id of each, at the same index.
        /// </summary>
        [DataMember]
        public string[] Roles { get; set; }
        
        [DataMember]
        public int[] PostId { get; set; }
    }
    
    [DataContract]
    public class WorkPlaceParameters {
        
        /// <summary>
        /// Bit n stands for the ClerkButton whose value is n. A mask of 5 (binary 101) has bits 0
        /// and 2 set, which are AddTask and ChangeTask; EquipmentDialog, value 13, is the bit 8192.
        /// </summary>
        [DataMember]
        public int ButtonMask { get; set; }
        
        [DataMember]
        public int BrkButtonMask { get; set; }
        
        /// <summary>
        /// Compared as an int with WorkingProcessBindType: 0 is Employee and 1 is WorkPlace, and
        /// any other number matches neither.
        /// </summary>
        [DataMember]
        public int BindType { get; set; }
        
        [DataMember]
        public int MaxIdleTime { get; set; }
        
        [DataMember]
        public int CountTimeIdle { get; set; }
        
        [DataMember]
        public int TimeInAlarm { get; set; }
        
        [DataMember]
        public int MaxTimeToStart { get; set; }
        
        [DataMember]
        public int NotificationShowTime { get; set; }
        
        [DataMember]
        public int NotificationInterval { get; set; }
        
        [DataMember]
        public int ReCallCount { get; set; }
        
        [DataMember]
        public int RecallTimeInt { get; set; }
        
        [DataMember]
        public bool ShowNotifications { get; set; }
        
        [DataMember]
        public bool JobAutoStart { get; set; }
        
        [DataMember]
        public bool ReCallAuto { get; set; }
        
        [DataMember]
        public DateTime StopTime { get; set; }
        
        [DataMember]
        public int IsRequireAudioRecordSession { get; set; }
    }
    
    [DataContract]
    public class QueueState {
        
        [DataMember]
        public bool IsAlarm { get; set; }
        
        [DataMember]
        public int TotalCustomers { get; set; }
        
        [DataMember]
        public int TotalJobs { get; set; }
        
        [DataMember]
        public int PersonalJobs { get; set; }
        
        [DataMember]
        public int UncompleteCount { get; set; }
    }
    
    [DataContract]
    public class RedirectorInfo {
        
        [DataMember]
        public int PreviousWorkPlaceId { get; set; }
        
        [DataMember]
        public int PreviousEmployeeId { get; set; }
    }
    
    [DataContract]
    public class BreakInfo {
        
        [DataMember]
        public int BreakTypeId { get; set; }
        
        [DataMember]
        public string BreakTypeDescription { get; set; }
    }
    
    [DataContract]
    public class CustomerType {
        
        [DataMember]
        public int Id { get; set; }
        
        [DataMember]
        public bool IsActive { get; set; }
        
        [DataMember]
        public string Description { get; set; }
    }
    
    [DataContract]
    public class LanguageInfo {
        
        [DataMember]
        public int LanguageId { get; set; }
        
        [DataMember]
        public string Name { get; set; }
    }
    
    [DataContract]
    public class PayJobInfo {
        
        [DataMember]
        public int ExtServiceId { get; set; }
        
        [DataMember]
        public int CityId { get; set; }
        
        /// <summary>
        /// Amount and Commission are double, so their sums are binary floating point and may not
        /// come out to exact hundredths.
        /// </summary>
        [DataMember]
        public double Amount { get; set; }
        
        [DataMember]
        public double Commission { get; set; }
    }
    
    /// <summary>
    /// What the server knows of a workplace, AddInfo being the last text SetPlaceInfo sent.
    /// </summary>
    [DataContract]
    public class WorkplaceProperties {
        
        [DataMember]
        public int WorkPlaceId { get; set; }
        
        [DataMember]
        public string WorkPlaceDisplayNumber { get; set; }
        
        [DataMember]
        public string AddInfo { get; set; }
    }
    
    [DataContract]
    public class ConnectionStatus {
        
        [DataMember]
        public bool IsConnected { get; set; }
        
        [DataMember]
        public string Message { get; set; }
    }
}
