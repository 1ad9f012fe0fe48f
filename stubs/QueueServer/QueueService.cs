// A stand-in for the queue server, for tests and trial runs: it serves IClerkActionsExAd, IPEService
// and IStatusOfEndpoint of src/ActionServiceReference from in-memory state seeded by QueueData.xml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using ClerkLibrary.ActionServiceReference;
using ClerkLibrary.Common.Enums;

namespace QueueServer
{
    public enum JobState { Waiting, Calling, Processing, Suspended, Done, Dropped }

    /// <summary>
    /// One job of a visit. Visit holds the customer data and the receipt that the visit's jobs share.
    /// ForWorkPlace / ForEmployee are set while the job waits for one workplace or employee only.
    /// </summary>
    public class QueueJob
    {
        public Guid Guid = Guid.NewGuid();
        public Customer Visit;
        public int ServiceId, WorkPlaceId, ForWorkPlace, ForEmployee, RegTypeId, Recalls;
        public long Seq; // the order of arrival, which a job keeps when it waits again
        public JobState State;
        public DateTime? WaitUntil;
        public string Comment;
        public bool NeedComeBack;
        public RedirectorInfo From;
    }

    public class Place
    {
        public XElement Data, Employee;
        public WorkPlaceState State;
        public string AddInfo;
        public int Id { get { return (int)Data.Attribute("Id"); } }
    }

    public class PosTransaction
    {
        public int ServiceCenterId, WorkPlaceId, EmployeeId, PayEventId, ExtServiceId;
        public string IpAddress, HostName, RetCode, RetCodeMessage, CustomerName, CustomerINN, PaymentParams, ReturnParams;
        public Guid JobGuid;
        public double Amount, Commission;
    }

    // Mono sends a FaultException thrown here as an internal fault: the exception details carry its message.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single, IncludeExceptionDetailInFaults = true)]
    public class QueueService : IClerkActionsExAd, IPEService, IStatusOfEndpoint
    {
        private readonly string _dataFile;
        private XElement _data;
        private int _lastNumber;
        private long _seq;
        public Dictionary<int, Place> Places { get; private set; }
        public List<QueueJob> Jobs { get; private set; }
        public List<PosTransaction> PosTransactions { get; private set; }

        public QueueService(string dataFile)
        {
            _dataFile = dataFile;
            Reset();
        }

        /// <summary>Drops all state and seeds it again from the data file.</summary>
        public void Reset()
        {
            _data = XElement.Load(_dataFile);
            Places = _data.Elements("WorkPlace").Select(x => new Place { Data = x }).ToDictionary(p => p.Id);
            Jobs = new List<QueueJob>();
            PosTransactions = new List<PosTransaction>();
            _lastNumber = 0;
            _seq = 0;
            foreach (var v in _data.Elements("Visit"))
                NewVisit(Ids(v, "Services"), (int)v.Attribute("CustomerTypeId"), (string)v.Attribute("Name"), (string)v.Attribute("Phone"), (string)v.Attribute("Email"), null, null);
        }

        public bool IsOrganisation(string guid)
        {
            Guid g;
            return Guid.TryParse(guid ?? "", out g) && g == (Guid)_data.Attribute("Guid");
        }

        #region State helpers

