/*
 * Wraps a WCF client proxy for IClerkActionsExAd in a single lazily built instance reached through
 * Instance(). The constructor builds the channel from the library's own .config file but does not
 * open it. Every service method first runs CheckChannel, which tests for a network and opens the
 * channel if needed, then forwards its arguments to the proxy, most of them prefixed by the static
 * organisation guid. CheckOrganisationGuid is the only code that sets that guid, so it must
 * succeed before the calls that carry it. Failures reach the caller as a plain Exception with a
 * fixed message and the original as InnerException, and CloseChannel and some failures drop the
 * instance so that the next Instance() builds a fresh channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.ServiceModel;
using System.Windows;
using ClerkLibrary.ActionServiceReference;
using ClerkLibrary.Properties;

namespace ClerkLibrary.Common
{
    /// <summary>
    /// Holds one channel and one proxy per instance; the constructor is private, so Instance() is
    /// the only way to get an object.
    /// </summary>
    public class ActionService
    {
        /// <summary>
        /// Full path of the config file the channel is built from, e.g. an assembly at X.dll reads
        /// X.dll.config beside it.
        /// </summary>
        private readonly string _pathToConfigFile;

        /// <summary>
        /// Static, so it outlives _instance: after CloseChannel or a failure sets _instance to
        /// null, a newly built instance keeps sending the guid stored earlier. Null until
        /// CheckOrganisationGuid succeeds.
        /// </summary>
        private static string _organisationGuid;

        /// <summary>
        /// Channel object built from the config file; its State, Open, Close and Abort are what
        /// CheckChannel and CloseChannel use.
        /// </summary>
        private readonly CustomClientChannel<IClerkActionsExAd> _channel;
        /// <summary>
        /// Proxy made once in the constructor and reused for the life of the instance; every remote
        /// call goes through it.
        /// </summary>
        private readonly IClerkActionsExAd _server;

        /// <summary>
        /// Shared instance, set by Instance() and cleared by CloseChannel and by the catch blocks
        /// of CheckOrganisationGuid, GetOrgGuidByName, GetCustomerList and GetParticularCustomer.
        /// </summary>
        private static ActionService _instance;

        private ActionService()
        {
            // GetExecutingAssembly is the assembly holding this class, so the path points at this
            // library's file, not at the process's executable.
            _pathToConfigFile = System.Reflection.Assembly.GetExecutingAssembly().Location + ".config";

            _channel = new CustomClientChannel<IClerkActionsExAd>(_pathToConfigFile);
            // The proxy is created before the channel is opened; opening is left to CheckChannel
            // on the first service call.
            _server = _channel.CreateChannel();
        }

        /// <summary>
        /// Shows a fixed WPF message box, which blocks the calling thread until it is dismissed.
        /// </summary>
        private void ActionServiceFaulted(object sender, EventArgs e)
        {
            MessageBox.Show("Server Faulted");
        }

        ~ActionService()
        {
        }

        /// <summary>
        /// Returns _instance when it is set, otherwise constructs it, with its own channel, and
        /// keeps it for the following calls.
        /// </summary>
        public static ActionService Instance()
        {
            return _instance ?? (_instance = new ActionService());
        }

        /// <summary>
        /// Runs at the start of every service call. Any exception inside, from the network test or
        /// from Open, is replaced by a NetworkDeadException without the original cause, and the
        /// calling method then wraps that again in its own Exception.
        /// </summary>
        private void CheckChannel()
        {
            try
            {
                // With no network interface available it throws at once, and the catch below turns
                // this into NetworkDeadException without touching the channel.
                if (!NetworkInterface.GetIsNetworkAvailable()) 
                    throw new Exception();

                // Only an Opened channel is reused as is. A channel in the Created state is opened
                // here; a Faulted or Closed one cannot be reopened, so Open throws and every call
                // fails with NetworkDeadException until a new instance is built.
                if (_channel.State != CommunicationState.Opened)
                {
                    _channel.Open();
                }
            }
			catch(Exception)
			{
				throw new NetworkDeadException();
			}
        }

        /// <summary>
        /// Ends this instance's connection and detaches it from Instance(); code that still holds a
        /// reference keeps a closed channel, whose next CheckChannel fails.
        /// </summary>
        public void CloseChannel()
        {
            // Waits at most 5 seconds (0 days, 0 h, 0 min, 5 s) for the close to finish. A faulted
            // channel cannot be closed, so it is aborted instead.
            try
            {
                _channel.Close(new TimeSpan(0, 0, 0, 5));
            }
            catch (Exception)
            {
                _channel.Abort();
            }
            // Cleared whether Close succeeded or Abort was needed, so the next Instance()
            // constructs a new service and channel; _organisationGuid is static and stays set.
            _instance = null;
        }

        #region WorkPlace actions

        /// <summary>
        /// Pattern shared by every service method below: CheckChannel, then one proxy call with
        /// _organisationGuid put before the caller's arguments, and the result returned unchanged.
        /// Any exception, whether NetworkDeadException from CheckChannel or a server fault, is
        /// wrapped in a plain Exception with a fixed message and the original as InnerException, so
        /// callers must inspect InnerException to tell a dead network from a server error.
        /// </summary>
        public Employee Login(int serviceCenterId, int workPlaceId, string userLogin, string userPassword)
        {
            try
            {
                CheckChannel();
                // Sends null as the organisation guid if CheckOrganisationGuid has not yet
                // succeeded.
                return _server.Login(_organisationGuid, serviceCenterId, workPlaceId, userLogin, userPassword);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке выполнить вход в систему.", e);
            }
        }
        
        /// <summary>
        /// Returns employee with students(ad) credentials 
        /// </summary>
        /// <returns> Returns employee with students(ad) credentials </returns>
        public Employee LoginAD(int serviceCenterId, int workPlaceId, string userLogin, string firstName, string lastName, string initialName, int postId)
        {
        	try
            {
                CheckChannel();
                // firstName, lastName, initialName and postId are forwarded as given; unlike
                // Login, no password is sent on this path.
                return _server.LoginAD(_organisationGuid, serviceCenterId, workPlaceId, userLogin, firstName, lastName, initialName, postId);
            }
            catch (Exception e)
            {
                // Unlike Login, the message is read from the project resources rather than written
                // inline.
                throw new Exception(Resources.SystemLoginErrorMsg, e);
            }
        }

        /// <summary>
        /// Forwards only the two place ids; no employee or job is named in the call.
        /// </summary>
        public void Logoff(int serviceCenterId, int workPlaceId)
        {
            try
            {
                CheckChannel();
                _server.Logoff(_organisationGuid, serviceCenterId, workPlaceId);
            }
            catch (Exception e)
            {
                // Disconnect and DisconnectByAlarm use the same message, so the text alone does
                // not tell the three failures apart; the stack trace of the outer exception does.
                throw new Exception("Произошла ошибка при попытке выполнить выход из системы.", e);
            }
        }

        /// <summary>
        /// Closes customer's session at given workplace
        /// </summary>
        /// <param name="serviceCenterId">Service center ID</param>
        /// <param name="workPlaceId">Workplace ID</param>
        public void Disconnect(int serviceCenterId, int workPlaceId)
        {
            try
            {
                CheckChannel();
                _server.Disconnect(_organisationGuid, serviceCenterId, workPlaceId);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке выполнить выход из системы.", e);
            }
        }
        
        /// <summary>
        /// Closes customer's session at given workplace by online alarm
        /// </summary>
        /// <param name="serviceCenterId">Service center ID</param>
        /// <param name="workPlaceId">Workplace ID</param>
        public void DisconnectByAlarm(int serviceCenterId, int workPlaceId)
        {
            try
            {
                CheckChannel();
                // Same arguments as Disconnect; only the remote operation differs.
                _server.DisconnectByAlarm(_organisationGuid, serviceCenterId, workPlaceId);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке выполнить выход из системы.", e);
            }
        }

        /// <summary>
        /// breakTypeId is forwarded as given, with no check against the ids from GetBreakIdList.
        /// </summary>
        public void StartBreak(int serviceCenterId, int workPlaceId, int breakTypeId)
        {
            try
            {
                CheckChannel();
                // StartBreak maps to the proxy operation BreakStart, and CompleteBreak to
                // BreakComplete.
                _server.BreakStart(_organisationGuid, serviceCenterId, workPlaceId, breakTypeId);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке зарегистрировать начало перерыва.", e);
            }
        }

        public void CompleteBreak(int serviceCenterId, int workPlaceId)
        {
            try
            {
                CheckChannel();
                _server.BreakComplete(_organisationGuid, serviceCenterId, workPlaceId);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке зарегистрировать завершение перерыва.", e);
            }
        }

        /// <summary>
        /// Passes no job id, so the server picks which customer is returned; the reply, null
        /// included, goes to the caller unchanged.
        /// </summary>
        public Customer GetCustomer(int serviceCenterId, int workPlaceId)
        {
            try
            {
                CheckChannel();
                return _server.GetCustomer(_organisationGuid, serviceCenterId, workPlaceId);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке вызова клиента из очереди.", e);
            }
        }        

        public Customer AddCustomer(int serviceCenterId, int workPlaceId, int serviceId, int customerTypeId, int languageId, string phone, string email, string name, string info, string documentNum)
        {
            try
            {
                CheckChannel();
                // The ten caller arguments are forwarded in the same order after the organisation
                // guid; the strings are not checked or trimmed here.
                return _server.AddCustomer(_organisationGuid, serviceCenterId, workPlaceId, serviceId, customerTypeId, languageId, phone, email, name, info, documentNum);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке регистрации клиента на рабочем месте.", e);
            }
        }
        
        public void UpdateCustomer(int serviceCenterId, int workPlaceId, Guid jobGuid, string phone, string email, string name, string info, string documentNum)
        {
            try
            {
                CheckChannel();
                // Only the first fields come from the caller; the six trailing arguments are
                // fixed: empty string, 0, 0, empty string, new DateTime() (DateTime.MinValue) and
                // empty string.
                _server.UpdateCustomer(_organisationGuid, serviceCenterId, workPlaceId, jobGuid, phone, email, name, info, documentNum, string.Empty, 0, 0, string.Empty, new DateTime(), string.Empty);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке регистрации клиента на рабочем месте.", e);
            }
        } 
        
        public void WakeUpCustomer(int serviceCenterId, int workPlaceId, Guid jobGuid)
        {
            try
            {
                CheckChannel();
                // jobGuid is forwarded unchanged; nothing is returned, so success is known only by
                // the absence of an exception.
                _server.WakeUpCustomer(_organisationGuid, serviceCenterId, workPlaceId, jobGuid);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке повторного вызова клиента.", e);
            }
        }

        public void DropCustomer(int serviceCenterId, int workPlaceId, Guid jobGuid, string comment)
        {
            try
            {
                CheckChannel();
                // The comment text is sent unchanged; DropJob below takes the same argument shape
                // but calls a different operation.
                _server.DropCustomer(_organisationGuid, serviceCenterId, workPlaceId, jobGuid, comment);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке удаления клиента.", e);
            }
        }
        
        /// <summary>
        /// ToList copies the returned collection into a new List on each call, so callers may
        /// change it freely; a null reply makes ToList throw ArgumentNullException, which is
        /// wrapped like any other failure. The other ToList methods below behave the same way.
        /// </summary>
        public List<Customer> GetQueueCustomers(int serviceCenterId, int workPlaceId)
        {
            try
            {
                CheckChannel();
                return _server.GetQueueCustomers(_organisationGuid, serviceCenterId, workPlaceId).ToList();
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке достать список клиентов в очереди.", e);
            }
        }

        /// <summary>
        /// Unlike GetCustomer, this takes a jobGuid, so the caller names the job instead of leaving
        /// the choice to the server.
        /// </summary>
        public Customer CallCustomerFromQueue(int serviceCenterId, int workPlaceId, Guid jobGuid)
        {
            try
            {
                CheckChannel();
                return _server.CallCustomerFromQueue(_organisationGuid, serviceCenterId, workPlaceId, jobGuid);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке вызова услуги из списка отложенных услуг.", e);
            }
        }
        
        // returns a new guid for the job
        public Guid AddJob(int serviceCenterId, int workPlaceId, Guid jobGuid, int serviceId)
        {
            try
            {
                CheckChannel();
                // jobGuid goes before serviceId here; the returned Guid comes from the server
                // reply, not from the arguments.
                return _server.AddJob(_organisationGuid, serviceCenterId, workPlaceId, jobGuid, serviceId);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке добавить новую услугу.", e);
            }
        }
        
        public void StartJob(int serviceCenterId, int workPlaceId, Guid jobGuid)
        {
            try
            {
                CheckChannel();
                // StartJob and CompleteJob take the same four values and differ only in the remote
                // operation.
                _server.StartJob(_organisationGuid, serviceCenterId, workPlaceId, jobGuid);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке начать предоставление услуги.", e);
            }
        }
        
        public void CompleteJob(int serviceCenterId, int workPlaceId, Guid jobGuid)
        {
            try
            {
                CheckChannel();
                _server.CompleteJob(_organisationGuid, serviceCenterId, workPlaceId, jobGuid);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке завершить предоставление услуги.", e);
            }
        }
        
        public void StartNextJob(int serviceCenterId, int workPlaceId, Guid jobGuid, Guid nextJobGuid)
        {
            try
            {
                CheckChannel();
                // The current jobGuid goes before nextJobGuid; both are Guids, so swapping them
                // still compiles and names the wrong job.
                _server.StartNextJob(_organisationGuid, serviceCenterId, workPlaceId, jobGuid, nextJobGuid);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке начать предоставление следующей услуги.", e);
            }
        }

        public void SuspendJob(int serviceCenterId, int workPlaceId, Guid jobGuid, string comment)
        {
            try
            {
                CheckChannel();
                _server.SuspendJob(_organisationGuid, serviceCenterId, workPlaceId, jobGuid, comment);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке отложить предоставление услуги.", e);
            }
        }
        
        public void SuspendJobForTime(int serviceCenterId, int workPlaceId, Guid jobGuid, string comment, int suspendTime)
        {
            try
            {
                CheckChannel();
                // suspendTime is forwarded as an int without a range check; its unit is set by the
                // service contract.
                _server.SuspendJobForTime(_organisationGuid, serviceCenterId, workPlaceId, jobGuid, comment, suspendTime);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке отложить предоставление услуги на время.", e);
            }
        }

        public Customer ResumeSuspendedJob(int serviceCenterId, int workPlaceId, Guid jobGuid)
        {
            try
            {
                CheckChannel();
                // Returns the server's Customer for the given jobGuid unchanged.
                return _server.ResumeSuspendedJob(_organisationGuid, serviceCenterId, workPlaceId, jobGuid);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке вызова услуги из списка отложенных услуг.", e);
            }
        }
        
        public void DropJob(int serviceCenterId, int workPlaceId, Guid jobGuid, string comment)
        {
            try
            {
                CheckChannel();
                _server.DropJob(_organisationGuid, serviceCenterId, workPlaceId, jobGuid, comment);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке удаления услуги.", e);
            }
        }
        
        public void ChangeJob(int serviceCenterId, int workPlaceId, int newServiceId, Guid jobGuid)
        {
            try
            {
                CheckChannel();
                // newServiceId comes before jobGuid here, the reverse of the ChangeJobAnd...
                // methods; since one is an int and the other a Guid, a swap fails to compile.
                _server.ChangeJob(_organisationGuid, serviceCenterId, workPlaceId, newServiceId, jobGuid);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке изменения услуги.", e);
            }
        }
        
        public void ChangeJobAndPop(int serviceCenterId, int workPlaceId, int newServiceId, Guid jobGuid)
        {
            try
            {
                CheckChannel();
                // Same argument order as ChangeJob.
                _server.ChangeJobAndPop(_organisationGuid, serviceCenterId, workPlaceId, newServiceId, jobGuid);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке изменения услуги.", e);
            }
        }
        
        public void RedirectToEmployee(int serviceCenterId, int workPlaceId, Guid jobGuid, int employeeId, bool needComeBack, string comment)
        {
            try
            {
                CheckChannel();
                // employeeId, needComeBack and comment follow jobGuid in that order; needComeBack
                // is sent as given.
                _server.RedirectToEmployee(_organisationGuid, serviceCenterId, workPlaceId, jobGuid, employeeId, needComeBack, comment);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке перенаправления услуги к другому сотруднику.", e);
            }
        }
        
        public void RedirectToWorkPlace(int serviceCenterId, int workPlaceId, Guid jobGuid, int newWorkPlaceId, bool needComeBack, string comment)
        {
            try
            {
                CheckChannel();
                // newWorkPlaceId is the target, while workPlaceId stays the caller's own place;
                // both are ints, so swapping them compiles and sends the job to the wrong place.
                _server.RedirectToWorkPlace(_organisationGuid, serviceCenterId, workPlaceId, jobGuid, newWorkPlaceId, needComeBack, comment);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке перенаправления услуги на другое рабочее место.", e);
            }
        }
        
        public void SendBackToEmployee(int serviceCenterId, int workPlaceId, Guid jobGuid, string comment)
        {
            try
            {
                CheckChannel();
                // Takes no target id, unlike the Redirect methods; only the job and the comment
                // are sent.
                _server.SendBackToEmployee(_organisationGuid, serviceCenterId, workPlaceId, jobGuid, comment);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке возврата услуги сотруднику.", e);
            }
        }
        
        public void SendBackToWorkPlace(int serviceCenterId, int workPlaceId, Guid jobGuid, string comment)
        {
            try
            {
                CheckChannel();
                _server.SendBackToWorkPlace(_organisationGuid, serviceCenterId, workPlaceId, jobGuid, comment);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке возврата услуги рабочему месту.", e);
            }
        }
        
        public void ChangeJobAndRedirectToEmployee(int serviceCenterId, int workPlaceId, Guid jobGuid, int employeeId, bool needComeBack, int newServiceId, string comment)
        {
            try
            {
                CheckChannel();
                // Here newServiceId comes after needComeBack; employeeId and newServiceId are both
                // ints, so a swap still compiles.
                _server.ChangeJobAndRedirectToEmployee(_organisationGuid, serviceCenterId, workPlaceId, jobGuid, employeeId, needComeBack, newServiceId, comment);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке перенаправления измененной услуги к сотруднику.", e);
            }
        }
        
        public void ChangeJobAndRedirectToWorkPlace(int serviceCenterId, int workPlaceId, Guid jobGuid, int newWorkPlaceId, bool needComeBack, int newServiceId, string comment)
        {
            try
            {
                CheckChannel();
                // Same layout as ChangeJobAndRedirectToEmployee, with newWorkPlaceId where
                // employeeId was; both are ints, as is newServiceId.
                _server.ChangeJobAndRedirectToWorkPlace(_organisationGuid, serviceCenterId, workPlaceId, jobGuid, newWorkPlaceId, needComeBack, newServiceId, comment);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке перенаправления измененной услуги на рабочее место.", e);
            }
        }
        
        public void ChangeJobAndSendBackToEmployee(int serviceCenterId, int workPlaceId, Guid jobGuid, int newServiceId, string comment)
        {
            try
            {
                CheckChannel();
                // newServiceId follows jobGuid and precedes comment; no target id is sent.
                _server.ChangeJobAndSendBackToEmployee(_organisationGuid, serviceCenterId, workPlaceId, jobGuid, newServiceId, comment);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке возврата измененной услуги к сотруднику.", e);
            }
        }
        
        public void ChangeJobAndSendBackToWorkPlace(int serviceCenterId, int workPlaceId, Guid jobGuid, int newServiceId, string comment)
        {
            try
            {
                CheckChannel();
                _server.ChangeJobAndSendBackToWorkPlace(_organisationGuid, serviceCenterId, workPlaceId, jobGuid, newServiceId, comment);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке возврата измененной услуги на рабочее место.", e);
            }
        }

        #endregion

        #region Info actions

        /// <summary>
        /// Identifies the workplace from domain, ip and host strings rather than ids, so it needs
        /// no service center or workplace id; it still sends _organisationGuid.
        /// </summary>
        public PlaceInfo GetPlaceInfo(string domain, string ip, string host)
        {
            try
            {
                CheckChannel();
                return _server.GetPlaceInfo(_organisationGuid, domain, ip, host);
            }
            catch (Exception e)
            {
                // {0} is Environment.NewLine and is used twice, so the ip and the host each appear
                // on their own line after the first sentence.
                throw new Exception(String.Format("Произошла ошибка при идентификации рабочего места.{0}IP: {1}{0}Имя хоста: {2}.", Environment.NewLine, ip, host), e);
            }
        }

        public QueueState GetQueueState(int serviceCenterId, int workPlaceId)
        {
            try
            {
                CheckChannel();
                // Maps to the proxy's GetQueueState2, just as GetParameters maps to
                // GetParameters2.
                return _server.GetQueueState2(_organisationGuid, serviceCenterId, workPlaceId);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при запросе состояния очереди.", e);
            }
        }

        public List<Job> GetAdditionalJobs(int serviceCenterId, int workPlaceId, Guid jobGuid)
        {
            try
            {
                CheckChannel();
                // jobGuid is forwarded as the third id.
                return _server.GetAdditionalJobs(_organisationGuid, serviceCenterId, workPlaceId, jobGuid).ToList();
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке получить список дополнительных услуг для текущего клиента.", e);
            }
        }

        public List<Job> GetSuspendedJobs(int serviceCenterId, int workPlaceId)
        {
            try
            {
                CheckChannel();
                return _server.GetSuspendedJobs(_organisationGuid, serviceCenterId, workPlaceId).ToList();
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при запросе списка отложенных услуг.", e);
            }
        }

        /// <summary>
        /// Two overloads: without customerTypeId it calls GetJobs, with it GetJobsForCustomerType.
        /// GetJobsForWorkplace below takes the same three ints but calls another operation, so the
        /// method name, not the signature, picks the remote call.
        /// </summary>
        public List<JobInfo> GetJobs(int serviceCenterId, int workPlaceId)
        {
            try
            {
                CheckChannel();
                return _server.GetJobs(_organisationGuid, serviceCenterId, workPlaceId).ToList();
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при запросе списка услуг для текущего рабочего места.", e);
            }
        }

        public List<JobInfo> GetJobs(int serviceCenterId, int workPlaceId, int customerTypeId)
        {
            try
            {
                CheckChannel();
                return _server.GetJobsForCustomerType(_organisationGuid, serviceCenterId, workPlaceId, customerTypeId).ToList();
            }
            catch (Exception e)
            {
                // customerTypeId is put into the message so the failing group id can be read from
                // the text.
                throw new Exception(String.Format("Произошла ошибка при запросе списка услуг для текущего рабочего места и ID клиентской группы {0}.", customerTypeId), e);
            }
        }

        public List<JobInfo> GetJobsForWorkplace(int serviceCenterId, int workPlaceId, int customerTypeId)
        {
            try
            {
                CheckChannel();
                return _server.GetJobsForWorkplace(_organisationGuid, serviceCenterId, workPlaceId, customerTypeId).ToList();
            }
            catch (Exception e)
            {
                // Both workPlaceId and customerTypeId go into the message as {0} and {1}.
                throw new Exception(String.Format("Произошла ошибка при запросе списка услуг для рабочего места {0} и ID клиентской группы {1}.", workPlaceId, customerTypeId), e);
            }
        }

        /// <summary>
        /// The second int is employeeId, not workPlaceId, though it sits where the other methods
        /// put the workplace; passing a workplace id here compiles.
        /// </summary>
        public List<JobInfo> GetJobsForEmployee(int serviceCenterId, int employeeId, int customerTypeId)
        {
            try
            {
                CheckChannel();
                return _server.GetJobsForEmployee(_organisationGuid, serviceCenterId, employeeId, customerTypeId).ToList();
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Произошла ошибка при запросе списка услуг для сотрудника {0} и ID клиентской группы {1}.", employeeId, customerTypeId), e);
            }
        }

        public List<WorkPlace> GetWorkPlaces(int serviceCenterId, int workPlaceId, int serviceId, Guid jobGuid)
        {
            try
            {
                CheckChannel();
                // Takes the same four values as GetEmployees and returns workplaces instead of
                // employees.
                return _server.GetWorkPlaces(_organisationGuid, serviceCenterId, workPlaceId, serviceId, jobGuid).ToList();
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при запросе списка рабочих мест для услуги.", e);
            }
        }
        
        public List<WorkPlace> GetAllWorkplaces(int serviceCenterId)
        {
            try
            {
                CheckChannel();
                // Takes only the service center; no workplace filter is sent.
                return _server.GetAllWorkplaces(_organisationGuid, serviceCenterId).ToList();
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при запросе списка рабочих мест для перенаправления.", e);
            }
        }
        
        public WorkPlaceParameters GetParameters(int serviceCenterId, int workPlaceId)
        {
            try
            {
                CheckChannel();
                return _server.GetParameters2(_organisationGuid, serviceCenterId, workPlaceId);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при запросе параметров рабочего места.", e);
            }
        }
        
		public WorkplaceProperties GetWorkplaceProperties(int serviceCenterId, int workPlaceId)
		{
            try
            {
                CheckChannel();
                // Same failure message as GetParameters, so the two are told apart only by the
                // stack trace.
                return _server.GetWorkplaceProperties(_organisationGuid, serviceCenterId, workPlaceId);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при запросе параметров рабочего места.", e);
            }
		}
		        
        public int GetWorkPlaceState(int serviceCenterId, int workPlaceId)
        {
            try
            {
                CheckChannel();
                // Returns the raw int from the server; this class does not map it to named states.
                return _server.GetWorkPlaceState(_organisationGuid, serviceCenterId, workPlaceId);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при запросе состояния рабочего места.", e);
            }
        }

        public List<EmployeeInfo> GetEmployees(int serviceCenterId, int workPlaceId, int serviceId, Guid jobGuid)
        {
            try
            {
                CheckChannel();
                return _server.GetEmployees(_organisationGuid, serviceCenterId, workPlaceId, serviceId, jobGuid).ToList();
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при запросе списка сотрудников для услуги.", e);
            }
        }

        public List<EmployeeInfo> GetAllEmployees(int serviceCenterId)
        {
            try
            {
                CheckChannel();
                // Takes only the service center, like GetAllWorkplaces.
                return _server.GetAllEmployees(_organisationGuid, serviceCenterId).ToList();
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при запросе списка сотрудников для перенаправления.", e);
            }
        }

        public RedirectorInfo GetRedirectorInfo(int serviceCenterId, int workPlaceId, Guid jobGuid)
        {
            try
            {
                CheckChannel();
                return _server.GetRedirectorInfo(_organisationGuid, serviceCenterId, workPlaceId, jobGuid);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при запросе информации о перенапрвлении услуги.", e);
            }
        }
        
        public int GetMaxProcessingTime(int serviceCenterId, int workPlaceId, int serviceId)
        {
            try
            {
                CheckChannel();
                // Returns the server's int unchanged; its unit is set by the service contract.
                return _server.GetMaxProcessingTime(_organisationGuid, serviceCenterId, workPlaceId, serviceId);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при запросе информации о норме предоставления услуги.", e);
            }
        }
        
        /// <summary>
        /// The guid is stored only after the server call returns without throwing, so a guid whose
        /// check throws is never stored and any earlier value stays. On failure _instance is
        /// cleared, so the caller must call Instance() again to get a new object.
        /// </summary>
        public void CheckOrganisationGuid(string organisationGuid)
        {
            try
            {
                CheckChannel();
                // Sends the given guid itself rather than _organisationGuid, so it works on a
                // fresh instance where the field may still be null.
                _server.CheckOrganisationGuid(organisationGuid);
                _organisationGuid = organisationGuid;
            }
            catch (Exception e)
            {
                // Later Instance() calls build a new object; this object, if still referenced,
                // keeps its own channel.
                _instance = null;
                throw new Exception("Произошла ошибка при попытке проверки идентификатора организации.", e);
            }
        }

        public IEnumerable<int> GetBreakIdList()
        {
            try
            {
                CheckChannel();
                // Unlike the list methods above, returns the proxy's collection without ToList, so
                // this method makes no copy and a null reply reaches the caller.
                return _server.GetBreakIdList(_organisationGuid);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке получения списка идентификаторов типов перерывов.", e);
            }
        }

        public BreakInfo GetBreakInfo(int breakTypeId, int LanguageId)
        {
            try
            {
                CheckChannel();
                // LanguageId follows breakTypeId; both are forwarded unchecked.
                return _server.GetBreakInfo(_organisationGuid, breakTypeId, LanguageId);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке получения списка идентификаторов типов перерывов.", e);
            }
        }
        
        public PayJobInfo GetPayJobInfo(int serviceCenterId, int workPlaceId, Guid jobGuid)
        {
            try
            {
                CheckChannel();
                // Returns the server's reply unchanged; jobGuid is the third id.
                return _server.GetPayJobInfo(_organisationGuid, serviceCenterId, workPlaceId, jobGuid);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при попытке получения платёжной инфомации.", e);
            }
        }

        public void SetPlaceInfo(int serviceCenterId, int workplaceId, string addInfo)
        {
            try
            {
                CheckChannel();
                // addInfo is sent unchanged; nothing is returned.
                _server.SetPlaceInfo(_organisationGuid, serviceCenterId, workplaceId, addInfo);
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при отправке информации о рабочем месте.", e);
            }
        }

        public List<CustomerType> GetCustomerTypes(int serviceCenterId, int workPlaceId)
        {
            try
            {
                CheckChannel();
                // Same ToList handling as GetQueueCustomers.
                return _server.GetCustomerTypes(_organisationGuid, serviceCenterId, workPlaceId).ToList();
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при запросе перечня клиентских групп.", e);
            }
        }

        public List<LanguageInfo> GetLanguages(int serviceCenterId, int workPlaceId)
        {
            try
            {
                CheckChannel();
                return _server.GetLanguages(_organisationGuid, serviceCenterId, workPlaceId).ToList();
            }
            catch (Exception e)
            {
                throw new Exception("Произошла ошибка при запросе перечня языков.", e);
            }
        }
    
        public Guid GetOrgGuidByName(string organisationName)
        {
            try
            {
                CheckChannel();
                // Does not send _organisationGuid, so it can be called before
                // CheckOrganisationGuid; a failure clears _instance just as CheckOrganisationGuid
                // does.
                return _server.GetOrgGuidByName(organisationName);
            }
            catch (Exception e)
            {
                _instance = null;
                throw new Exception("Произошла ошибка при попытке получения идентификатора организации по имени.", e);
            }
        }
        #endregion
        
        /// <summary>
        /// returns list of customers in queue
        /// </summary>
        public List<Job> GetCustomerList(int serviceCenterId, int workPlaceId)
        {
            try
            {
                CheckChannel();
                return _server.GetCustomerList(_organisationGuid, serviceCenterId, workPlaceId).ToList();
            }
            catch (Exception e)
            {
                // Like GetParticularCustomer, this clears _instance on failure, so the caller's
                // next Instance() gets a new channel.
                _instance = null;
                // The message names the method in quotes, escaped as \" inside the literal.
                throw new Exception("Произошла ошибка при выполнении метода \"GetCustomerList\".", e);
            }
        }
        
        /// <summary>
        /// returns Customer info
        /// </summary>
        public Customer GetParticularCustomer(int serviceCenterId, int workPlaceId, Guid jobGuid)
        {
            try
            {
                CheckChannel();
                // jobGuid selects which customer is returned; the reply is passed on unchanged.
                return _server.GetParticularCustomer(_organisationGuid, serviceCenterId, workPlaceId, jobGuid);
            }
            catch (Exception e)
            {
                _instance = null;
                throw new Exception("Произошла ошибка при выполнении метода \"GetParticularCustomer\".", e);
            }
        }
    }
}