        private static int[] Ids(XElement x, string name)
        {
            return ((string)x.Attribute(name) ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
        }

        private static int I(XElement x, string name) { return (int?)x.Attribute(name) ?? 0; }

        private static FaultException NotFound(string what, object key)
        {
            return new FaultException(string.Format("Не найдено: {0} {1}.", what, key));
        }

        private XElement Find(string kind, int id)
        {
            return _data.Elements(kind).FirstOrDefault(x => I(x, "Id") == id) ?? throw NotFound(kind, id);
        }

        private void Org(string guid)
        {
            if (!IsOrganisation(guid))
                throw NotFound("организация", guid);
            // A job suspended for a time is back in the queue once its time is up.
            foreach (var j in Jobs.Where(j => j.State == JobState.Suspended && j.WaitUntil <= DateTime.Now))
                Queue(j, 0, 0);
        }

        private Place P(string org, int serviceCenterId, int workPlaceId)
        {
            Org(org);
            Place p;
            if (serviceCenterId != I(_data, "ServiceCenterId") || !Places.TryGetValue(workPlaceId, out p))
                throw NotFound("рабочее место", workPlaceId);
            return p;
        }

        private QueueJob J(Guid jobGuid)
        {
            return Jobs.FirstOrDefault(j => j.Guid == jobGuid) ?? throw NotFound("услуга", jobGuid);
        }

        private static int EmployeeId(Place p) { return p.Employee == null ? 0 : I(p.Employee, "Id"); }

        private bool CanDo(int serviceId, int workPlaceId, int employeeId)
        {
            var s = Find("Service", serviceId);
            return (workPlaceId == 0 || Ids(s, "WorkPlaces").Contains(workPlaceId)) && (employeeId == 0 || Ids(s, "Employees").Contains(employeeId));
        }

        private bool InService(Customer visit)
        {
            return Jobs.Any(o => o.Visit == visit && (o.State == JobState.Calling || o.State == JobState.Processing));
        }

        /// <summary>The jobs waiting that this workplace may take, oldest first.</summary>
        private IEnumerable<QueueJob> Waiting(Place p)
        {
            return Jobs.Where(j => j.State == JobState.Waiting && !InService(j.Visit) &&
                                   (j.ForWorkPlace != 0 ? j.ForWorkPlace == p.Id
                                    : j.ForEmployee != 0 ? j.ForEmployee == EmployeeId(p)
                                    : CanDo(j.ServiceId, p.Id, EmployeeId(p))))
                       .OrderBy(j => j.Seq);
        }

        private QueueJob NewVisit(int[] services, int customerTypeId, string name, string phone, string email, string info, string documentNum)
        {
            Find("CustomerType", customerTypeId);
            var visit = new Customer { CustomerTypeId = customerTypeId, CustomerName = name, CustomerPhone = phone, CustomerEmail = email, CustomerInfo = info, DocumentNum = documentNum,
                                       ReceiptLetter = (string)Find("Service", services[0]).Attribute("Letter"), ReceiptNumber = ++_lastNumber };
            foreach (int s in services)
                Jobs.Add(new QueueJob { Visit = visit, ServiceId = (int)Find("Service", s).Attribute("Id"), Seq = ++_seq });
            return Jobs.First(j => j.Visit == visit);
        }

        /// <summary>Moves the job to the state at this workplace; the workplace is Calling or Processing with it, otherwise Idle.</summary>
        private void Set(Place p, QueueJob j, JobState state)
        {
            j.State = state;
            j.WorkPlaceId = p.Id;
            j.ForWorkPlace = j.ForEmployee = 0;
            p.State = state == JobState.Calling ? WorkPlaceState.Calling : state == JobState.Processing ? WorkPlaceState.Processing : WorkPlaceState.Idle;
        }

        private void Queue(QueueJob j, int forWorkPlace, int forEmployee)
        {
            j.State = JobState.Waiting;
            j.WaitUntil = null;
            j.ForWorkPlace = forWorkPlace;
            j.ForEmployee = forEmployee;
        }

        private void ChangeService(QueueJob j, int newServiceId)
        {
            if (newServiceId != 0)
                j.ServiceId = (int)Find("Service", newServiceId).Attribute("Id");
        }

        private Customer C(QueueJob j)
        {
            var c = j.Visit.Clone();
            c.JobGuid = j.Guid;
            c.JobComment = j.Comment;
            c.ServiceId = j.ServiceId;
            c.ServiceName = (string)Find("Service", j.ServiceId).Attribute("Name");
            c.CustomerTypeDescription = (string)Find("CustomerType", c.CustomerTypeId).Attribute("Description");
            c.NeedComeBack = j.NeedComeBack;
            c.RegTypeId = j.RegTypeId;
            return c;
        }

        private Job[] ToJobs(IEnumerable<QueueJob> jobs, Place p)
        {
            return jobs.Select(j => new Job { JobGuid = j.Guid, ServiceId = j.ServiceId, ServiceName = (string)Find("Service", j.ServiceId).Attribute("Name"),
                                              ReceiptLetter = j.Visit.ReceiptLetter, ReceiptNumber = j.Visit.ReceiptNumber, Comment = j.Comment,
                                              CanProcess = CanDo(j.ServiceId, p.Id, EmployeeId(p)), SortWeight = I(Find("Service", j.ServiceId), "SortWeight") }).ToArray();
        }

        private JobInfo[] Infos(int customerTypeId, int workPlaceId, int employeeId)
        {
            return _data.Elements("Service").Where(s => customerTypeId == 0 || Ids(s, "CustomerTypes").Contains(customerTypeId))
                        .Select(s => new JobInfo { ServiceId = I(s, "Id"), ServiceName = (string)s.Attribute("Name"), SortWeight = I(s, "SortWeight"),
                                                   CanProcess = CanDo(I(s, "Id"), workPlaceId, employeeId) }).ToArray();
        }

        private EmployeeInfo[] Employees(Func<XElement, bool> filter)
        {
            return _data.Elements("Employee").Where(filter).Select(e => new EmployeeInfo { EmployeeId = I(e, "Id"),
                FullName = (string)e.Attribute("LastName") + " " + (string)e.Attribute("FirstName"), IsActive = Places.Values.Any(p => p.Employee == e) }).ToArray();
        }

        private Employee Bind(Place p, XElement e, string login)
        {
            if (e == null)
                throw NotFound("сотрудник", login);
            p.Employee = e;
            p.State = WorkPlaceState.Idle;
            return new Employee { EmployeeId = I(e, "Id"), FirstName = (string)e.Attribute("FirstName"), LastName = (string)e.Attribute("LastName"), PostId = I(e, "PostId") };
        }

        private void Off(string org, int serviceCenterId, int workPlaceId)
        {
            var p = P(org, serviceCenterId, workPlaceId);
            p.Employee = null;
            p.State = WorkPlaceState.LoggedOff;
        }

        private void Redirect(string org, int serviceCenterId, int workPlaceId, Guid jobGuid, int toWorkPlace, int toEmployee, bool needComeBack, int newServiceId, string comment)
        {
            var p = P(org, serviceCenterId, workPlaceId);
            var j = J(jobGuid);
            if (toWorkPlace != 0) P(org, serviceCenterId, toWorkPlace); else Find("Employee", toEmployee);
            ChangeService(j, newServiceId);
            j.From = new RedirectorInfo { PreviousWorkPlaceId = p.Id, PreviousEmployeeId = EmployeeId(p) };
            j.NeedComeBack = needComeBack;
            j.RegTypeId = toEmployee != 0 ? 9 : 0;
            j.Comment = comment;
            Set(p, j, JobState.Waiting);
            Queue(j, toWorkPlace, toEmployee);
        }

        private void SendBack(string org, int serviceCenterId, int workPlaceId, Guid jobGuid, bool toEmployee, int newServiceId, string comment)
        {
            var p = P(org, serviceCenterId, workPlaceId);
            var j = J(jobGuid);
            if (j.From == null)
                throw NotFound("перенаправление услуги", jobGuid);
            ChangeService(j, newServiceId);
            j.NeedComeBack = false;
            j.RegTypeId = 0;
            j.Comment = comment;
            Set(p, j, JobState.Waiting);
            Queue(j, toEmployee ? 0 : j.From.PreviousWorkPlaceId, toEmployee ? j.From.PreviousEmployeeId : 0);
        }

        #endregion

        #region IClerkActionsExAd

        public Employee Login(string org, int serviceCenterId, int workPlaceId, string userLogin, string userPassword)
        {
            return Bind(P(org, serviceCenterId, workPlaceId), _data.Elements("Employee").FirstOrDefault(e => (string)e.Attribute("Login") == userLogin && (string)e.Attribute("Password") == userPassword), userLogin);
        }

        public Employee LoginAD(string org, int serviceCenterId, int workPlaceId, string userLogin, string firstName, string lastName, string initialName, int postId)
        {
            return Bind(P(org, serviceCenterId, workPlaceId), _data.Elements("Employee").FirstOrDefault(e => string.Equals((string)e.Attribute("Login"), userLogin, StringComparison.OrdinalIgnoreCase)), userLogin);
        }

        public void Logoff(string org, int serviceCenterId, int workPlaceId) { Off(org, serviceCenterId, workPlaceId); }
        public void Disconnect(string org, int serviceCenterId, int workPlaceId) { Off(org, serviceCenterId, workPlaceId); }
        public void DisconnectByAlarm(string org, int serviceCenterId, int workPlaceId) { Off(org, serviceCenterId, workPlaceId); }

        public void BreakStart(string org, int serviceCenterId, int workPlaceId, int breakTypeId)
        {
            var p = P(org, serviceCenterId, workPlaceId);
            Find("Break", breakTypeId);
            p.State = WorkPlaceState.Break;
        }

        public void BreakComplete(string org, int serviceCenterId, int workPlaceId)
        {
            P(org, serviceCenterId, workPlaceId).State = WorkPlaceState.Idle;
        }

        public Customer GetCustomer(string org, int serviceCenterId, int workPlaceId)
        {
            var p = P(org, serviceCenterId, workPlaceId);
            var j = Waiting(p).FirstOrDefault();
            if (j == null)
                return null;
            Set(p, j, JobState.Calling);
            return C(j);
        }

        public Customer AddCustomer(string org, int serviceCenterId, int workPlaceId, int serviceId, int customerTypeId, int languageId, string phone, string email, string name, string info, string documentNum)
        {
            var p = P(org, serviceCenterId, workPlaceId);
            Find("Language", languageId);
            var j = NewVisit(new[] { serviceId }, customerTypeId, name, phone, email, info, documentNum);
            Set(p, j, JobState.Calling);
            return C(j);
        }

        public void UpdateCustomer(string org, int serviceCenterId, int workPlaceId, Guid jobGuid, string phone, string email, string name, string info, string documentNum, string passport, int inn, int edrpou, string address, DateTime birthDate, string driverLic)
        {
            P(org, serviceCenterId, workPlaceId);
            var c = J(jobGuid).Visit;
            c.CustomerPhone = phone;
            c.CustomerEmail = email;
            c.CustomerName = name;
            c.CustomerInfo = info;
            c.DocumentNum = documentNum;
        }

        public void WakeUpCustomer(string org, int serviceCenterId, int workPlaceId, Guid jobGuid)
        {
            P(org, serviceCenterId, workPlaceId);
            J(jobGuid).Recalls++;
        }

        public void DropCustomer(string org, int serviceCenterId, int workPlaceId, Guid jobGuid, string comment)
        {
            var p = P(org, serviceCenterId, workPlaceId);
            var visit = J(jobGuid).Visit;
            foreach (var j in Jobs.Where(j => j.Visit == visit && j.State != JobState.Done))
            {
                Set(p, j, JobState.Dropped);
                j.Comment = comment;
            }
        }

        public Customer[] GetQueueCustomers(string org, int serviceCenterId, int workPlaceId)
        {
            return Waiting(P(org, serviceCenterId, workPlaceId)).GroupBy(j => j.Visit).Select(g => C(g.First())).ToArray();
        }

        public Customer CallCustomerFromQueue(string org, int serviceCenterId, int workPlaceId, Guid jobGuid)
        {
            var j = J(jobGuid);
            Set(P(org, serviceCenterId, workPlaceId), j, JobState.Processing);
            return C(j);
        }

        /// <summary>The new job is served at once; the current one waits among the visit's additional jobs.</summary>
        public Guid AddJob(string org, int serviceCenterId, int workPlaceId, Guid jobGuid, int serviceId)
        {
            var p = P(org, serviceCenterId, workPlaceId);
            var j = J(jobGuid);
            var added = new QueueJob { Visit = j.Visit, ServiceId = (int)Find("Service", serviceId).Attribute("Id"), Seq = ++_seq };
            Jobs.Add(added);
            Set(p, j, JobState.Waiting);
            Set(p, added, JobState.Processing);
            return added.Guid;
        }

        public void StartJob(string org, int serviceCenterId, int workPlaceId, Guid jobGuid)
        {
            Set(P(org, serviceCenterId, workPlaceId), J(jobGuid), JobState.Processing);
        }

        public void StartNextJob(string org, int serviceCenterId, int workPlaceId, Guid jobGuid, Guid nextJobGuid)
        {
            var p = P(org, serviceCenterId, workPlaceId);
            var next = J(nextJobGuid);
            Set(p, J(jobGuid), JobState.Done);
            Set(p, next, JobState.Processing);
        }

        public void SuspendJob(string org, int serviceCenterId, int workPlaceId, Guid jobGuid, string comment)
        {
            var j = J(jobGuid);
            Set(P(org, serviceCenterId, workPlaceId), j, JobState.Suspended);
            j.Comment = comment;
        }

        public void SuspendJobForTime(string org, int serviceCenterId, int workPlaceId, Guid jobGuid, string comment, int suspendTime)
        {
            SuspendJob(org, serviceCenterId, workPlaceId, jobGuid, comment);
            J(jobGuid).WaitUntil = DateTime.Now.AddSeconds(suspendTime);
        }

        public Customer ResumeSuspendedJob(string org, int serviceCenterId, int workPlaceId, Guid jobGuid)
        {
            var j = J(jobGuid);
            Set(P(org, serviceCenterId, workPlaceId), j, JobState.Processing);
            j.WaitUntil = null;
            return C(j);
        }

        public void CompleteJob(string org, int serviceCenterId, int workPlaceId, Guid jobGuid)
        {
            Set(P(org, serviceCenterId, workPlaceId), J(jobGuid), JobState.Done);
        }

        public void DropJob(string org, int serviceCenterId, int workPlaceId, Guid jobGuid, string comment)
        {
            var j = J(jobGuid);
            Set(P(org, serviceCenterId, workPlaceId), j, JobState.Dropped);
            j.Comment = comment;
        }

        public void ChangeJob(string org, int serviceCenterId, int workPlaceId, int newServiceId, Guid jobGuid)
        {
            P(org, serviceCenterId, workPlaceId);
            ChangeService(J(jobGuid), newServiceId);
        }

        public void ChangeJobAndPop(string org, int serviceCenterId, int workPlaceId, int newServiceId, Guid jobGuid)
        {
            var j = J(jobGuid);
            ChangeService(j, newServiceId);
            Set(P(org, serviceCenterId, workPlaceId), j, JobState.Waiting);
            Queue(j, 0, 0);
        }

        public void RedirectToEmployee(string org, int serviceCenterId, int workPlaceId, Guid jobGuid, int employeeId, bool needComeBack, string comment)
        {
            Redirect(org, serviceCenterId, workPlaceId, jobGuid, 0, employeeId, needComeBack, 0, comment);
        }

        public void ChangeJobAndRedirectToEmployee(string org, int serviceCenterId, int workPlaceId, Guid jobGuid, int employeeId, bool needComeBack, int newServiceId, string comment)
        {
            Redirect(org, serviceCenterId, workPlaceId, jobGuid, 0, employeeId, needComeBack, newServiceId, comment);
        }

        public void RedirectToWorkPlace(string org, int serviceCenterId, int workPlaceId, Guid jobGuid, int newWorkPlaceId, bool needComeBack, string comment)
        {
            Redirect(org, serviceCenterId, workPlaceId, jobGuid, newWorkPlaceId, 0, needComeBack, 0, comment);
        }

        public void ChangeJobAndRedirectToWorkPlace(string org, int serviceCenterId, int workPlaceId, Guid jobGuid, int newWorkPlaceId, bool needComeBack, int newServiceId, string comment)
        {
            Redirect(org, serviceCenterId, workPlaceId, jobGuid, newWorkPlaceId, 0, needComeBack, newServiceId, comment);
        }

        public void SendBackToEmployee(string org, int serviceCenterId, int workPlaceId, Guid jobGuid, string comment)
        {
            SendBack(org, serviceCenterId, workPlaceId, jobGuid, true, 0, comment);
        }

        public void ChangeJobAndSendBackToEmployee(string org, int serviceCenterId, int workPlaceId, Guid jobGuid, int newServiceId, string comment)
        {
            SendBack(org, serviceCenterId, workPlaceId, jobGuid, true, newServiceId, comment);
        }

        public void SendBackToWorkPlace(string org, int serviceCenterId, int workPlaceId, Guid jobGuid, string comment)
        {
            SendBack(org, serviceCenterId, workPlaceId, jobGuid, false, 0, comment);
        }

        public void ChangeJobAndSendBackToWorkPlace(string org, int serviceCenterId, int workPlaceId, Guid jobGuid, int newServiceId, string comment)
        {
            SendBack(org, serviceCenterId, workPlaceId, jobGuid, false, newServiceId, comment);
        }

        public Job[] GetSuspendedJobs(string org, int serviceCenterId, int workPlaceId)
        {
            var p = P(org, serviceCenterId, workPlaceId);
            return ToJobs(Jobs.Where(j => j.State == JobState.Suspended && j.WorkPlaceId == p.Id), p);
        }

        public Job[] GetAdditionalJobs(string org, int serviceCenterId, int workPlaceId, Guid jobGuid)
        {
            var p = P(org, serviceCenterId, workPlaceId);
            var current = J(jobGuid);
            return ToJobs(Jobs.Where(j => j.Visit == current.Visit && j != current && j.State == JobState.Waiting), p);
        }

        public WorkPlace[] GetWorkPlaces(string org, int serviceCenterId, int workPlaceId, int serviceId, Guid jobGuid)
        {
            P(org, serviceCenterId, workPlaceId);
            return Places.Values.Where(p => CanDo(serviceId, p.Id, 0)).Select(p => new WorkPlace { WorkPlaceId = p.Id, WorkPlaceDisplayNumber = (string)p.Data.Attribute("Number") }).ToArray();
        }

        public WorkPlace[] GetAllWorkplaces(string org, int serviceCenterId)
        {
            Org(org);
            return Places.Values.Select(p => new WorkPlace { WorkPlaceId = p.Id, WorkPlaceDisplayNumber = (string)p.Data.Attribute("Number") }).ToArray();
        }

        public QueueState GetQueueState(string org, int serviceCenterId, int workPlaceId) { return GetQueueState2(org, serviceCenterId, workPlaceId); }

        public QueueState GetQueueState2(string org, int serviceCenterId, int workPlaceId)
        {
            var p = P(org, serviceCenterId, workPlaceId);
            int customers = Waiting(p).Select(j => j.Visit).Distinct().Count();
            return new QueueState
            {
                TotalCustomers = customers,
                IsAlarm = customers >= I(_data, "AlarmWaiting"),
                TotalJobs = Jobs.Count(j => j.State == JobState.Waiting),
                PersonalJobs = Jobs.Count(j => j.State == JobState.Waiting && (j.ForWorkPlace == p.Id || j.ForEmployee != 0 && j.ForEmployee == EmployeeId(p))),
                UncompleteCount = Jobs.Count(j => j.WorkPlaceId == p.Id && (j.State == JobState.Calling || j.State == JobState.Processing))
            };
        }

        public RedirectorInfo GetRedirectorInfo(string org, int serviceCenterId, int workPlaceId, Guid jobGuid)
        {
            P(org, serviceCenterId, workPlaceId);
            return J(jobGuid).From;
        }

        public PlaceInfo GetPlaceInfo(string org, string domain, string ipAddress, string hostName)
        {
            Org(org);
            var p = Places.Values.FirstOrDefault(x => string.Equals((string)x.Data.Attribute("Host"), hostName, StringComparison.OrdinalIgnoreCase))
                    ?? Places.Values.FirstOrDefault(x => (string)x.Data.Attribute("Ip") == ipAddress) ?? throw NotFound("рабочее место", hostName + " / " + ipAddress);
            var roles = _data.Elements("Role").ToArray();
            return new PlaceInfo { ServiceCenterId = I(_data, "ServiceCenterId"), WorkPlaceId = p.Id, WorkPlaceDisplayNumber = (string)p.Data.Attribute("Number"),
                                   IsVirtual = I(p.Data, "IsVirtual"), LDAPAuth = (WorkPlaceAutoLoginType)I(p.Data, "LdapAuth"), AutoLogin = (WorkPlaceAutoLoginType)I(p.Data, "AutoLogin"),
                                   LDAPName = (string)p.Data.Attribute("LdapName") ?? "", Roles = roles.Select(r => (string)r.Attribute("Name")).ToArray(), PostId = roles.Select(r => I(r, "PostId")).ToArray() };
        }

        public WorkPlaceParameters GetParameters(string org, int serviceCenterId, int workPlaceId) { return GetParameters2(org, serviceCenterId, workPlaceId); }

        public WorkPlaceParameters GetParameters2(string org, int serviceCenterId, int workPlaceId)
        {
            P(org, serviceCenterId, workPlaceId);
            var parameters = new WorkPlaceParameters();
            foreach (var a in _data.Element("Parameters").Attributes())
            {
                var property = typeof(WorkPlaceParameters).GetProperty(a.Name.LocalName);
                property.SetValue(parameters, Convert.ChangeType(a.Value, property.PropertyType, CultureInfo.InvariantCulture));
            }
            return parameters;
        }

        public WorkplaceProperties GetWorkplaceProperties(string org, int serviceCenterId, int workPlaceId)
        {
            var p = P(org, serviceCenterId, workPlaceId);
            return new WorkplaceProperties { WorkPlaceId = p.Id, WorkPlaceDisplayNumber = (string)p.Data.Attribute("Number"), AddInfo = p.AddInfo };
        }

        public int GetWorkPlaceState(string org, int serviceCenterId, int workPlaceId)
        {
            return (int)P(org, serviceCenterId, workPlaceId).State;
        }

        public JobInfo[] GetJobs(string org, int serviceCenterId, int workPlaceId)
        {
            return GetJobsForCustomerType(org, serviceCenterId, workPlaceId, 0);
        }

        public JobInfo[] GetJobsForCustomerType(string org, int serviceCenterId, int workPlaceId, int customerTypeId)
        {
            var p = P(org, serviceCenterId, workPlaceId);
            return Infos(customerTypeId, p.Id, EmployeeId(p));
        }

        public JobInfo[] GetJobsForWorkplace(string org, int serviceCenterId, int workPlaceId, int customerTypeId)
        {
            return Infos(customerTypeId, P(org, serviceCenterId, workPlaceId).Id, 0);
        }

        public JobInfo[] GetJobsForEmployee(string org, int serviceCenterId, int employeeId, int customerTypeId)
        {
            Org(org);
            return Infos(customerTypeId, 0, I(Find("Employee", employeeId), "Id"));
        }

        public EmployeeInfo[] GetEmployees(string org, int serviceCenterId, int workPlaceId, int serviceId, Guid jobGuid)
        {
            P(org, serviceCenterId, workPlaceId);
            return Employees(e => CanDo(serviceId, 0, I(e, "Id")));
        }

        public EmployeeInfo[] GetAllEmployees(string org, int serviceCenterId)
        {
            Org(org);
            return Employees(e => true);
        }

        public int GetMaxProcessingTime(string org, int serviceCenterId, int workPlaceId, int serviceId)
        {
            P(org, serviceCenterId, workPlaceId);
            return I(Find("Service", serviceId), "MaxTime");
        }

        public void CheckOrganisationGuid(string org) { Org(org); }

        public BreakInfo GetBreakInfo(string org, int breakTypeId, int LanguageId)
        {
            Org(org);
            return new BreakInfo { BreakTypeId = breakTypeId, BreakTypeDescription = (string)Find("Break", breakTypeId).Attribute("Description") };
        }

        public int[] GetBreakIdList(string org)
        {
            Org(org);
            return _data.Elements("Break").Select(b => I(b, "Id")).ToArray();
        }

        public PayJobInfo GetPayJobInfo(string org, int serviceCenterId, int workPlaceId, Guid jobGuid)
        {
            P(org, serviceCenterId, workPlaceId);
            var s = Find("Service", J(jobGuid).ServiceId);
            return new PayJobInfo { ExtServiceId = I(s, "ExtServiceId"), CityId = I(_data, "CityId"), Amount = (double?)s.Attribute("Amount") ?? 0, Commission = (double?)s.Attribute("Commission") ?? 0 };
        }

        public void SetPlaceInfo(string org, int serviceCenterId, int workPlaceId, string addInfo)
        {
            P(org, serviceCenterId, workPlaceId).AddInfo = addInfo;
        }

        public CustomerType[] GetCustomerTypes(string org, int serviceCenterId, int workPlaceId)
        {
            P(org, serviceCenterId, workPlaceId);
            return _data.Elements("CustomerType").Select(t => new CustomerType { Id = I(t, "Id"), Description = (string)t.Attribute("Description"), IsActive = (bool)t.Attribute("IsActive") }).ToArray();
        }

        public LanguageInfo[] GetLanguages(string org, int serviceCenterId, int workPlaceId)
        {
            P(org, serviceCenterId, workPlaceId);
            return _data.Elements("Language").Select(l => new LanguageInfo { LanguageId = I(l, "Id"), Name = (string)l.Attribute("Name") }).ToArray();
        }

        public Guid GetOrgGuidByName(string organisationName)
        {
            if (!string.Equals((string)_data.Attribute("Name"), organisationName, StringComparison.OrdinalIgnoreCase))
                throw NotFound("организация", organisationName);
            return (Guid)_data.Attribute("Guid");
        }

        /// <summary>All jobs waiting in the centre; CanProcess tells whether this workplace can serve them.</summary>
        public Job[] GetCustomerList(string org, int serviceCenterId, int workPlaceId)
        {
            return ToJobs(Jobs.Where(j => j.State == JobState.Waiting).OrderBy(j => j.Seq), P(org, serviceCenterId, workPlaceId));
        }

        public Customer GetParticularCustomer(string org, int serviceCenterId, int workPlaceId, Guid jobGuid)
        {
            P(org, serviceCenterId, workPlaceId);
            return C(J(jobGuid));
        }

        #endregion

        #region IPEService

        public void SendPosTransactionInfo(Guid org, int serviceCenterId, int workPlaceId, Guid jobGuid, int payEventId, string retCode, string retCodeMessage, int extServiceId, string customerName, string customerINN, double amount, double commission, string paymentParams, string returnParams)
        {
            P(org.ToString(), serviceCenterId, workPlaceId);
            PosTransactions.Add(new PosTransaction { ServiceCenterId = serviceCenterId, WorkPlaceId = workPlaceId, JobGuid = jobGuid, PayEventId = payEventId, RetCode = retCode, RetCodeMessage = retCodeMessage,
                                                     ExtServiceId = extServiceId, CustomerName = customerName, CustomerINN = customerINN, Amount = amount, Commission = commission, PaymentParams = paymentParams, ReturnParams = returnParams });
        }

        public void SendAdminPosTransactionInfo(Guid org, int serviceCenterId, int employeeId, string ipAddress, string hostName, Guid jobGuid, int payEventId, string retCode, string retCodeMessage, int extServiceId, string customerName, string customerINN, double amount, double commission, string paymentParams, string returnParams)
        {
            Org(org.ToString());
            Find("Employee", employeeId);
            PosTransactions.Add(new PosTransaction { ServiceCenterId = serviceCenterId, EmployeeId = employeeId, IpAddress = ipAddress, HostName = hostName, JobGuid = jobGuid, PayEventId = payEventId, RetCode = retCode, RetCodeMessage = retCodeMessage,
                                                     ExtServiceId = extServiceId, CustomerName = customerName, CustomerINN = customerINN, Amount = amount, Commission = commission, PaymentParams = paymentParams, ReturnParams = returnParams });
        }

        #endregion

        #region IStatusOfEndpoint

        public ConnectionStatus CheckConnection()
        {
            return new ConnectionStatus { IsConnected = true, Message = string.Format("Рабочих мест в системе: {0}, услуг в очереди: {1}.",
                                                                                      Places.Values.Count(p => p.State != WorkPlaceState.LoggedOff), Jobs.Count(j => j.State == JobState.Waiting)) };
        }

        public ConnectionStatus CheckDatabaseConnection(string org)
        {
            bool known = IsOrganisation(org);
            return new ConnectionStatus { IsConnected = known, Message = known ? (string)_data.Attribute("Name") : "Неизвестная организация." };
        }

        #endregion
    }
}
