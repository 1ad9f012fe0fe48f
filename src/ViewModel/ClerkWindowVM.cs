/*
 * View model for the clerk's queue window. It identifies this workstation with the action service,
 * logs the employee in, and then drives a state machine (LoggedOff, Idle, Break, Calling,
 * Processing) whose setter toggles buttons, info panels and timers. After login a background
 * thread runs QueueCheck, which polls the queue about once a second, copies the counts into bound
 * properties, arms the alarm, idle and reminder timers, and logs in again after communication
 * failures. Window commands call the service first and then move WorkPlaceState; commands that
 * leave Processing also close the audio recording and upload it. Logoff and sleep stop the poll
 * thread by clearing QueueCheckNeeded and waiting for EndThread before they talk to the server.
 * Resume and every login start a fresh poll thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shell;
using System.Windows.Threading;
using ClerkLibrary.ActionServiceReference;
using ClerkLibrary.ActiveDirectoryManagement;
using ClerkLibrary.ActiveDirectoryManagement.Exceptions;
using ClerkLibrary.Common;
using ClerkLibrary.Common.Commands;
using ClerkLibrary.Common.Enums;
using ClerkLibrary.Dialogs;
using ClerkLibrary.Logging;
using ClerkLibrary.MaintainRecordManagement;
using ClerkLibrary.Notification;
using ClerkLibrary.Properties;
using ClerkLibrary.StartupManagement;
using ClerkLibrary.Utils;
using System.Configuration;

namespace ClerkLibrary.ViewModel
{
    public class ClerkWindowVM : ViewModelBase
    {
        /// <summary>
        /// Raised so the hosting window can close, show, focus, hide or toggle its tray icon. The
        /// view model never touches the window itself; each OnRequest* method below raises one of
        /// these events.
        /// </summary>
        public event EventHandler RequestClose;
        public event EventHandler RequestShow;
        public event EventHandler RequestFocus;
        public event EventHandler RequestHide;
        public event EventHandler RequestToggleIcon;

        /// <summary>
        /// Pause between QueueCheck passes, in seconds. Every pass makes at least one GetQueueState
        /// call, so lowering this raises the load on the server in proportion.
        /// </summary>
        private const int QueueRefreshPeriod = 1; // sec
        /// <summary>
        /// Tick of the taskbar blink. The same tick also runs the idle-logoff check, so while
        /// blinking that check runs twice per second.
        /// </summary>
        private const double TaskbarBlinkPeriod = 0.5; // sec

        /// <summary>
        /// Floors applied with Math.Max to timings that come from the server, so a zero or tiny
        /// setting cannot make a timer fire at once. MinProcessingInterval also scales the number
        /// typed into the suspend-for-time dialog.
        /// </summary>
        private const int MinProcessingInterval = 60; // sec
        private const int MinIdleTime = 5; // sec
        private const int MinWaitTime = 5; // sec
        private const int MinDisplayMessageTime = 5; // sec
        private const int MinNotificationInterval = 5; // sec

        /// <summary>
        /// Grace period after WorkPlaceParameters.StopTime. The end-of-day timer asks whether the
        /// clerk is present only once LastActionTime is at least this old.
        /// </summary>
        private readonly TimeSpan _timeAllowedAfterEndOfDay = TimeSpan.FromMinutes(30);

        #region ICommand objects
        public ICommand CloseWindowCommand { get; private set; }
        public ICommand HideWindowCommand { get; private set; }
        public ICommand LoginCommand { get; private set; }
        public ICommand LogoffCommand { get; private set; }
        public ICommand BreakCommand { get; private set; }
        public ICommand SelfRegistrationCommand { get; private set; }
        public ICommand AddCustomerInfoCommand { get; private set; }
        public ICommand SuspendJobCommand { get; private set; }
        public ICommand StartSuspendedJobCommand { get; private set; }
        public ICommand SuspendJobForTimeCommand { get; private set; }
        public ICommand DropJobCommand { get; private set; }
        public ICommand ChangeTaskCommand { get; private set; }
        public ICommand AddJobCommand { get; private set; }
        public ICommand RedirectToResourceCommand { get; private set; }
        public ICommand RedirectToEmployeeCommand { get; private set; }
        public ICommand SendBackToResourceCommand { get; private set; }
        public ICommand SendBackToEmployeeCommand { get; private set; }
        public ICommand ChangeJobAndRedirectToResourceCommand { get; private set; }
        public ICommand ChangeJobAndRedirectToEmployeeCommand { get; private set; }
        public ICommand ChangeJobAndSendBackToResourceCommand { get; private set; }
        public ICommand ChangeJobAndSendBackToEmployeeCommand { get; private set; }
        public ICommand GetCustomerCommand { get; private set; }
        public ICommand StartJobCommand { get; private set; }
        public ICommand CompleteJobCommand { get; private set; }
        public ICommand ReCallClientCommand { get; private set; }
        public ICommand DropCustomerCommand { get; private set; }
        public ICommand DropDeadCustomerCommand { get; private set; }
        public ICommand ChoseQueueCustomerCommand { get; private set; }
        public ICommand OpenEquipmentDialogCommand { get; private set; }

        #endregion

        #region Private fields

        private string _breakType;
        /// <summary>
        /// Filled only by LoginWithWindowsAccount after a successful directory authorization. While
        /// it is null, the directory branch of LoginExecute throws NullException, and Alert then
        /// shows that error.
        /// </summary>
        private ADSmallUserDetail _smallUserDetail;
        /// <summary>
        /// Assigned only through the Recorder property. Login and every job start that needs audio
        /// call it without a null check, so it must be set before those run.
        /// </summary>
        private AudioRecorder _recorder;
        /// <summary>
        /// Formatted once in the constructor. QueueCheck compares it with LastErrorText, so the
        /// uncompleted-jobs box is shown once rather than on every poll.
        /// </summary>
        public string YouHaveUncompletedJobs;

        /// <summary>
        /// Can be set from outside but is read only here. NotificationClosed and a confirmed
        /// presence dialog refresh it, and the end-of-day timer measures its grace period from it.
        /// </summary>
        public DateTime LastActionTime { private get; set; } = DateTime.Now;

        /// <summary>
        /// Deadline after which the alarm timer disconnects the place. It is set to now plus
        /// TimeInAlarm × CountTimeIdle seconds when an alarm first appears or when a notification
        /// is closed.
        /// </summary>
        private DateTime _alarmDisconnectTime = DateTime.Now;

        /// <summary>
        /// Created only when the place was resolved and ShowNotifications is on; every use checks
        /// it for null.
        /// </summary>
        private readonly NotifyMessageManager _notifyMessageMgr;
        #endregion


        /// <summary>
        /// Background thread running QueueCheck. A new one is created at each login and each
        /// resume; older ones are stopped only by clearing QueueCheckNeeded.
        /// </summary>
        private Thread _queueStateThread;
        /// <summary>
        /// Loop condition of QueueCheck. Clearing it is how Logoff and EnterSleepMode ask the
        /// thread to stop.
        /// </summary>
        private bool _queueCheckNeeded;
        private bool _shutdownAfterUploadRequested;
        private bool _fileUploadInProgress;
        /// <summary>
        /// Upload progress value. 1 is the resting value, restored whenever FileUploadInProgress
        /// goes false.
        /// </summary>
        private double _fileUploadProgress = 1;
        private Visibility _fileUploadMarkerVisibility = Visibility.Collapsed;
        private Visibility _fileUploadAdornerVisibility = Visibility.Collapsed;
        /// <summary>
        /// Automatic recalls left for the current call. It is loaded from ReCallCount when the call
        /// starts and counted down by ClientReCallTimer_Tick.
        /// </summary>
        private int _recallCounter;

        public Logger Logger;

        /// <summary>
        /// Credentials remembered from the last dialog login, so QueueCheck and resume can log in
        /// again without asking. _login is also read from and saved to the UserLogin setting;
        /// _password is only kept in this field.
        /// </summary>
        private int _currentEmployeeId;
        private string _login;
        private string _password;


        /// <summary>
        /// Each tick adds one second to ProcessingTime, which counts from DateTime.MinValue; after
        /// 90 ticks the bound clock reads 00:01:30.
        /// </summary>
        private readonly DispatcherTimer _processingTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        /// <summary>
        /// One-shot timer. After a recall the button stays disabled for three seconds; the tick
        /// then stops this timer and re-enables recall.
        /// </summary>
        private readonly DispatcherTimer _suppressTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
        private readonly DispatcherTimer _taskbarTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(TaskbarBlinkPeriod) };
        /// <summary>
        /// Its interval is set each time it is started, from the state it watches: the idle wait,
        /// the call wait or the service's processing limit.
        /// </summary>
        private readonly DispatcherTimer _notificationTimer = new DispatcherTimer();
        /// <summary>
        /// Runs while Calling and repeats every max(MaxTimeToStart, 5) seconds. Its tick acts only
        /// when notifications are off.
        /// </summary>
        private readonly DispatcherTimer _clientCallTimer = new DispatcherTimer();
        /// <summary>
        /// Interval is TimeInAlarm seconds; it ticks while the server reports an alarm.
        /// </summary>
        private readonly DispatcherTimer _alarmTimer = new DispatcherTimer();
        /// <summary>
        /// Started on entering Idle and stopped on LoggedOff. Every 30 seconds it checks whether
        /// the working day is over.
        /// </summary>
        private readonly DispatcherTimer _endOfDayKickTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(30) };
        /// <summary>
        /// Drives automatic recalls; its interval is RecallTimeInt seconds.
        /// </summary>
        private readonly DispatcherTimer _clientReCallTimer = new DispatcherTimer();

        /// <summary>
        /// QueueCheck refreshes this whenever the place is busy or nobody waits. Its age therefore
        /// measures how long customers have been waiting on an idle clerk.
        /// </summary>
        private DateTime _lastTimeWorkplaceWasNotIdle = DateTime.Now;

        /// <summary>
        /// Set by Alert on network-type failures and by sleep. While it is true, each QueueCheck
        /// pass first tries to recover.
        /// </summary>
        private bool _communicationFailed;
        /// <summary>
        /// Copied from each successful GetQueueState. While it is true, the idle-logoff check and
        /// the reminder timer stand aside for the alarm timer.
        /// </summary>
        private bool _isAlarm;

        /// <summary>
        /// Replaced each time the equipment dialog opens.
        /// </summary>
        private PosMenuDialogVM _posViewModel;

        #region Fields for binding

        /// <summary>
        /// On major OS versions below 6, the blink raises RequestToggleIcon instead of changing
        /// ProgressState.
        /// </summary>
        private readonly bool _isWindowsXp = Environment.OSVersion.Version.Major < 6;
        /// <summary>
        /// True at construction, after every relogin and after resume. QueueCheck clears it once
        /// the server reports no uncompleted jobs; until then break, self-registration and resuming
        /// suspended jobs stay disabled.
        /// </summary>
        private bool _checkForUncompleted;
        private bool _allowWindowHide = true;
        private bool _buttonPanelEnabled = true;
        private bool _recallAvailable = true;

        /// <summary>
        /// Elapsed processing time, stored as a DateTime counted from MinValue so it can be
        /// formatted as a clock.
        /// </summary>
        private DateTime _processingTime = DateTime.MinValue;
        private WorkPlaceState _workPlaceState;

        private Visibility _loginButtonVisibility = Visibility.Visible;
        private Visibility _logoffButtonVisibility = Visibility.Collapsed;
        private Visibility _startJobButtonVisibility;
        private Visibility _completeJobButtonVisibility = Visibility.Collapsed;
        private Visibility _startBreakButtonVisibility;
        private Visibility _stopBreakButtonVisibility = Visibility.Collapsed;
        private Visibility _breakButtonBlockVisibility;
        private Visibility _selfRegButtonVisibility;
        private Visibility _addCustomerInfoVisibility;
        private Visibility _addCustomerInfoBlockVisibility;
        private Visibility _suspendButtonVisibility;
        private Visibility _suspendForTimeButtonVisibility;
        private Visibility _addJobButtonVisibility;
        private Visibility _changeJobButtonVisibility;
        private Visibility _dropJobButtonVisibility;
        private Visibility _redirectToEmployeeButtonVisibility;
        private Visibility _redirectToResourceButtonVisibility;
        private Visibility _recallButtonVisibility;
        private Visibility _dropCustomerButtonVisibility;
        private Visibility _openEquipmentDialogButtonVisibility;
        private Visibility _receiptLetterVisibility = Visibility.Collapsed;
        private Visibility _processingAreaVisibility = Visibility.Hidden;
        private Visibility _choseQueueCustomerVisibility = Visibility.Hidden;
        private bool _dropDownsEnabled;
        private Visibility _breakAdornerVisibility = Visibility.Collapsed;
        private Visibility _networkAdornerVisibility = Visibility.Collapsed;

        private string _currentEmployee;
        private Employee _employeeInstance;
        private Customer _currentCustomer;
        private string _executingJob;
        private string _clientInfo;
        private int _totalClientCount;
        private int _totalJobCount;
        private int _personalJobCount;
        private string _executingReceipt;
        private PlaceInfo _placeInfo;
        private WorkPlaceParameters _workPlaceParameters;
        private int _reCallCount;
        private Visibility _defaultInfoPanelVisibility = Visibility.Collapsed;
        private Visibility _inWorkInfoPanelVisibility = Visibility.Collapsed;
        private Visibility _defaultMinimalisticInfoPanelVisibility = Visibility.Collapsed;
        private Visibility _inWorkMinimalisticInfoPanelVisibility = Visibility.Collapsed;
        private WindowMode _windowMode;
        private InfoPanelMode _infoPanelMode;
        private TaskbarItemProgressState _progressState;

        /// <summary>
        /// Description of the break type chosen in BreakExecute, shown while on break.
        /// </summary>
        public string BreakType
        {
            get => _breakType;
            set
            {
                _breakType = value;
                RaisePropertyChanged(() => this.BreakType);
            }
        }

        /// <summary>
        /// Recorder used for jobs that need an audio session. It raises no change notification.
        /// </summary>
        public AudioRecorder Recorder
        {
            get { return _recorder; }
            set { _recorder = value; }
        }

        #endregion

        #region Window opened/hidden/closed event handlers

        /// <summary>
        /// Each OnRequest* method raises its event only when a handler is attached, and passes the
        /// arguments through as given, usually null.
        /// </summary>
        public void OnRequestClose(EventArgs e)
        {
            RequestClose?.Invoke(this, e);
        }

        public void OnRequestShow(EventArgs e)
        {
            RequestShow?.Invoke(this, e);
        }

        public void OnRequestFocus(EventArgs e)
        {
            RequestFocus?.Invoke(this, e);
        }

        public void OnRequestHide(EventArgs e)
        {
            RequestHide?.Invoke(this, e);
        }

        public void OnRequestToggleIcon(EventArgs e)
        {
            RequestToggleIcon?.Invoke(this, e);
        }

        #endregion

        /// <summary>
        /// Builds the commands and timer handlers, resolves this workplace from the machine
        /// identity, logs in when the place allows it, and loads the parameters. It stops early
        /// when the place cannot be resolved.
        /// </summary>
        public ClerkWindowVM()
        {
            YouHaveUncompletedJobs = string.Format(Resources.UncompletedJobsMsg, Environment.NewLine);
            // Several commands get no CanExecute delegate here. For those, *CanExecute properties
            // are exposed for binding and raised from the state setters.
            CloseWindowCommand = new RelayCommand(arg => CloseWindowExecute(), p => CloseWindowCanExecute());
            HideWindowCommand = new RelayCommand(arg => HideWindowExecute(), p => HideWindowCanExecute());
            LoginCommand = new RelayCommand(arg => LoginExecute(), p => LoginCanExecute());
            LogoffCommand = new RelayCommand(arg => LogoffExecute(), p => LogoffCanExecute());
            BreakCommand = new RelayCommand(arg => BreakExecute());
            SelfRegistrationCommand = new RelayCommand(arg => SelfRegistrationExecute());
            AddCustomerInfoCommand = new RelayCommand(arg => AddCustomerInfoExecute());
            SuspendJobCommand = new RelayCommand(arg => SuspendJobExecute());
            StartSuspendedJobCommand = new RelayCommand(arg => StartSuspendedJobExecute());
            SuspendJobForTimeCommand = new RelayCommand(arg => SuspendJobForTimeExecute());
            DropJobCommand = new RelayCommand(arg => DropJobExecute());
            ChangeTaskCommand = new RelayCommand(arg => ChangeTaskExecute());
            AddJobCommand = new RelayCommand(arg => AddJobExecute());
            RedirectToResourceCommand = new RelayCommand(arg => RedirectToResourceExecute());
            RedirectToEmployeeCommand = new RelayCommand(arg => RedirectToEmployeeExecute());
            SendBackToResourceCommand = new RelayCommand(arg => SendBackToResourceExecute(), p => SendBackToResourceCanExecute());
            SendBackToEmployeeCommand = new RelayCommand(arg => SendBackToEmployeeExecute(), p => SendBackToEmployeeCanExecute());
            ChangeJobAndRedirectToResourceCommand = new RelayCommand(arg => ChangeJobAndRedirectToResourceExecute(), p => ChangeJobAndRedirectToResourceCanExecute());
            ChangeJobAndRedirectToEmployeeCommand = new RelayCommand(arg => ChangeJobAndRedirectToEmployeeExecute(), p => ChangeJobAndRedirectToEmployeeCanExecute());
            ChangeJobAndSendBackToResourceCommand = new RelayCommand(arg => ChangeJobAndSendBackToResourceExecute(), p => ChangeJobAndSendBackToResourceCanExecute());
            ChangeJobAndSendBackToEmployeeCommand = new RelayCommand(arg => ChangeJobAndSendBackToEmployeeExecute(), p => ChangeJobAndSendBackToEmployeeCanExecute());
            GetCustomerCommand = new RelayCommand(arg => GetCustomerExecute());
            StartJobCommand = new RelayCommand(arg => StartJobExecute());
            CompleteJobCommand = new RelayCommand(arg => CompleteJobExecute());
            ReCallClientCommand = new RelayCommand(arg => ReCallClientExecute());
            DropCustomerCommand = new RelayCommand(arg => DropCustomerExecute());
            DropDeadCustomerCommand = new RelayCommand(arg => DropDeadCustomerExecute(), p => DropDeadCustomerCanExecute());
            ChoseQueueCustomerCommand = new RelayCommand(arg => ChoseQueueCustomerExecute());
            OpenEquipmentDialogCommand = new RelayCommand(arg => OpenEquipmentDialogExecute(), p => OpenEquipmentDialogCanExecute());

            Logger = new Logger(this);
            // LastErrorText starts empty, so the first uncompleted-jobs message differs from it
            // and gets shown.
            LastErrorText = string.Empty;
            CheckForUncompleted = true;
            // Pre-fills the login dialog with the login saved last time.
            _login = FillLogin();
            TotalClientCount = 0;

            _processingTimer.Tick +=
                (s, e) =>
                {
                    ProcessingTime += TimeSpan.FromSeconds(1);
                };

            _taskbarTimer.Tick +=
                (s, e) =>
                {
                    // Blinks by toggling ProgressState between None and Paused. While an upload
                    // runs, the ProgressState setter forces Normal instead, so the blink does not
                    // show.
                    if (!_isWindowsXp)
                        ProgressState = ProgressState == TaskbarItemProgressState.None
                            ? TaskbarItemProgressState.Paused
                            : TaskbarItemProgressState.None;
                    else
                    {
                        OnRequestToggleIcon(null);
                    }
                    // Idle logoff example: with MaxIdleTime 30 and CountTimeIdle 3, a clerk who
                    // leaves waiting customers unserved for more than 90 seconds is logged off. A
                    // MaxIdleTime below 5 is raised to 5. The check is skipped during an alarm,
                    // which has its own deadline.
                    int max = Math.Max(WorkPlaceParameters.MaxIdleTime, MinIdleTime);
                    if (_isAlarm)
                        return;
                    if ((DateTime.Now - _lastTimeWorkplaceWasNotIdle).TotalSeconds > max * WorkPlaceParameters.CountTimeIdle)
                    {
                        Logoff(DisconnectReason.IdleNotificationCountExceeded);
                        // Logoff runs first, so the box appears with the place already
                        // disconnected.
                        System.Windows.Forms.MessageBox.Show(Resources.IdleTimeExceeded);
                    }
                };

            _clientCallTimer.Tick +=
                (s, e) =>
                {
                    // With notifications on, a long wait is handled by the WaitTimeExceeded
                    // notification from the reminder timer. This prompt serves only places without
                    // notifications.
                    if (WorkPlaceParameters.ShowNotifications)
                        return;
                    // No leaves the customer in Calling, and the prompt repeats on the next tick.
                    // Yes opens the drop dialog with the wait-timeout comment.
                    if (MessageBox.Show(string.Format(Resources.WaitTimeoutExpiredMsg, Environment.NewLine),
                                        Resources.AttentionMsg, MessageBoxButton.YesNo, MessageBoxImage.Asterisk) ==
                        MessageBoxResult.No) return;
                    DropDeadCustomerExecute();
                };

            _suppressTimer.Tick +=
                (s, e) =>
                {
                    // Stops itself first, so each SuppressRecall re-enables recall exactly once.
                    _suppressTimer.Stop();
                    RecallAvailable = true;
                };

            _notificationTimer.Tick +=
                (s, e) =>
            {
                // Reminders are suppressed while the link is down or an alarm is active. Each
                // watched state maps to one predefined message; Break and LoggedOff show nothing.
                if (CommunicationFailed)
                    return;

                if (_isAlarm)
                    return;

                switch (WorkPlaceState)
                {
                    case WorkPlaceState.Idle:
                        this.ShowPredefinedNotifyMessage(NotifyMessageType.IdleTimeExceeded);
                        break;

                    case WorkPlaceState.Calling:
                        this.ShowPredefinedNotifyMessage(NotifyMessageType.WaitTimeExceeded);
                        break;

                    case WorkPlaceState.Processing:
                        this.ShowPredefinedNotifyMessage(NotifyMessageType.ProcessingTimeExceeded);
                        break;
                }
            };

            // End-of-day example: with StopTime 18:00 and the last action at 18:10, the presence
            // dialog first appears on the first 30-second tick at or after 18:40.
            _endOfDayKickTimer.Tick += (sender, args) =>
                                       {
                                           if (DateTime.Now <= WorkPlaceParameters.StopTime) return;
                                           if (DateTime.Now - LastActionTime < _timeAllowedAfterEndOfDay) return;

                                           var dialogWindow = new AreYouAliveDialog();
                                           // Confirming only refreshes LastActionTime, which
                                           // restarts the 30-minute grace. Any other result closes
                                           // the recording of a running job and then disconnects
                                           // the place.
                                           if (Convert.ToBoolean(dialogWindow.ShowDialog()))
                                           {
                                               LastActionTime = DateTime.Now;
                                           }
                                           else
                                           {
                                               if (WorkPlaceState == WorkPlaceState.Processing)
                                               {                                               
                                                   // The wrapper alerts a failed upload instead of
                                                   // letting it escape the tick, so the disconnect
                                                   // still happens.
                                                   TryCompleteAudioRecordAndSendToServer();
                                               }

                                               Logoff(DisconnectReason.IdleNotificationCountExceeded);
                                           }
                                       };

            _alarmTimer.Tick +=
                (s, e) =>
                {
                    // Past the alarm deadline the place is disconnected with the alarm reason; a
                    // running job's recording is closed first.
                    if (DateTime.Now > _alarmDisconnectTime)
                    {
                        if (WorkPlaceState == WorkPlaceState.Processing)
                        {
                            TryCompleteAudioRecordAndSendToServer();
                        }

                        Logoff(DisconnectReason.InAlarmCountExceeded);
                        return;
                    }
                    if (WorkPlaceState == WorkPlaceState.Idle && WorkPlaceState == WorkPlaceState.Break)
                        return;

                    // Otherwise, while notifications are enabled, each tick posts an alarm message
                    // whose buttons fit the current state.
                    if (!WorkPlaceParameters.ShowNotifications)
                        return;
                    this.ShowAlarmNotification();
                };


            string machineIp;
            string machineName = Environment.MachineName;
            string domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;

            if (SessionInformation.IsRunningMTClient())
            {
                machineName = SessionInformation.GetTcClientHostName();
                machineIp = SessionInformation.GetTcClientAddress();
            }
            else if (SessionInformation.IsRunningLocally())
            {
                machineIp = GetNonVirtualIp() ?? "0.0.0.0";
            }
            else
            {
                machineIp = SessionInformation.GetTsClientAddress();
            }

            // GetPlaceInfo alerts on failure and returns ServiceCenterId -1. That ends
            // construction here, so no login, parameters, timer intervals or notification manager
            // are set up.
            PlaceInfo = GetPlaceInfo(domainName, machineIp, machineName);

            if (PlaceInfo.ServiceCenterId == -1)
                return;

            SendNetRuntimeInfo();

            // The directory branch only authorizes the user and fills _smallUserDetail; the server
            // login happens when LoginExecute runs. An auto-login place instead logs in at once.
            if (PlaceInfo.LDAPAuth != WorkPlaceAutoLoginType.NoAutoLogin)
            {
                LoginWithWindowsAccount();
            }
            else if (PlaceInfo.AutoLogin != WorkPlaceAutoLoginType.NoAutoLogin)
            {
                LoginExecute();
            }

            // If LoginExecute already ran, the Idle transition has fetched parameters through the
            // lazy getter. This fresh object is a new reference, so the setter applies the button
            // mask again.
            WorkPlaceParameters = GetParameters();

            // Alarm and call intervals come from the loaded parameters. A failed load gives a
            // default WorkPlaceParameters object.
            _alarmTimer.Interval = TimeSpan.FromSeconds(WorkPlaceParameters.TimeInAlarm);
            _clientCallTimer.Interval = TimeSpan.FromSeconds(Math.Max(WorkPlaceParameters.MaxTimeToStart, MinWaitTime));

            // Power suspend and resume are handled by EnterSleepMode.
            Microsoft.Win32.SystemEvents.PowerModeChanged += (s, e) => {
                this.EnterSleepMode(e);
            };

            // Without notifications the manager stays null; ShowNotifyMessage and every Clear and
            // Stop call check for that.
            if (!WorkPlaceParameters.ShowNotifications)
                return;

            // The show time and the interval between messages are floored at 5 seconds each. The
            // work area size and the fixed 250 and 200 are passed along with them.
            _notifyMessageMgr = new NotifyMessageManager(SystemParameters.WorkArea.Width, SystemParameters.WorkArea.Height, 250, 200, Math.Max(WorkPlaceParameters.NotificationShowTime, MinDisplayMessageTime), Math.Max(WorkPlaceParameters.NotificationInterval,MinNotificationInterval));
            
            // Closing a notification counts as activity. It restarts the idle measure and pushes
            // the alarm deadline to TimeInAlarm × CountTimeIdle seconds from now; with 20 and 3
            // that is 60 seconds.
            _notifyMessageMgr.NotificationClosed += (s, e) =>
            {
                LastActionTime = DateTime.Now;
                _lastTimeWorkplaceWasNotIdle = LastActionTime;
                _alarmDisconnectTime = DateTime.Now.AddSeconds(WorkPlaceParameters.TimeInAlarm * WorkPlaceParameters.CountTimeIdle);
            };

        }

        /// <summary>
        /// Returns the first IPv4 unicast address of the first Ethernet or Wi-Fi adapter that has a
        /// gateway, in the order the system lists adapters. It returns null when nothing matches,
        /// including when the matching adapters carry only IPv6 addresses.
        /// </summary>
        private string GetNonVirtualIp()
        {
            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (networkInterface.GetIPProperties().GatewayAddresses.FirstOrDefault() != null)
                {
                    if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ||
                        networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    {
                        foreach (var ipInfo in networkInterface.GetIPProperties().UnicastAddresses)
                        {
                            if (ipInfo.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                return ipInfo.Address.ToString();
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Poll loop of the queue thread. Each pass recovers from a communication failure if
        /// needed, reads the queue state into bound counts, and drives the taskbar, alarm and
        /// reminder timers. It then sleeps QueueRefreshPeriod and handles uncompleted jobs. An
        /// exception escaping a pass is swallowed and followed by a one-second pause.
        /// </summary>
        public void QueueCheck()
        {
            while(QueueCheckNeeded)
            {
                try
                {
                  
                // Recovery step. A state of -1 means the service is still unreachable, so the pass
                // waits and retries. When the server reports Idle, the cached credentials log in
                // again; any other state keeps the session as it is. In both cases
                // CommunicationFailed is cleared and the window is refocused.
                if (CommunicationFailed)
                {
                    try
                    {                   
                        var state = GetWorkPlaceState();
                        if (state < 0)
                        {
                            Thread.Sleep(1000);
                            continue;
                        }
                        if (state == (int) WorkPlaceState.Idle)
                        {
                            var employee = ActionService.Instance().Login(PlaceInfo.ServiceCenterId,
                                                                          PlaceInfo.WorkPlaceId, _login, _password);
                            // Re-arms the uncompleted check, as a normal login does.
                            CheckForUncompleted = true;
                            CurrentEmployee = String.Format("{0} {1}", employee.FirstName, employee.LastName);
                            _currentEmployeeId = employee.EmployeeId;
                            WorkPlaceState = WorkPlaceState.Idle;
                        }
                        CommunicationFailed = false;
                        OnRequestFocus(null);
                    }
                    catch (ThreadAbortException)
                    {
                    }
                    catch (Exception)
                    {
                        Thread.Sleep(1000);
                        continue;
                    }
                }

                // This default instance is replaced when GetQueueState succeeds, or when the catch
                // below logs in again and reads the state once more.
                var queueState = new QueueState();
                try
                {
                    // The bound counts change only when this call succeeds; after a failure the
                    // previous values stay shown.
                    queueState = ActionService.Instance().GetQueueState(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId);
                    _isAlarm = queueState.IsAlarm;
                    TotalClientCount = queueState.TotalCustomers;
                    TotalJobCount = queueState.TotalJobs;
                    PersonalJobCount = queueState.PersonalJobs;
                    // While Idle, the idle measure is refreshed only when nobody waits, so it ages
                    // only while customers are waiting. In every other state it is refreshed on
                    // each pass.
                    if (WorkPlaceState == WorkPlaceState.Idle)
                    {
                        if (TotalClientCount == 0)
                            _lastTimeWorkplaceWasNotIdle = DateTime.Now;
                    }
                    else
                    {
                        _lastTimeWorkplaceWasNotIdle = DateTime.Now;
                    }
                    // In Idle or Break with customers waiting, the taskbar blinks. In other
                    // states, or with an empty queue, the blink stops and the progress state is
                    // cleared.
                    switch (WorkPlaceState)
                    {
                        case WorkPlaceState.Idle:
                        case WorkPlaceState.Break:
                            if (TotalClientCount != 0)
                            {
                                _taskbarTimer.Start();
                            }
                            else
                            {
                                _taskbarTimer.Stop();
                                ProgressState = TaskbarItemProgressState.None;
                            }
                            break;
                        case WorkPlaceState.LoggedOff:
                        case WorkPlaceState.Calling:
                        case WorkPlaceState.Processing:
                            if (_taskbarTimer.IsEnabled)
                                _taskbarTimer.Stop();
                            ProgressState = TaskbarItemProgressState.None;
                            break;
                    }
                }
                catch (Exception)
                {
                    // When the poll fails but the server still reports Idle, log in again with the
                    // cached credentials, and read the uncompleted count the re-armed check needs.
                    // Otherwise the rethrow reaches the outer catch, which waits a second before
                    // the loop carries on with the next pass.
                    if (GetWorkPlaceState() == (int)WorkPlaceState.Idle)
                    {
                        var employee = ActionService.Instance().Login(PlaceInfo.ServiceCenterId,
                                                                          PlaceInfo.WorkPlaceId, _login, _password);
                        CheckForUncompleted = true;
                        CurrentEmployee = String.Format("{0} {1}", employee.FirstName, employee.LastName);
                        _currentEmployeeId = employee.EmployeeId;
                        WorkPlaceState = WorkPlaceState.Idle;
                        queueState = ActionService.Instance().GetQueueState(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId);
                    }
                    else
                    {
                        throw;
                    }
                }
                // When an alarm first appears, its disconnect deadline is set once; TimeInAlarm 20
                // and CountTimeIdle 3 give 60 seconds. The timer is not restarted while the alarm
                // lasts, and it stops as soon as the alarm clears.
                if (_isAlarm && !_alarmTimer.IsEnabled)
                {
                    _alarmDisconnectTime = DateTime.Now.AddSeconds(WorkPlaceParameters.TimeInAlarm*WorkPlaceParameters.CountTimeIdle);
                    _alarmTimer.Start();
                }
                if (!_isAlarm && _alarmTimer.IsEnabled)
                    _alarmTimer.Stop();

                // A reminder is armed only when none is running, so its interval counts from when
                // the state began. Break and LoggedOff stop it.
                if (!_isAlarm && WorkPlaceParameters.ShowNotifications)
                {
                    switch (WorkPlaceState)
                    {
                        case WorkPlaceState.Idle:
                            // An emptied queue stops the idle reminder. The first waiting customer
                            // starts it with max(MaxIdleTime, 5) seconds.
                            if (TotalClientCount == 0 && _notificationTimer.IsEnabled)
                            {
                                _notificationTimer.Stop();
                            }

                            if (TotalClientCount != 0 && !_notificationTimer.IsEnabled)
                            {
                                _notificationTimer.Interval = TimeSpan.FromSeconds(Math.Max(WorkPlaceParameters.MaxIdleTime,
                                                                                            MinIdleTime));
                                _notificationTimer.Start();
                            }
                            break;

                        case WorkPlaceState.Calling:
                            if (!_notificationTimer.IsEnabled)
                            {
                                _notificationTimer.Interval =
                                    TimeSpan.FromSeconds(Math.Max(WorkPlaceParameters.MaxTimeToStart, MinWaitTime));
                                _notificationTimer.Start();
                            }
                            break;

                        case WorkPlaceState.Break:
                            if (_notificationTimer.IsEnabled)
                            {
                                _notificationTimer.Stop();
                            }
                            break;

                        case WorkPlaceState.Processing:
                            if (!_notificationTimer.IsEnabled)
                            {
                                // Uses the service's processing limit, raised to at least 60
                                // seconds. If the lookup fails it returns Int32.MaxValue, so the
                                // reminder is practically never due.
                                int timespan = GetMaxProcessingTime(CurrentCustomer.ServiceId);

                                _notificationTimer.Interval =
                                    TimeSpan.FromSeconds(Math.Max(timespan, MinProcessingInterval));
                                _notificationTimer.Start();
                            }
                            break;

                        case WorkPlaceState.LoggedOff:
                            if (_notificationTimer.IsEnabled)
                            {
                                _notificationTimer.Stop();
                            }
                            break;
                    }
                }
                // The uncompleted check runs after the sleep and uses the queueState read in this
                // pass.
                Thread.Sleep(TimeSpan.FromSeconds(QueueRefreshPeriod));
                if (!CheckForUncompleted)
                    continue;
                // When jobs remain, the message is shown once: LastErrorText then holds the same
                // text, and later passes skip it. The window hides during the box, then the next
                // customer is called. The job is started here unless JobAutoStart already started
                // it inside GetCustomerExecute.
                if (queueState.UncompleteCount != 0)
                {
                    if (YouHaveUncompletedJobs.CompareTo(LastErrorText) != 0)
                    {
                        OnRequestHide(null);
                        MessageBox.Show(YouHaveUncompletedJobs, Resources.AttentionMsg,
                                        MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        OnRequestFocus(null);
                        LastErrorText = YouHaveUncompletedJobs;
                        GetCustomerExecute();
                        if (!WorkPlaceParameters.JobAutoStart)
                            StartJobExecute();
                    }
                }
                else
                {
                    // No uncompleted jobs remain. Clearing the flag enables break,
                    // self-registration and resuming suspended jobs.
                    CheckForUncompleted = false;
                }

                 }
                catch
                {
                    Thread.Sleep(1000);
                }
            }
            // Signals Logoff and EnterSleepMode, which wait on this flag after clearing
            // QueueCheckNeeded.
            EndThread = true;
        }

        /// <summary>
        /// True whenever no poll thread is running. It starts true, so a logoff before any login
        /// does not wait.
        /// </summary>
        public bool EndThread { get; set; } = true;

        public bool QueueCheckNeeded
        {
            get { return _queueCheckNeeded; }
            set
            {
                if (_queueCheckNeeded == value) return;
                _queueCheckNeeded = value;
                RaisePropertyChanged(() => QueueCheckNeeded);
            }
        }

        /// <summary>
        /// While a shutdown waits for an upload, this disables the button panel and shows the
        /// upload adorner. It raises no change event for itself.
        /// </summary>
        public bool ShutdownAfterUploadRequested
        {
            get { return _shutdownAfterUploadRequested; }
            set
            {
                _shutdownAfterUploadRequested = value;
                this.ButtonPanelEnabled = !value;
                this.FileUploadAdornerVisibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Starting an upload shows the marker and sets the taskbar to Normal, which the
        /// ProgressState setter then holds. Ending it hides the marker, clears the taskbar state
        /// and resets progress to 1.
        /// </summary>
        public bool FileUploadInProgress
        {
            get => this._fileUploadInProgress;
            set
            {
                if (this._fileUploadInProgress == value) return;

                this._fileUploadInProgress = value;

                if (this._fileUploadInProgress)
                {
                    this.FileUploadMarkerVisibility = Visibility.Visible;
                    this.ProgressState = TaskbarItemProgressState.Normal;
                }
                else
                {
                    this.FileUploadMarkerVisibility = Visibility.Collapsed;
                    this.ProgressState = TaskbarItemProgressState.None;
                    this.FileUploadProgress = 1;
                }

                RaisePropertyChanged(() => FileUploadInProgress);
            }
        }

        public double FileUploadProgress
        {
            get => this._fileUploadProgress;
            set
            {
                if (this._fileUploadProgress == value) return;

                this._fileUploadProgress = value;

                RaisePropertyChanged(() => FileUploadProgress);
            }
        }

        public Visibility FileUploadMarkerVisibility
        {
            get => this._fileUploadMarkerVisibility;
            set
            {
                if (this._fileUploadMarkerVisibility == value) return;
                this._fileUploadMarkerVisibility = value;
                RaisePropertyChanged(() => FileUploadMarkerVisibility);
            }
        }

        public Visibility FileUploadAdornerVisibility
        {
            get => this._fileUploadAdornerVisibility;
            set
            {
                if (this._fileUploadAdornerVisibility == value) return;
                this._fileUploadAdornerVisibility = value;
                RaisePropertyChanged(() => FileUploadAdornerVisibility);
            }
        }

        /// <summary>
        /// Last error text. Alert sets it for errors that have an inner exception, and the
        /// uncompleted-jobs check uses it to show its message once.
        /// </summary>
        public string LastErrorText { get; set; }

        public bool AllowWindowHide
        {
            get { return _allowWindowHide; }
            set
            {
                if (value == _allowWindowHide) return;
                _allowWindowHide = value;
                RaisePropertyChanged(() => AllowWindowHide);
            }
        }

        public bool ButtonPanelEnabled
        {
            get { return _buttonPanelEnabled; }
            set
            {
                if (_buttonPanelEnabled == value) return;
                _buttonPanelEnabled = value;
                RaisePropertyChanged(() => ButtonPanelEnabled);
            }
        }

        /// <summary>
        /// Has no equality check and raises no change event for itself. Bindings follow
        /// ButtonPanelEnabled, which it sets to the opposite value, and NetworkAdornerVisibility,
        /// which becomes Visible on failure.
        /// </summary>
        public bool CommunicationFailed
        {
            get { return _communicationFailed; }
            set
            {
                _communicationFailed = value;
                ButtonPanelEnabled = !value;
                NetworkAdornerVisibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The CanExecute properties raised here read this flag, so their bound buttons refresh
        /// with it.
        /// </summary>
        public bool CheckForUncompleted
        {
            get { return _checkForUncompleted; }
            set
            {
                if (_checkForUncompleted == value) return;
                _checkForUncompleted = value;
                RaisePropertyChanged(() => CheckForUncompleted);
                RaisePropertyChanged(() => StartSuspendedJobCanExecute);
                RaisePropertyChanged(() => SelfRegistrationCanExecute);
                RaisePropertyChanged(() => BreakCanExecute);
            }
        }

        /// <summary>
        /// Central state switch. Each transition sets the bound visibilities, starts or stops the
        /// processing, end-of-day, alarm and call timers, and then raises every CanExecute property
        /// that reads the state. Setting the current state again does nothing, so re-entering
        /// Processing does not reset ProcessingTime.
        /// </summary>
        public WorkPlaceState WorkPlaceState
        {
            get { return _workPlaceState; }
            set
            {
                if (_workPlaceState == value) return;
                _workPlaceState = value;
                switch (value)
                {
                    case WorkPlaceState.LoggedOff:
                        LoginButtonVisibility = Visibility.Visible;

                        // Logging off stops the processing, end-of-day and alarm timers. The
                        // taskbar and reminder timers are stopped by Logoff and QueueCheck.
                        _processingTimer.Stop();
                        _endOfDayKickTimer.Stop();
                        _alarmTimer.Stop();

                        DropDownsEnabled = false;
                        break;

                    case WorkPlaceState.Idle:
                        LoginButtonVisibility = Visibility.Collapsed;
                        StartJobButtonVisibility = Visibility.Visible;

                        DropDownsEnabled = false;

                        _processingTimer.Stop();
                        _endOfDayKickTimer.Start();
                        _clientCallTimer.Stop();

                        ProcessingAreaVisibility = Visibility.Hidden;

                        // Idle replaces the current customer with an empty Customer; the
                        // CurrentCustomer setter then refreshes the job and client text from it.
                        CurrentCustomer = new Customer();

                        BreakAdornerVisibility = Visibility.Collapsed;
                        StartBreakButtonVisibility = Visibility.Visible;

                        InfoPanelMode = InfoPanelMode.Default;

                        // Self-registration reappears only if its bit is set in ButtonMask; for an
                        // enum value of 3 the test is ButtonMask & 8. Processing hides it, and the
                        // SelfRegButtonVisibility setter then shows the add-info button in its
                        // place.
                        var useSelfRegButton = (WorkPlaceParameters.ButtonMask & (1 << (int)ClerkButton.SelfRegister)) != 0;
                        SelfRegButtonVisibility = useSelfRegButton
                            ? Visibility.Visible
                            : Visibility.Collapsed;
                        break;

                    case WorkPlaceState.Break:
                        LoginButtonVisibility = Visibility.Collapsed;

                        _processingTimer.Stop();

                        BreakAdornerVisibility = Visibility.Visible;
                        StartBreakButtonVisibility = Visibility.Collapsed;

                        break;

                    case WorkPlaceState.Calling:
                        LoginButtonVisibility = Visibility.Collapsed;
                        StartJobButtonVisibility = Visibility.Visible;

                        _processingTimer.Stop();
                        _clientCallTimer.Start();

                        InfoPanelMode = InfoPanelMode.InWork;

                        break;

                    case WorkPlaceState.Processing:

                        LoginButtonVisibility = Visibility.Collapsed;
                        StartJobButtonVisibility = Visibility.Collapsed;

                        DropDownsEnabled = true;

                        // Every entry into Processing restarts the elapsed clock. The processing
                        // timer then advances it by one second per tick.
                        ProcessingTime = DateTime.MinValue;

                        _processingTimer.Start();
                        _clientCallTimer.Stop();
                        
                        ProcessingAreaVisibility = Visibility.Visible;

                        InfoPanelMode = InfoPanelMode.InWork;

                        SelfRegButtonVisibility = Visibility.Collapsed;
                        
                        break;
                }
                RaisePropertyChanged(() => WorkPlaceState);
                RaisePropertyChanged(() => WorkplaceSummary);
                RaisePropertyChanged(() => SuspendJobCanExecute);
                RaisePropertyChanged(() => StartSuspendedJobCanExecute);
                RaisePropertyChanged(() => SuspendJobForTimeCanExecute);
                RaisePropertyChanged(() => BreakCanExecute);
                RaisePropertyChanged(() => AddJobCanExecute);
                RaisePropertyChanged(() => DropJobCanExecute);
                RaisePropertyChanged(() => ChangeTaskCanExecute);
                RaisePropertyChanged(() => RedirectToResourceCanExecute);
                RaisePropertyChanged(() => RedirectToEmployeeCanExecute);
                RaisePropertyChanged(() => GetCustomerCanExecute);
                RaisePropertyChanged(() => StartJobCanExecute);
                RaisePropertyChanged(() => CompleteJobCanExecute);
                RaisePropertyChanged(() => ReCallClientCanExecute);
                RaisePropertyChanged(() => DropCustomerCanExecute);
                RaisePropertyChanged(() => SelfRegistrationCanExecute);
                RaisePropertyChanged(() => AddCustomerInfoCanExecute);
            }
        }

        /// <summary>
        /// Lets callers refresh the summary text, because some of its inputs, such as PlaceInfo, do
        /// not raise it.
        /// </summary>
        public void UpdateWorkplaceSummary()
        {
            RaisePropertyChanged(() => WorkplaceSummary);
        }

        /// <summary>
        /// Also raises ReCallClientCanExecute, which combines this flag with the state.
        /// </summary>
        public bool RecallAvailable
        {
            get { return _recallAvailable; }
            set
            {
                if (_recallAvailable == value) return;
                _recallAvailable = value;
                RaisePropertyChanged(() => RecallAvailable);
                RaisePropertyChanged(() => ReCallClientCanExecute);
            }
        }

        public DateTime ProcessingTime
        {
            get { return _processingTime; }
            set
            {
                if (_processingTime == value) return;
                _processingTime = value;
                RaisePropertyChanged(() => ProcessingTime);
            }
        }


        /// <summary>
        /// The logoff button is derived as the opposite: Visible here collapses logoff, and any
        /// other value shows it.
        /// </summary>
        public Visibility LoginButtonVisibility
        {
            get { return _loginButtonVisibility; }
            set
            {
                if (_loginButtonVisibility == value) return;
                _loginButtonVisibility = value;
                LogoffButtonVisibility = value == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged(() => LoginButtonVisibility);
            }
        }

        public Visibility LogoffButtonVisibility
        {
            get { return _logoffButtonVisibility; }
            set
            {
                if (_loginButtonVisibility == value) return;
                _logoffButtonVisibility = value;
                RaisePropertyChanged(() => LogoffButtonVisibility);
            }
        }

        /// <summary>
        /// Keeps the start and complete buttons as opposites.
        /// </summary>
        public Visibility StartJobButtonVisibility
        {
            get { return _startJobButtonVisibility; }
            set
            {
                if (_startJobButtonVisibility == value) return;
                _startJobButtonVisibility = value;
                CompleteJobButtonVisibility = value == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged(() => StartJobButtonVisibility);
            }
        }

        public Visibility CompleteJobButtonVisibility
        {
            get { return _completeJobButtonVisibility; }
            set
            {
                if (_completeJobButtonVisibility == value) return;
                _completeJobButtonVisibility = value;
                RaisePropertyChanged(() => CompleteJobButtonVisibility);
            }
        }

        /// <summary>
        /// Keeps the start and stop break buttons as opposites.
        /// </summary>
        public Visibility StartBreakButtonVisibility
        {
            get { return _startBreakButtonVisibility; }
            set
            {
                if (_startBreakButtonVisibility == value) return;
                _startBreakButtonVisibility = value;
                StopBreakButtonVisibility = value == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged(() => StartBreakButtonVisibility);
            }
        }

        public Visibility StopBreakButtonVisibility
        {
            get { return _stopBreakButtonVisibility; }
            set
            {
                if (_stopBreakButtonVisibility == value) return;
                _stopBreakButtonVisibility = value;
                RaisePropertyChanged(() => StopBreakButtonVisibility);
            }
        }

        public Visibility BreakButtonBlockVisibility
        {
            get { return _breakButtonBlockVisibility; }
            set
            {
                if (_breakButtonBlockVisibility == value) return;
                _breakButtonBlockVisibility = value;
                RaisePropertyChanged(() => BreakButtonBlockVisibility);
            }
        }

        /// <summary>
        /// The add-customer-info button is the opposite of self-registration. WorkPlaceParameters
        /// is raised too, so bindings on it refresh.
        /// </summary>
        public Visibility SelfRegButtonVisibility
        {
            get { return _selfRegButtonVisibility; }
            set
            {
                if (_selfRegButtonVisibility == value) return;
                _selfRegButtonVisibility = value;
                AddCustomerInfoVisibility = value == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                RaisePropertyChanged(() => WorkPlaceParameters);
                RaisePropertyChanged(() => SelfRegButtonVisibility);
                RaisePropertyChanged(() => AddCustomerInfoVisibility);
            }
        }

        public Visibility AddCustomerInfoVisibility
        {
            get { return _addCustomerInfoVisibility; }
            set
            {
                if (_addCustomerInfoVisibility == value) return;
                _addCustomerInfoVisibility = value;
                RaisePropertyChanged(() => AddCustomerInfoVisibility);
            }
        }

        public Visibility AddCustomerInfoBlockVisibility
        {
            get { return _addCustomerInfoBlockVisibility; }
            set
            {
                if (_addCustomerInfoBlockVisibility == value) return;
                _addCustomerInfoBlockVisibility = value;
                RaisePropertyChanged(() => AddCustomerInfoBlockVisibility);
            }
        }

        public Visibility SuspendButtonVisibility
        {
            get { return _suspendButtonVisibility; }
            set
            {
                if (_suspendButtonVisibility == value) return;
                _suspendButtonVisibility = value;
                RaisePropertyChanged(() => SuspendButtonVisibility);
                RaisePropertyChanged(() => SuspendDropDownVisibility);
            }
        }

        public Visibility SuspendForTimeButtonVisibility
        {
            get { return _suspendForTimeButtonVisibility; }
            set
            {
                if (_suspendForTimeButtonVisibility == value) return;
                _suspendForTimeButtonVisibility = value;
                RaisePropertyChanged(() => SuspendForTimeButtonVisibility);
                RaisePropertyChanged(() => SuspendDropDownVisibility);
            }
        }

        public Visibility AddJobButtonVisibility
        {
            get { return _addJobButtonVisibility; }
            set
            {
                if (_addJobButtonVisibility == value) return;
                _addJobButtonVisibility = value;
                RaisePropertyChanged(() => AddJobButtonVisibility);
                RaisePropertyChanged(() => JobOpsDropDownVisibility);
            }
        }

        public Visibility ChangeJobButtonVisibility
        {
            get { return _changeJobButtonVisibility; }
            set
            {
                if (_changeJobButtonVisibility == value) return;
                _changeJobButtonVisibility = value;
                RaisePropertyChanged(() => ChangeJobButtonVisibility);
                RaisePropertyChanged(() => JobOpsDropDownVisibility);
            }
        }

        public Visibility DropJobButtonVisibility
        {
            get { return _dropJobButtonVisibility; }
            set
            {
                if (_dropJobButtonVisibility == value) return;
                _dropJobButtonVisibility = value;
                RaisePropertyChanged(() => DropJobButtonVisibility);
                RaisePropertyChanged(() => JobOpsDropDownVisibility);
            }
        }

        public Visibility RedirectToEmployeeButtonVisibility
        {
            get { return _redirectToEmployeeButtonVisibility; }
            set
            {
                if (_redirectToEmployeeButtonVisibility == value) return;
                _redirectToEmployeeButtonVisibility = value;
                RaisePropertyChanged(() => RedirectToEmployeeButtonVisibility);
            }
        }

        public Visibility RedirectToResourceButtonVisibility
        {
            get { return _redirectToResourceButtonVisibility; }
            set
            {
                if (_redirectToResourceButtonVisibility == value) return;
                _redirectToResourceButtonVisibility = value;
                RaisePropertyChanged(() => RedirectToResourceButtonVisibility);
            }
        }

        public Visibility RecallButtonVisibility
        {
            get { return _recallButtonVisibility; }
            set
            {
                if (_recallButtonVisibility == value) return;
                _recallButtonVisibility = value;
                RaisePropertyChanged(() => RecallButtonVisibility);
            }
        }

        public Visibility DropCustomerButtonVisibility
        {
            get { return _dropCustomerButtonVisibility; }
            set
            {
                if (_dropCustomerButtonVisibility == value) return;
                _dropCustomerButtonVisibility = value;
                RaisePropertyChanged(() => DropCustomerButtonVisibility);
            }
        }

        /// <summary>
        /// Collapsed only when neither suspend button is Visible. For example, Suspend Collapsed
        /// with SuspendForTime Hidden collapses the drop-down.
        /// </summary>
        public Visibility SuspendDropDownVisibility
        {
            get
            {
                if (SuspendButtonVisibility != Visibility.Visible && SuspendForTimeButtonVisibility != Visibility.Visible)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Same rule for the job-operations drop-down: it collapses only when none of its three
        /// buttons is Visible.
        /// </summary>
        public Visibility JobOpsDropDownVisibility
        {
            get
            {
                if (AddJobButtonVisibility != Visibility.Visible && ChangeJobButtonVisibility != Visibility.Visible &&
                    DropJobButtonVisibility != Visibility.Visible)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public Visibility OpenEquipmentDialogButtonVisibility
        {
            get { return _openEquipmentDialogButtonVisibility; }
            set
            {
                if (_openEquipmentDialogButtonVisibility == value) return;
                _openEquipmentDialogButtonVisibility = value;
                RaisePropertyChanged(() => OpenEquipmentDialogButtonVisibility);
            }
        }

        public Visibility ReceiptLetterVisibility
        {
            get { return _receiptLetterVisibility; }
            set
            {
                if (_receiptLetterVisibility == value) return;
                _receiptLetterVisibility = value;
                RaisePropertyChanged(() => ReceiptLetterVisibility);
            }
        }

        public Visibility ProcessingAreaVisibility
        {
            get { return _processingAreaVisibility; }
            set
            {
                if (_processingAreaVisibility == value) return;
                _processingAreaVisibility = value;
                RaisePropertyChanged(() => ProcessingAreaVisibility);
            }
        }

        public Visibility ChoseQueueCustomerVisibility
        {
            get { return _choseQueueCustomerVisibility; }
            set
            {
                if (_choseQueueCustomerVisibility == value) return;
                _choseQueueCustomerVisibility = value;
                RaisePropertyChanged(() => ChoseQueueCustomerVisibility);
            }
        }

        public bool DropDownsEnabled
        {
            get { return _dropDownsEnabled; }
            set
            {
                if (_dropDownsEnabled == value) return;
                _dropDownsEnabled = value;
                RaisePropertyChanged(() => DropDownsEnabled);
            }
        }

        public Visibility BreakAdornerVisibility
        {
            get { return _breakAdornerVisibility; }
            set
            {
                if (_breakAdornerVisibility == value) return;
                _breakAdornerVisibility = value;
                RaisePropertyChanged(() => BreakAdornerVisibility);
            }
        }

        public Visibility NetworkAdornerVisibility
        {
            get { return _networkAdornerVisibility; }
            set
            {
                if (_networkAdornerVisibility == value) return;
                _networkAdornerVisibility = value;
                RaisePropertyChanged(() => NetworkAdornerVisibility);
            }
        }

        public string CurrentEmployee
        {
            get { return _currentEmployee; }
            set
            {
                if (_currentEmployee == value) return;
                _currentEmployee = value;
                RaisePropertyChanged(() => CurrentEmployee);
            }
        }

        /// <summary>
        /// Changing the employee raises CurrentEmployee, the bound name text. Once it is set, the
        /// WorkPlaceParameters getter may fetch parameters lazily.
        /// </summary>
        public Employee EmployeeInstance
        {
            get { return _employeeInstance; }
            set
            {
                if (_employeeInstance == value) return;
                _employeeInstance = value;
                RaisePropertyChanged(() => CurrentEmployee);
            }
        }

        /// <summary>
        /// Compares by reference. A changed field on the same instance therefore needs a different
        /// instance, as AddJobExecute and ChangeTaskExecute arrange, or a direct
        /// RaisePropertyChanged. Assigning derives the job name, client line and receipt text.
        /// </summary>
        public Customer CurrentCustomer
        {
            get { return _currentCustomer; }
            set
            {
                if (CurrentCustomer == value) return;
                _currentCustomer = value;
                RaisePropertyChanged(() => CurrentCustomer);
                RaisePropertyChanged(() => ClientContacts);

               
               
                ExecutingJob = CurrentCustomer.ServiceName;
                ClientInfo = string.Format(Resources.ClientInfoMsg, CurrentCustomer.CustomerTypeDescription, CurrentCustomer.CustomerPhone, Environment.NewLine);
                // Receipt text examples: number 0 gives an empty string. Letter "A" with number 12
                // gives "A - 12" and shows the letter mark; no letter gives "12" and hides the
                // mark.
                if (CurrentCustomer.ReceiptNumber == 0)
                    ExecutingReceipt= "";else
                {
                    ExecutingReceipt = CurrentCustomer.ReceiptLetter.Length == 0
                        ? CurrentCustomer.ReceiptNumber.ToString()
                        : string.Format("{0} - {1}", CurrentCustomer.ReceiptLetter, CurrentCustomer.ReceiptNumber);
                    ReceiptLetterVisibility = CurrentCustomer.ReceiptLetter.Length == 0
                        ? Visibility.Collapsed
                        : Visibility.Visible;
                }
            }
        }

        public string ExecutingJob
        {
            get { return _executingJob; }
            set
            {
                if (_executingJob == value) return;
                _executingJob = value;
                RaisePropertyChanged(() => ExecutingJob);
            }
        }

        public string ClientInfo
        {
            get { return _clientInfo; }
            set
            {
                if (_clientInfo == value) return;
                _clientInfo = value;
                RaisePropertyChanged(() => ClientInfo);
            }
        }

        /// <summary>
        /// A change also refreshes the summary and whether a customer can be called.
        /// </summary>
        public int TotalClientCount
        {
            get { return _totalClientCount; }
            set
            {
                if (_totalClientCount == value) return;
                _totalClientCount = value;
                RaisePropertyChanged(() => TotalClientCount);
                RaisePropertyChanged(() => WorkplaceSummary);
                RaisePropertyChanged(() => GetCustomerCanExecute);
            }
        }

        public int TotalJobCount
        {
            get { return _totalJobCount; }
            set
            {
                if (_totalJobCount == value) return;
                _totalJobCount = value;
                RaisePropertyChanged(() => TotalJobCount);
                RaisePropertyChanged(() => WorkplaceSummary);
            }
        }

        public int PersonalJobCount
        {
            get { return _personalJobCount; }
            set
            {
                if (_personalJobCount == value) return;
                _personalJobCount = value;
                RaisePropertyChanged(() => PersonalJobCount);
            }
        }

        public string ExecutingReceipt
        {
            get { return _executingReceipt; }
            set
            {
                if (_executingReceipt == value) return;
                _executingReceipt = value;
                RaisePropertyChanged(() => ExecutingReceipt);
            }
        }

        /// <summary>
        /// In Idle it shows only the place number. Otherwise it adds the queue count, plus the
        /// personal job count when that is not zero.
        /// </summary>
        public string WorkplaceSummary
        {
            get
            {
                return WorkPlaceState == WorkPlaceState.Idle
                    ? string.Format(Resources.WPSummaryMsg1, PlaceInfo.WorkPlaceDisplayNumber)
                    : (PersonalJobCount != 0 ? string.Format(Resources.WPSummaryMsg2, PlaceInfo.WorkPlaceDisplayNumber, TotalClientCount, PersonalJobCount) : string.Format(Resources.WPSummaryMsg3, PlaceInfo.WorkPlaceDisplayNumber, TotalClientCount));
            }
        }

        /// <summary>
        /// Joins phone and email with "; " when both are non-empty. Otherwise it returns whichever
        /// one is present, or an empty string.
        /// </summary>
        public string ClientContacts
        {
            get
            {
                if (CurrentCustomer == null)
                    return "";
                return CurrentCustomer.CustomerPhone == ""
                    ? (CurrentCustomer.CustomerEmail == "" ? "" : CurrentCustomer.CustomerEmail)
                    : (CurrentCustomer.CustomerEmail != ""
                            ? String.Format("{0}; {1}", CurrentCustomer.CustomerPhone, CurrentCustomer.CustomerEmail)
                            : CurrentCustomer.CustomerPhone);
            }
        }

        /// <summary>
        /// In minimalistic mode the break adorner gets a left margin of 100.
        /// </summary>
        public Thickness BreakAdornerMargin
        {
            get { return WindowMode == WindowMode.Default ? new Thickness(0) : new Thickness(100, 0, 0, 0); }
        }

        public PlaceInfo PlaceInfo
        {
            get { return _placeInfo; }
            set
            {
                if (_placeInfo == value) return;
                _placeInfo = value;
                RaisePropertyChanged(() => PlaceInfo);
            }
        }

        /// <summary>
        /// Reading before anything is loaded fetches parameters from the server once an employee is
        /// set; before that it can return null.
        /// </summary>
        public WorkPlaceParameters WorkPlaceParameters
        {
            get
            {
                if (_workPlaceParameters == null && EmployeeInstance != null)
                    _workPlaceParameters = GetParameters();
                return _workPlaceParameters;
            }
            // A new parameters object re-applies ButtonMask: bit n, where n is the ClerkButton
            // value, shows or collapses that button. The redirect buttons are also hidden when
            // BindType ties work to the other kind of target.
            set
            {
                if (_workPlaceParameters == value) return;
                _workPlaceParameters = value;

                //show/hide buttons
                foreach (int mask in Enum.GetValues(typeof(ClerkButton)))
                {
                    var isVisible = (WorkPlaceParameters.ButtonMask & (1 << mask)) != 0;
                    switch ((ClerkButton)mask)
                    {
                        case ClerkButton.AddTask:
                            AddJobButtonVisibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
                            break;
                        case ClerkButton.Break:
                            BreakButtonBlockVisibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
                            break;
                        case ClerkButton.ChangeTask:
                            ChangeJobButtonVisibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
                            break;
                        case ClerkButton.DropCustomer:
                            DropCustomerButtonVisibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
                            break;
                        case ClerkButton.DropJob:
                            DropJobButtonVisibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
                            break;
                        case ClerkButton.Recall:
                            RecallButtonVisibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
                            break;
                        case ClerkButton.RederictToWorkplace:
                            RedirectToResourceButtonVisibility = isVisible && WorkPlaceParameters.BindType != (int)WorkingProcessBindType.Employee
                                                                     ? Visibility.Visible
                                                                     : Visibility.Collapsed;
                            break;
                        case ClerkButton.RedirectToEmployee:
                            RedirectToEmployeeButtonVisibility = isVisible &&
                                                                 WorkPlaceParameters.BindType !=
                                                                 (int)WorkingProcessBindType.WorkPlace
                                                                     ? Visibility.Visible
                                                                     : Visibility.Collapsed;
                            break;
                        case ClerkButton.SelfRegister:
                            SelfRegButtonVisibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
                            break;
                        case ClerkButton.Suspend:
                            SuspendButtonVisibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
                            break;
                        case ClerkButton.SuspendForTime:
                            SuspendForTimeButtonVisibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
                            break;
                        case ClerkButton.AddInfo:
                            AddCustomerInfoBlockVisibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
                            // AddInfo controls only the block; the button inside stays collapsed
                            // until self-registration is hidden.
                            AddCustomerInfoVisibility = Visibility.Collapsed;
                            break;
                        case ClerkButton.ChoseCustomer:
                            ChoseQueueCustomerVisibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
                            break;
                        case ClerkButton.EquipmentDialog:
                            OpenEquipmentDialogButtonVisibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
                            break;
                    }
                }
                // Bit 31 of ButtonMask selects the minimalistic layout; the lower bits are button
                // flags.
                WindowMode = ((WorkPlaceParameters.ButtonMask >> 31) & 1) == 0
                                 ? WindowMode.Default
                                 : WindowMode.Minimalistic;
            }
        }

        public int ReCallCount
        {
            get { return _reCallCount; }
            set
            {
                if (_reCallCount == value) return;
                _reCallCount = value;
                RaisePropertyChanged(() => ReCallCount);
            }
        }

        #region InfoPanel

        public Visibility DefaultInfoPanelVisibility
        {
            get { return _defaultInfoPanelVisibility; }
            set
            {
                if (_defaultInfoPanelVisibility == value) return;
                _defaultInfoPanelVisibility = value;
                RaisePropertyChanged(() => DefaultInfoPanelVisibility);
            }
        }

        public Visibility InWorkInfoPanelVisibility
        {
            get { return _inWorkInfoPanelVisibility; }
            set
            {
                if (_inWorkInfoPanelVisibility == value) return;
                _inWorkInfoPanelVisibility = value;
                RaisePropertyChanged(() => InWorkInfoPanelVisibility);
            }
        }

        public Visibility DefaultMinimalisticInfoPanelVisibility
        {
            get { return _defaultMinimalisticInfoPanelVisibility; }
            set
            {
                if (_defaultMinimalisticInfoPanelVisibility == value) return;
                _defaultMinimalisticInfoPanelVisibility = value;
                RaisePropertyChanged(() => DefaultMinimalisticInfoPanelVisibility);
            }
        }

        public Visibility InWorkMinimalisticInfoPanelVisibility
        {
            get { return _inWorkMinimalisticInfoPanelVisibility; }
            set
            {
                if (_inWorkMinimalisticInfoPanelVisibility == value) return;
                _inWorkMinimalisticInfoPanelVisibility = value;
                RaisePropertyChanged(() => InWorkMinimalisticInfoPanelVisibility);
            }
        }

        /// <summary>
        /// Takes effect only while the info panel is in Default mode. It then shows the default
        /// panel for the chosen layout without collapsing the other panels.
        /// </summary>
        public WindowMode WindowMode
        {
            get { return _windowMode; }
            set
            {
                if (InfoPanelMode != InfoPanelMode.Default) return;
                _windowMode = value;
                if (_windowMode == WindowMode.Minimalistic)
                {
                    DefaultMinimalisticInfoPanelVisibility = Visibility.Visible;
                }
                else
                {
                    DefaultInfoPanelVisibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Shows exactly one of the four panels, picked by the pair of InfoPanelMode and
        /// WindowMode; for example, InWork with Minimalistic shows only
        /// InWorkMinimalisticInfoPanel.
        /// </summary>
        public InfoPanelMode InfoPanelMode
        {
            get { return _infoPanelMode; }
            set
            {
                if (_infoPanelMode == value) return;
                _infoPanelMode = value;

                if (_infoPanelMode == InfoPanelMode.Default)
                {
                    if (WindowMode == WindowMode.Default)
                    {
                        DefaultInfoPanelVisibility = Visibility.Visible;
                        InWorkInfoPanelVisibility = Visibility.Collapsed;
                        DefaultMinimalisticInfoPanelVisibility = Visibility.Collapsed;
                        InWorkMinimalisticInfoPanelVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        DefaultInfoPanelVisibility = Visibility.Collapsed;
                        InWorkInfoPanelVisibility = Visibility.Collapsed;
                        DefaultMinimalisticInfoPanelVisibility = Visibility.Visible;
                        InWorkMinimalisticInfoPanelVisibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    if (WindowMode == WindowMode.Default)
                    {
                        DefaultInfoPanelVisibility = Visibility.Collapsed;
                        InWorkInfoPanelVisibility = Visibility.Visible;
                        DefaultMinimalisticInfoPanelVisibility = Visibility.Collapsed;
                        InWorkMinimalisticInfoPanelVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        DefaultInfoPanelVisibility = Visibility.Collapsed;
                        InWorkInfoPanelVisibility = Visibility.Collapsed;
                        DefaultMinimalisticInfoPanelVisibility = Visibility.Collapsed;
                        InWorkMinimalisticInfoPanelVisibility = Visibility.Visible;
                    }
                }
            }
        }

        #endregion //InfoPanel

        /// <summary>
        /// During an upload every assignment stores Normal, so blinking or clearing cannot hide the
        /// upload progress; the change event is still raised.
        /// </summary>
        public TaskbarItemProgressState ProgressState
        {
            get
            {
                return _progressState;
            }
            set
            {
                if (_progressState == value)
                    return;

                if (this.FileUploadInProgress)
                {
                    this._progressState = TaskbarItemProgressState.Normal;
                    this.RaisePropertyChanged(() => ProgressState);
                    return;
                }

                this._progressState = value;
                RaisePropertyChanged(() => ProgressState);
            }
        }
        #region Public methods

        private void CloseWindowExecute()
        {
        }

        private bool CloseWindowCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Hiding is requested from the window through RequestHide; HideWindowCanExecute gates it
        /// with AllowWindowHide.
        /// </summary>
        private void HideWindowExecute()
        {
            OnRequestHide(null);
        }

        private bool HideWindowCanExecute()
        {
            return AllowWindowHide;
        }

        #endregion

        /// <summary>
        /// Authorizes the Windows user against the directory named by PlaceInfo.LDAPName, written
        /// as "path" or "path:server". On success it stores the user's short details and post for
        /// LoginExecute. Format and directory errors are rethrown; any other failure is alerted and
        /// the method returns false.
        /// </summary>
        private bool LoginWithWindowsAccount()
        {

            bool isAuthorized = false;

            try
            {

                string LDAPName = PlaceInfo.LDAPName;
                string LDAPPath = null;
                string LDAPServer = null;


                // An empty name leaves path and server null. A null name is rejected as a server
                // data error. More than one colon, or an empty path before the colon, is a format
                // error.
                if (LDAPName != string.Empty)
                {
                    if (LDAPName != null)
                    {
                        var fullLDAPName = LDAPName.Split(':');
                        if (fullLDAPName.Length == 2)
                        {
                            LDAPPath = fullLDAPName[0];
                            LDAPServer = fullLDAPName[1];

                            if (LDAPPath == string.Empty)
                            {
                                throw new FormatException(string.Format(Resources.WrongLDAPNameFormatMsg + " Class ClercWindowVM, method LoginWithWindowsAccount", LDAPName));
                            }
                        }
                        else if (fullLDAPName.Length == 1)
                        {
                            LDAPPath = fullLDAPName[0];
                        }
                        else
                        {
                            throw new FormatException(string.Format(Resources.WrongLDAPNameFormatMsg + " Class ClercWindowVM, method LoginWithWindowsAccount", LDAPName));
                        }
                    }
                    else
                    {
                        throw new IncorrectServerDataException(Resources.LDAPNameNullMsg + " Сlass ClerkWindowVM, method LoginWithWindowsAccount()");
                    }
                }


                AutoAuthorizer AccessManager;

                if (LDAPServer != null)
                {
                    AccessManager = new AutoAuthorizer(LDAPPath, LDAPServer);
                }
                else
                {
                    AccessManager = new AutoAuthorizer(LDAPPath);
                }

                // The place must carry a role list; without one, a plain exception is thrown and
                // reaches the alert handler at the end.
                if (PlaceInfo.Roles == null)
                {
                    throw new Exception(string.Format(Resources.RolesNullMsg));
                }

                int postId;
                // On success the postId from Authorize is stored with the user details and later
                // sent to LoginAD.
                if (AccessManager.Authorize(PlaceInfo.Roles.ToArray(), PlaceInfo.PostId.ToArray(), out postId))
                {
                    _smallUserDetail = AccessManager.ADUserDetail.GetSmallUserDetail();
                    _smallUserDetail.PostId = postId;
                    isAuthorized = true;
                }
                else
                {
                    isAuthorized = false;
                }
            }
            catch (NullException nex)
            {
                // NullException becomes a plain Exception with an extra hint appended to its
                // message.
                throw new Exception(nex.Message + Resources.WP_LDAPNameIsEmptyMsg);
            }
            catch (FormatException fex)
            {
                throw fex;
            }
            catch (IncorrectServerDataException isdex)
            {
                throw isdex;
            }
            catch (AccessRightsException arex)
            {
                throw arex;
            }
            catch (ConnectionLDAPChannelException ccex)
            {
                throw ccex;
            }
            catch (LDAPUserSearchException usex)
            {
                throw usex;
            }
            catch (Exception ex)
            {
                // Other failures are alerted here, and the method reports not authorized.
                Alert(ex);
            }

            return isAuthorized;
        }

        /// <summary>
        /// Logs in by one of three paths: directory user details, a login dialog, or automatic
        /// login. A non-null employee then starts the poll thread, schedules the upload of pending
        /// recordings and enters Idle. Cancelling the dialog changes nothing except the focus
        /// request.
        /// </summary>
        private void LoginExecute()
        {
            try
            {
                Employee employee = null;

                if (PlaceInfo.LDAPAuth != WorkPlaceAutoLoginType.NoAutoLogin)
                {
                    if (_smallUserDetail != null)
                    {
                        employee = ActionService.Instance().LoginAD(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId, _smallUserDetail.LoginName, _smallUserDetail.FirstName, 
                                                                    _smallUserDetail.LastName, _smallUserDetail.InitialName, _smallUserDetail.PostId);
                    }
                    else
                    {
                        throw new NullException("Parameter '_smallUserDetail', method LoginExecute, class ClerkWindowVM, namespace ClerkLibrary.ViewModel");
                    }
                }
                else if (PlaceInfo.AutoLogin == WorkPlaceAutoLoginType.NoAutoLogin)
                {
                    var dialogWindow = new LoginDialog { Login = _login };
                    if (Convert.ToBoolean(dialogWindow.ShowDialog()))
                    {
                        // Keeps the credentials for silent relogin after failures and after
                        // resume.
                        _login = dialogWindow.Login;
                        _password = dialogWindow.Password;
                        employee = ActionService.Instance().Login(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId, dialogWindow.Login, dialogWindow.Password);
                    }
                }
                else
                {
                    // Automatic-login places skip the dialog. The arguments are fixed in the call
                    // and are not cached for relogin.
                    employee = ActionService.Instance().Login(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId, "1", "1");
                }
                if (employee != null)
                {
                    EmployeeInstance = employee;
                    CurrentEmployee = String.Format("{0} {1}", employee.FirstName, employee.LastName);
                    _currentEmployeeId = employee.EmployeeId;
                    // Saves the login name, so the next start pre-fills the dialog.
                    SaveLogin();
                    QueueCheckNeeded = true;
                    // A new poll thread is started for each login. Logoff stops it through
                    // QueueCheckNeeded and waits on EndThread, which is reset for this thread.
                    EndThread = false;
                    _queueStateThread = new Thread(QueueCheck) { Name = "QueueStateThread" };
                    _queueStateThread.Start();
                    // After five seconds, a pool task reads the upload endpoint from the
                    // executable's settings and sends any recordings kept from earlier sessions. A
                    // missing setting or a null recorder fails only inside that task.
                    Task.Factory.StartNew(() =>
                        {
                            Thread.Sleep(5000);
                            var Configuration = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
                            string OrganisationGuid = Configuration.AppSettings.Settings["OrganisationGuid"].Value;
                            string Host = Configuration.AppSettings.Settings["Host"].Value;
                            string AdminPort = Configuration.AppSettings.Settings["AdminPort"].Value;
                            string ControllerAction = Configuration.AppSettings.Settings["ControllerAction"].Value;


                            int ServiceCenterId = PlaceInfo.ServiceCenterId;
                            string HostFull = string.Format("http://{0}:{1}", Host, AdminPort);

                            _recorder.SendAllToServer(HostFull, ControllerAction, OrganisationGuid, EmployeeInstance, ServiceCenterId, true);
                        });
                    
                    _lastTimeWorkplaceWasNotIdle = DateTime.Now;
                    // Entering Idle starts the end-of-day timer and shows the idle buttons.
                    WorkPlaceState = WorkPlaceState.Idle;
                }
                OnRequestFocus(null);

            }
            catch (Exception ex)
            {
                Alert(ex);
            }
        }

        private bool LoginCanExecute()
        {
            return WorkPlaceState == WorkPlaceState.LoggedOff;
        }

        private void LogoffExecute()
        {
            Logoff();
        }

        private bool LogoffCanExecute()
        {
            return WorkPlaceState == WorkPlaceState.Idle;
        }

        /// <summary>
        /// Toggles a break. When on Break it completes the break. Otherwise it lists the allowed
        /// break types, asks only when there is more than one, and starts the chosen type. If no
        /// type is allowed, nothing happens.
        /// </summary>
        private void BreakExecute()
        {
            try
            {
                if (WorkPlaceState == WorkPlaceState.Break)
                {
                    ActionService.Instance().CompleteBreak(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId);
                    WorkPlaceState = WorkPlaceState.Idle;
                }
                else
                {
                    var breaks = GetBreaksInfo();

                    if (breaks.Count() < 1)
                        return;

                    BreakInfo info = null;
                    if (breaks.Count() > 1)
                    {
                        var dialogWindow = new SelectBreakTypeDialog(Resources.InformationWindow, Resources.BreakTypeLabel,
                                                                 breaks);
                        if (!Convert.ToBoolean(dialogWindow.ShowDialog())) return;
                        info = ((BreakInfo)dialogWindow.breakTypeList.SelectedItem);
                        if (info == null) return;
                    }
                    else
                    {
                        info = breaks.First();
                    }

                    ActionService.Instance().StartBreak(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId, info.BreakTypeId);
                    BreakType = info.BreakTypeDescription;
                    
                    WorkPlaceState = WorkPlaceState.Break;
                   
                }
                OnRequestFocus(null);
            }
            catch (Exception ex)
            {
                Alert(ex);
            }
        }

        /// <summary>
        /// Enabled only in Idle or Break, and only after the uncompleted check has cleared.
        /// </summary>
        public bool BreakCanExecute
        {
            get { return !CheckForUncompleted && (WorkPlaceState == WorkPlaceState.Idle | WorkPlaceState == WorkPlaceState.Break); }
        }

        /// <summary>
        /// Calls the next customer; a null from the server means nobody was taken, and nothing
        /// changes. With JobAutoStart the job starts at once. Otherwise the place goes to Calling
        /// and, when ReCallAuto is on, automatic recalls are armed.
        /// </summary>
        private void GetCustomerExecute()
        {
            try
            {
                var customer = ActionService.Instance().GetCustomer(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId);
                if (customer == null)
                    return;
                CurrentCustomer = customer;
                if (_notificationTimer.IsEnabled)
                {
                    _notificationTimer.Stop();
                }

                if (WorkPlaceParameters.JobAutoStart)
                {
                    StartJobExecute();
                }
                else
                {
                    WorkPlaceState = WorkPlaceState.Calling;
                        
                    if (WorkPlaceParameters.ReCallAuto)
                    {
                        _recallCounter = WorkPlaceParameters.ReCallCount;
                        _clientReCallTimer.Interval = TimeSpan.FromSeconds(WorkPlaceParameters.RecallTimeInt);
                        // Detaching before attaching keeps the handler from being added twice over
                        // repeated calls.
                        _clientReCallTimer.Tick -= ClientReCallTimer_Tick;
                        _clientReCallTimer.Tick += ClientReCallTimer_Tick;
                        _clientReCallTimer.Start();
                    }
                }
                if (_notifyMessageMgr != null)
                    _notifyMessageMgr.Clear();
                this.OnRequestShow(null);
                this.OnRequestFocus(null);
            }
            catch (Exception ex)
            {
                Alert(ex);
            }
        }

        /// <summary>
        /// Each tick recalls the customer and counts down; the tick after the counter reaches zero
        /// stops the timer and opens the drop dialog. With ReCallCount 2 the customer is recalled
        /// twice, the third tick offers the drop, and the prefilled comment carries ReCallCount +
        /// 1, that is 3.
        /// </summary>
        private void ClientReCallTimer_Tick(object sender, EventArgs args)
        {
            if (_recallCounter <= 0)
            {
                _clientReCallTimer.Stop();
                
                DropCustomerEx(Resources.DropCustomerDlgTitile, Resources.CommentLabel,
                                               String.Format(Resources.ReCallDropMsg,
                                                             WorkPlaceParameters.ReCallCount + 1));
            }
            else
            {
                ReCallClientExecute();
                _recallCounter--;
            }
        }
              
        

        /// <summary>
        /// Calling a customer needs Idle and a non-empty queue.
        /// </summary>
        public bool GetCustomerCanExecute
        {
            get { return WorkPlaceState == WorkPlaceState.Idle && TotalClientCount != 0; }
        }

        /// <summary>
        /// Registers a walk-in customer at this place. It needs at least one processable job, one
        /// language and one active customer type, then reads the dialog fields, adds the customer
        /// and starts the job. Any failure resets the current customer to an empty one.
        /// </summary>
        private void SelfRegistrationExecute()
        {
            try
            {
                var jobs = GetJobs().Where(j => j.CanProcess).OrderByDescending(j => j.SortWeight);
                if (jobs.Count() == 0)
                {
                    MessageBox.Show(Resources.WPNoServiceToExecuteMsg, Resources.AttentionMsg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                var langList = GetLanguages();
                if (langList.Count() == 0)
                {
                    MessageBox.Show(Resources.WPNoLangListMsg, Resources.AttentionMsg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                var customerTypeList = GetCustomerTypes();
                if (customerTypeList.Count(ct => ct.IsActive) == 0)
                {
                    MessageBox.Show(Resources.WPNoCustomerTypesMsg, Resources.AttentionMsg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                var dialogWindow = new NewCustomerDialog(Resources.NewCustomerDlgTitle, Resources.ServiceLabel, jobs, customerTypeList, langList);
                if (!Convert.ToBoolean(dialogWindow.ShowDialog())) return;

                var job = (JobInfo)dialogWindow.jobList.SelectedItem;
                string name = dialogWindow.txtName.Text;
                string email = dialogWindow.txtMail.Text;
                string phone = dialogWindow.txtPhone.Text;
                string info = dialogWindow.txtInfo.Text;
                string documentNum = dialogWindow.txtDocumentNum.Text;
                int customerTypeId = ((CustomerType)dialogWindow.comboClientId.SelectedItem).Id;
                int languageId = ((LanguageInfo)dialogWindow.comboLanguage.SelectedItem).LanguageId;

                var customer = ActionService.Instance().AddCustomer(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId,
                                                                    job.ServiceId, customerTypeId, languageId, phone, email, name, info, documentNum);
                CurrentCustomer = customer;
                RaisePropertyChanged(() => CurrentCustomer);
                StartJobExecute();

            }
            catch (Exception ex)
            {
                Alert(ex);
                CurrentCustomer = new Customer();
            }
        }

        public bool SelfRegistrationCanExecute
        {
            get { return WorkPlaceState == WorkPlaceState.Idle && !CheckForUncompleted; }
        }

        /// <summary>
        /// Edits the contact details of the current customer. The server is updated first, then the
        /// same instance is changed in place, which is why the change events are raised by hand.
        /// </summary>
        private void AddCustomerInfoExecute()
        {
            try
            {
                var dialogWindow = new NewCustomerDialog(Resources.ChangeClientInfo, CurrentCustomer);
                if (!Convert.ToBoolean(dialogWindow.ShowDialog())) return;

                string name = dialogWindow.txtName.Text;
                string email = dialogWindow.txtMail.Text;
                string phone = dialogWindow.txtPhone.Text;
                string info = dialogWindow.txtInfo.Text;
                string documentNum = dialogWindow.txtDocumentNum.Text;

                ActionService.Instance().UpdateCustomer(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId,
                                                        CurrentCustomer.JobGuid, phone, email, name, info, documentNum);

                CurrentCustomer.CustomerName = name;
                CurrentCustomer.CustomerEmail = email;
                CurrentCustomer.CustomerPhone = phone;
                CurrentCustomer.CustomerInfo = info;
                CurrentCustomer.DocumentNum = documentNum;

                RaisePropertyChanged(() => CurrentCustomer);
                RaisePropertyChanged(() => ClientContacts);
                OnRequestFocus(null);

            }
            catch (Exception ex)
            {
                Alert(ex);
            }
        }

        public bool AddCustomerInfoCanExecute
        {
            get { return WorkPlaceState == WorkPlaceState.Processing; }
        }

        /// <summary>
        /// Manual drop: stops automatic recall and opens the comment dialog with no prefilled text.
        /// </summary>
        private void DropCustomerExecute()
        {
            _clientReCallTimer.Stop();
            DropCustomerEx(Resources.DropCustomerDlgTitile, Resources.CommentLabel, string.Empty);
        }

        /// <summary>
        /// Shared drop flow. A cancelled dialog keeps the customer; otherwise the entered reason
        /// goes to DropCustomer and the place returns to Idle.
        /// </summary>
        private void DropCustomerEx(string title, string comment, string commentText)
        {
            try
            {
                var dialogWindow = new AddCommentDialog(title, comment, commentText);
                if (!Convert.ToBoolean(dialogWindow.ShowDialog())) return;

                ActionService.Instance().DropCustomer(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId,
                                                      CurrentCustomer.JobGuid, dialogWindow.textBoxDropReason.Text);

                WorkPlaceState = WorkPlaceState.Idle;
                OnRequestFocus(null);
            }
            catch (Exception ex)
            {
                Alert(ex);
            }
        }

        public bool DropCustomerCanExecute
        {
            get { return (WorkPlaceState == WorkPlaceState.Processing || WorkPlaceState == WorkPlaceState.Calling); }
        }

        private void DropDeadCustomerExecute()
        {
            // Stops auto-recall first, as DropCustomerExecute does.
            _clientReCallTimer.Stop();
            try
            {
                // The comment is prefilled with the wait-timeout text. This path serves the
                // call-timeout prompt and the drop button on wait notifications.
                var dialogWindow = new AddCommentDialog(Resources.DropCustomerDlgTitile, Resources.CommentLabel,
                                                        Resources.WaitTimeoutExpiredMsg2);
                if (!Convert.ToBoolean(dialogWindow.ShowDialog())) return;

                ActionService.Instance().DropCustomer(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId,
                                                      CurrentCustomer.JobGuid, dialogWindow.textBoxDropReason.Text);

                WorkPlaceState = WorkPlaceState.Idle;
                OnRequestFocus(null);

            }
            catch (Exception ex)
            {
                Alert(ex);
            }
        }

        private bool DropDeadCustomerCanExecute()
        {
            return WorkPlaceState == WorkPlaceState.Calling;
        }

        /// <summary>
        /// Calls the waiting customer again. A running reminder is restarted so its interval counts
        /// from this recall, open notifications are cleared, and the recall button is blocked for
        /// three seconds.
        /// </summary>
        private void ReCallClientExecute()
        {
            try
            {
                ActionService.Instance().WakeUpCustomer(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId, CurrentCustomer.JobGuid);
                if (_notificationTimer.IsEnabled)
                {
                    _notificationTimer.Stop();
                    _notificationTimer.Start();
                }
                if (_notifyMessageMgr != null)
                    _notifyMessageMgr.Clear();
                SuppressRecall();
            }
            catch (Exception ex)
            {
                Alert(ex);
            }
        }

        public bool ReCallClientCanExecute
        {
            get
            {
                return (WorkPlaceState == WorkPlaceState.Calling || WorkPlaceState == WorkPlaceState.Processing) && RecallAvailable;
            }
        }

        /// <summary>
        /// Lets the clerk take a specific customer from the queue, showing a message when the list
        /// is empty. The chosen customer goes straight to Processing, and recording starts when the
        /// place requires audio.
        /// </summary>
        private void ChoseQueueCustomerExecute()
        {
            try
            {
                var customerList = GetQueueCustomers();
                if (customerList.Count == 0)
                {
                    MessageBox.Show(Resources.EmptySuspendListMsg, Resources.AttentionMsg, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                var dialogWindow = new ChoseCustomerDialog(Resources.ChoseCustomerFromQueue, customerList);
                if (!Convert.ToBoolean(dialogWindow.ShowDialog())) return;

                Customer customer = (Customer)dialogWindow.jobList.SelectedItem;
                CurrentCustomer = ActionService.Instance().CallCustomerFromQueue(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId, customer.JobGuid);
                RaisePropertyChanged(() => CurrentCustomer);
                WorkPlaceState = WorkPlaceState.Processing;

                OnRequestFocus(null);

                if (WorkPlaceParameters.IsRequireAudioRecordSession != 0)
                {
                    _recorder.StartRecording(CurrentCustomer.JobGuid.ToString());
                }
            }
            catch (Exception ex)
            {
                Alert(ex);
            }
        }

        /// <summary>
        /// A new equipment view model is built each time, with the current customer and whether a
        /// job is in process.
        /// </summary>
        private void OpenEquipmentDialogExecute()
        {

            _posViewModel = new PosMenuDialogVM(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId);
            _posViewModel.SetCurrentJobInfo(CurrentCustomer, WorkPlaceState == WorkPlaceState.Processing);
            var viewWindow = new PosMenuDialog(_posViewModel);
            viewWindow.ShowDialog();
        }

        /// <summary>
        /// The equipment dialog is available in Idle and Processing.
        /// </summary>
        public bool OpenEquipmentDialogCanExecute()
        {
            return WorkPlaceState == WorkPlaceState.Processing || WorkPlaceState == WorkPlaceState.Idle;
        }

        /// <summary>
        /// Starts the current customer's job: stops automatic recall, tells the server, stops
        /// reminders and enters Processing. It then clears notifications, shows the window and,
        /// when audio is required, starts recording under the job's Guid.
        /// </summary>
        private void StartJobExecute()
        {
            try
            {
                _clientReCallTimer.Stop();
                ActionService.Instance().StartJob(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId, CurrentCustomer.JobGuid);

                if (_notificationTimer.IsEnabled)
                {
                    _notificationTimer.Stop();
                }

                WorkPlaceState = WorkPlaceState.Processing;
                if (_notifyMessageMgr != null)
                    _notifyMessageMgr.Clear();
                OnRequestShow(null);
                OnRequestFocus(null);

                if (WorkPlaceParameters.IsRequireAudioRecordSession != 0)
                {                    
                    _recorder.StartRecording(CurrentCustomer.JobGuid.ToString());
                }
            }
            catch (Exception ex)
            {
                Alert(ex);
            }
        }

        public bool StartJobCanExecute
        {
            get { return WorkPlaceState == WorkPlaceState.Calling; }
        }

        /// <summary>
        /// Adds a service to the customer's visit. The server returns a new job Guid that replaces
        /// the current one on the same customer object. Assigning an empty Customer first gets past
        /// the reference check in the CurrentCustomer setter, so the job text is recomputed.
        /// </summary>
        private void AddJobExecute()
        {
            try
            {
                var joblist = GetJobs(CurrentCustomer.CustomerTypeId).Where(j => j.CanProcess).OrderByDescending(j => j.SortWeight);
                var dialogWindow = new SelectJobDialog(Resources.AddServiceDlgTitle, Resources.JobChangeLabel, joblist);
                if (!Convert.ToBoolean(dialogWindow.ShowDialog())) return;

                var job = (JobInfo)dialogWindow.jobList.SelectedItem;
                Guid jobGuid = ActionService.Instance().AddJob(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId,
                                                               CurrentCustomer.JobGuid, job.ServiceId);

                var customer = CurrentCustomer;
                customer.JobGuid = jobGuid;
                customer.JobComment = String.Empty;
                customer.ServiceName = job.ServiceName;
                customer.ServiceId = job.ServiceId;
                CurrentCustomer = new Customer();
                CurrentCustomer = customer;
                RaisePropertyChanged(() => CurrentCustomer);
                OnRequestFocus(null);

            }
            catch (Exception ex)
            {
                Alert(ex);
            }
        }

        public bool AddJobCanExecute
        {
            get { return WorkPlaceState == WorkPlaceState.Processing; }
        }

        public void CompleteAudioRecordAndSendToServer()
        {
            if (WorkPlaceParameters.IsRequireAudioRecordSession != 0)
            {
                if (EmployeeInstance != null)
                {
                    var Configuration = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
                    string OrganisationGuid = Configuration.AppSettings.Settings["OrganisationGuid"].Value;
                    string Host = Configuration.AppSettings.Settings["Host"].Value;
                    string AdminPort = Configuration.AppSettings.Settings["AdminPort"].Value;
                    string ControllerAction = Configuration.AppSettings.Settings["ControllerAction"].Value;
                    int ServiceCenterId = PlaceInfo.ServiceCenterId;
                    string HostFull = string.Format("http://{0}:{1}", Host, AdminPort);
                    // Marked before the recording ends. On failure the mark is removed and the
                    // error rethrown; on success this method leaves it set.
                    this.FileUploadInProgress = true;
                    try
                    {
                        _recorder.EndRecording(HostFull, ControllerAction, OrganisationGuid, EmployeeInstance, ServiceCenterId);
                    }
                    catch (Exception)
                    {
                        this.FileUploadInProgress = false;
                        throw;
                    }
                }
                else
                {
                    throw new Exception("Employee is not initialized!");
                }
            }
        }

        /// <summary>
        /// For a timer tick, or the catch of a job command, which have no handler around them: a
        /// failure to close the recording is alerted, not thrown out of them.
        /// </summary>
        private void TryCompleteAudioRecordAndSendToServer()
        {
            try
            {
                CompleteAudioRecordAndSendToServer();
            }
            catch (Exception ex)
            {
                Alert(ex);
            }
        }

        /// <summary>
        /// Completes the current job. A job flagged NeedComeBack first goes through the send-back
        /// dialog. Otherwise the additional jobs decide between completing the visit and moving on
        /// to the next job.
        /// </summary>
        private void CompleteJobExecute()
        {
            try
            {
                OnRequestShow(null);
                if (CurrentCustomer.NeedComeBack)
                {
                    // A RegTypeId of 9 routes the send-back to the previous employee's services;
                    // any other value routes it to the previous workplace's services. The current
                    // service is excluded from the choice.
                    bool employeeJob = CurrentCustomer.RegTypeId == 9;
                    var rinfo = GetRedirectorInfo(CurrentCustomer.JobGuid);
                     var other =
                        employeeJob
                            ? GetJobsForEmployee(rinfo.PreviousEmployeeId).Where(j => j.CanProcess && j.ServiceId != CurrentCustomer.ServiceId).OrderByDescending(j => j.SortWeight)
                            : GetJobsForWorkplace(rinfo.PreviousWorkPlaceId).Where(j => j.CanProcess && j.ServiceId != CurrentCustomer.ServiceId).OrderByDescending(j => j.SortWeight);
                    
                    SendBackDialog dialogWindow = new SendBackDialog(rinfo, other, employeeJob);
                    dialogWindow.ShowDialog();
                    // Cancel keeps the job in Processing. Any action other than Cancel or SendBack
                    // continues with the normal completion below.
                    switch (dialogWindow.ActionType)
                    {
                        case SendBackDialog.Action.Cancel:
                            return;
                        case SendBackDialog.Action.SendBack:
                            bool change = Convert.ToBoolean(dialogWindow.chkBoxChangeJob.IsChecked);
                            int serviceId = ((JobInfo)dialogWindow.jobList.SelectedItem).ServiceId;
                            string dropReason = dialogWindow.textBoxComment.Text;
                            if (change)
                            {
                                if (employeeJob)
                                {
                                    ActionService.Instance().ChangeJobAndSendBackToEmployee(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId,
                                                                          CurrentCustomer.JobGuid, serviceId, dropReason);
                                }
                                else
                                {
                                    ActionService.Instance().ChangeJobAndSendBackToWorkPlace(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId,
                                                                          CurrentCustomer.JobGuid, serviceId, dropReason);
                                }

                            }
                            else
                            {
                                if (employeeJob)
                                {
                                    ActionService.Instance().SendBackToEmployee(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId,
                                                              CurrentCustomer.JobGuid, dropReason);
                                }
                                else
                                {
                                    ActionService.Instance().SendBackToWorkPlace(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId, CurrentCustomer.JobGuid,
                                                              dropReason);
                                }
                            }
                            // Idle is entered before the recording is closed, so a failed upload
                            // leaves the place Idle and then reaches the catch.
                            WorkPlaceState = WorkPlaceState.Idle;
                            CompleteAudioRecordAndSendToServer();
                            return;
                    }
                }

                // A failed lookup alerts and yields an empty list, so the job is then completed as
                // if there were no additional jobs.
                var jobsAvailable = GetAdditionalJobs(CurrentCustomer.JobGuid);
                if (jobsAvailable.Count == 0)
                {
                    ActionService.Instance().CompleteJob(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId, CurrentCustomer.JobGuid);
                    WorkPlaceState = WorkPlaceState.Idle;
                    CompleteAudioRecordAndSendToServer();
                    return;
                }

                // Additional jobs exist but none can be processed here: the clerk is told, and the
                // job completes.
                if (!jobsAvailable.Any(j => j.CanProcess))
                {
                    MessageBox.Show(string.Format(Resources.AdditionalServicesMsg, Environment.NewLine), Resources.AttentionMsg, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    ActionService.Instance().CompleteJob(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId, CurrentCustomer.JobGuid);
                    WorkPlaceState = WorkPlaceState.Idle;
                    CompleteAudioRecordAndSendToServer();
                    return;
                }

                var availableJobs = jobsAvailable.Where(j => j.CanProcess).OrderByDescending(j => j.SortWeight);
                var dialog = new SelectJobDialog(Resources.SelectServiceDlgTitile, Resources.ServiceListLabel,
                                       availableJobs);
                // Cancelling the choice keeps the current job in Processing.
                if (!Convert.ToBoolean(dialog.ShowDialog())) return;
                var newJob = (Job)dialog.jobList.SelectedItem;
                ActionService.Instance().StartNextJob(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId,
                                                      CurrentCustomer.JobGuid, newJob.JobGuid);

                // The same customer instance is updated in place, so CurrentCustomer is raised by
                // hand. The state stays Processing and its setter returns early, so ProcessingTime
                // and the recording continue.
                CurrentCustomer.JobGuid = newJob.JobGuid;
                CurrentCustomer.ReceiptLetter = newJob.ReceiptLetter;
                CurrentCustomer.ReceiptNumber = newJob.ReceiptNumber;
                CurrentCustomer.JobComment = newJob.Comment;
                CurrentCustomer.ServiceName = newJob.ServiceName;
                CurrentCustomer.ServiceId = newJob.ServiceId;
                RaisePropertyChanged(() => CurrentCustomer);
                WorkPlaceState = WorkPlaceState.Processing;
                if (_notifyMessageMgr != null)
                    _notifyMessageMgr.Clear();
                OnRequestFocus(null);

            }
            catch (Exception ex)
            {
                // Any failure closes the recording through the non-throwing wrapper before the
                // error is shown.
                TryCompleteAudioRecordAndSendToServer();
                Alert(ex);
            }
        }

        public bool CompleteJobCanExecute
        {
            get { return WorkPlaceState == WorkPlaceState.Processing; }
        }

        /// <summary>
        /// Suspends the job with a comment, returns to Idle, then closes and uploads the recording.
        /// </summary>
        private void SuspendJobExecute()
        {
            try
            {
                var dialogWindow = new AddCommentDialog(Resources.SuspendServiceDlgTitle, Resources.CommentLabel);
                if (!Convert.ToBoolean(dialogWindow.ShowDialog())) return;

                ActionService.Instance().SuspendJob(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId,
                                                    CurrentCustomer.JobGuid, dialogWindow.textBoxDropReason.Text);

                WorkPlaceState = WorkPlaceState.Idle;
                OnRequestFocus(null);
                CompleteAudioRecordAndSendToServer();
            }
            catch (Exception ex)
            {
                TryCompleteAudioRecordAndSendToServer();
                Alert(ex);
            }
        }

        public bool SuspendJobCanExecute
        {
            get { return WorkPlaceState == WorkPlaceState.Processing; }
        }

        private void SuspendJobForTimeExecute()
        {
            try
            {
                var dialogWindow = new SuspendForTimeDialog(Resources.TimeSuspendServiceDlgTitle);
                if (!Convert.ToBoolean(dialogWindow.ShowDialog())) return;

                int suspendTimeout;
                // An unparsable entry leaves 0. The number is multiplied by MinProcessingInterval
                // (60) before sending, so 15 is sent as 900.
                int.TryParse(dialogWindow.textBoxTime.Text, out suspendTimeout);

                ActionService.Instance().SuspendJobForTime(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId,
                                                           CurrentCustomer.JobGuid, dialogWindow.textBoxDropReason.Text, suspendTimeout * MinProcessingInterval);

                WorkPlaceState = WorkPlaceState.Idle;
                OnRequestFocus(null);
                CompleteAudioRecordAndSendToServer();
            }
            catch (Exception ex)
            {
                TryCompleteAudioRecordAndSendToServer();
                Alert(ex);
            }
        }

        public bool SuspendJobForTimeCanExecute
        {
            get { return WorkPlaceState == WorkPlaceState.Processing; }
        }

        /// <summary>
        /// Resumes a suspended job chosen from the server's list. The returned customer replaces
        /// the current one and the place enters Processing, starting a recording when the place
        /// requires audio.
        /// </summary>
        private void StartSuspendedJobExecute()
        {
            try
            {
                var joblist = GetSuspendedJobs();
                if (joblist.Count == 0)
                {
                    MessageBox.Show(Resources.EmptySuspendListMsg, Resources.AttentionMsg, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                var dialogWindow = new SelectSuspendedJobDialog(Resources.CallSuspendService, joblist);
                if (!Convert.ToBoolean(dialogWindow.ShowDialog())) return;

                var suspendedJob = (Job)dialogWindow.jobList.SelectedItem;
                CurrentCustomer = ActionService.Instance().ResumeSuspendedJob(PlaceInfo.ServiceCenterId,
                                                                              PlaceInfo.WorkPlaceId, suspendedJob.JobGuid);
                RaisePropertyChanged(() => CurrentCustomer);
                WorkPlaceState = WorkPlaceState.Processing;
                OnRequestFocus(null);

                if (WorkPlaceParameters.IsRequireAudioRecordSession != 0)
                {
                    _recorder.StartRecording(CurrentCustomer.JobGuid.ToString());
                }
            }
            catch (Exception ex)
            {
                Alert(ex);
            }
        }

        public bool StartSuspendedJobCanExecute
        {
            get { return WorkPlaceState == WorkPlaceState.Idle && !CheckForUncompleted; }
        }

        /// <summary>
        /// Drops only the current job, with a reason. The place returns to Idle and the recording
        /// is closed.
        /// </summary>
        private void DropJobExecute()
        {
            try
            {
                var dialogWindow = new AddCommentDialog(Resources.DeleteService, Resources.CommentLabel);
                if (!Convert.ToBoolean(dialogWindow.ShowDialog())) return;

                ActionService.Instance().DropJob(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId, CurrentCustomer.JobGuid,
                                                 dialogWindow.textBoxDropReason.Text);

                WorkPlaceState = WorkPlaceState.Idle;
                OnRequestFocus(null);
                CompleteAudioRecordAndSendToServer();
            }
            catch (Exception ex)
            {
                TryCompleteAudioRecordAndSendToServer();
                Alert(ex);
            }
        }

        public bool DropJobCanExecute
        {
            get { return WorkPlaceState == WorkPlaceState.Processing; }
        }

        /// <summary>
        /// Lists all services for the customer type, processable ones first, then by weight.
        /// Choosing one this place cannot process hands the job over through ChangeJobAndPop and
        /// leaves the place Idle. Otherwise the service changes here, and a clone carries the new
        /// name so the setter sees a new reference.
        /// </summary>
        private void ChangeTaskExecute()
        {
            try
            {
                var dialogWindow = new JobChangeDialog(Resources.ChangeServiceDlgTitle, GetJobs(CurrentCustomer.CustomerTypeId).OrderByDescending(j => j.CanProcess).ThenByDescending(j => j.SortWeight));
                if (!Convert.ToBoolean(dialogWindow.ShowDialog())) return;

                var serv = (JobInfo)dialogWindow.jobList.SelectedItem;
                if (!serv.CanProcess)
                {
                    ActionService.Instance().ChangeJobAndPop(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId,
                                                             serv.ServiceId, CurrentCustomer.JobGuid);

                    WorkPlaceState = WorkPlaceState.Idle;
                    CompleteAudioRecordAndSendToServer();
                }
                else
                {
                    ActionService.Instance().ChangeJob(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId,
                                                       serv.ServiceId, CurrentCustomer.JobGuid);
                    var customer = CurrentCustomer.Clone();
                    customer.ServiceName = serv.ServiceName;
                    customer.ServiceId = serv.ServiceId;
                    CurrentCustomer = customer;
                    WorkPlaceState = WorkPlaceState.Processing;
                    OnRequestFocus(null);
                }
            }
            catch (Exception ex)
            {
                Alert(ex);
            }
        }

        public bool ChangeTaskCanExecute
        {
            get { return WorkPlaceState == WorkPlaceState.Processing; }
        }

        /// <summary>
        /// Redirects the job to another workplace that offers the service; the list excludes this
        /// place and is ordered by id. A new service and a come-back flag can be chosen as well,
        /// and the place then goes Idle.
        /// </summary>
        private void RedirectToResourceExecute()
        {
            try
            {
                var dialogWindow = new RedirectionDialog(Resources.Redirect2WPDlgTitle, PlaceInfo, CurrentCustomer.CustomerTypeId, null,
                         GetWorkPlaces(CurrentCustomer.ServiceId, CurrentCustomer.JobGuid).Where(
                                wp => wp.WorkPlaceId != PlaceInfo.WorkPlaceId).OrderBy(wp => wp.WorkPlaceId), _currentEmployeeId, true);
                if (!Convert.ToBoolean(dialogWindow.ShowDialog())) return;

                var wp = (WorkPlace)dialogWindow.comboWorkPlaces.SelectedItem;
                bool comeback = Convert.ToBoolean(dialogWindow.chkBoxNeedComeBack.IsChecked);
                string redirReason = dialogWindow.textBoxComment.Text;
                if (Convert.ToBoolean(dialogWindow.chkSelectJob.IsChecked))
                {
                    int serviceId = ((JobInfo)dialogWindow.jobList.SelectedItem).ServiceId;
                    ActionService.Instance().ChangeJobAndRedirectToWorkPlace(PlaceInfo.ServiceCenterId,
                                                                             PlaceInfo.WorkPlaceId,
                                                                             CurrentCustomer.JobGuid, wp.WorkPlaceId,
                                                                             comeback, serviceId, redirReason);
                }
                else
                {
                    ActionService.Instance().RedirectToWorkPlace(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId,
                                                                 CurrentCustomer.JobGuid, wp.WorkPlaceId, comeback,
                                                                 redirReason);
                }

                WorkPlaceState = WorkPlaceState.Idle;
                OnRequestFocus(null);

            }
            catch (Exception ex)
            {
                Alert(ex);
            }
        }

        public bool RedirectToResourceCanExecute
        {
            get { return WorkPlaceState == WorkPlaceState.Processing; }
        }

        /// <summary>
        /// Same flow toward another active employee, excluding the current one.
        /// </summary>
        private void RedirectToEmployeeExecute()
        {
            try
            {
                var dialogWindow = new RedirectionDialog(Resources.Redirect2EmpDlgTitle, PlaceInfo, CurrentCustomer.CustomerTypeId, GetEmployees(CurrentCustomer.ServiceId, CurrentCustomer.JobGuid).Where(
                                                             emp => (emp.EmployeeId != _currentEmployeeId && emp.IsActive)),
                                                         null, _currentEmployeeId, true);
                if (!Convert.ToBoolean(dialogWindow.ShowDialog())) return;

                var emp = (EmployeeInfo)dialogWindow.comboEmployees.SelectedItem;
                bool comeback = Convert.ToBoolean(dialogWindow.chkBoxNeedComeBack.IsChecked);
                string redirReason = dialogWindow.textBoxComment.Text;
                if (Convert.ToBoolean(dialogWindow.chkSelectJob.IsChecked))
                {
                    int serviceId = ((JobInfo)dialogWindow.jobList.SelectedItem).ServiceId;
                    ActionService.Instance().ChangeJobAndRedirectToEmployee(PlaceInfo.ServiceCenterId,
                                                                            PlaceInfo.WorkPlaceId,
                                                                            CurrentCustomer.JobGuid, emp.EmployeeId,
                                                                            comeback, serviceId, redirReason);
                }
                else
                {
                    ActionService.Instance().RedirectToEmployee(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId,
                                                                CurrentCustomer.JobGuid, emp.EmployeeId, comeback,
                                                                redirReason);
                }
                WorkPlaceState = WorkPlaceState.Idle;
                OnRequestFocus(null);
            }
            catch (Exception ex)
            {
                Alert(ex);
            }
        }

        public bool RedirectToEmployeeCanExecute
        {
            get { return WorkPlaceState == WorkPlaceState.Processing; }
        }

        private void SendBackToResourceExecute()
        {
            MessageBox.Show("SendBackToResource");
        }

        private bool SendBackToResourceCanExecute()
        {
            // Send-back commands are enabled only in Processing with a customer flagged
            // NeedComeBack.
            return (WorkPlaceState == WorkPlaceState.Processing) && (CurrentCustomer.NeedComeBack);
        }

        private void SendBackToEmployeeExecute()
        {
            MessageBox.Show("SendBackToEmployeeeee");
        }

        private bool SendBackToEmployeeCanExecute()
        {
            return (WorkPlaceState == WorkPlaceState.Processing) && (CurrentCustomer.NeedComeBack);
        }

        private void ChangeJobAndRedirectToEmployeeExecute()
        {
            MessageBox.Show("ChangeJobAndRedirectToEmployee");
        }

        private bool ChangeJobAndRedirectToEmployeeCanExecute()
        {
            return WorkPlaceState == WorkPlaceState.Processing;
        }

        private void ChangeJobAndRedirectToResourceExecute()
        {
            MessageBox.Show("ChangeJobAndRedirectToResource");
        }

        private bool ChangeJobAndRedirectToResourceCanExecute()
        {
            return WorkPlaceState == WorkPlaceState.Processing;
        }

        private void ChangeJobAndSendBackToEmployeeExecute()
        {
            MessageBox.Show("ChangeJobAndSendBackToEmployee");
        }

        private bool ChangeJobAndSendBackToEmployeeCanExecute()
        {
            return WorkPlaceState == WorkPlaceState.Processing && CurrentCustomer.NeedComeBack;
        }

        private void ChangeJobAndSendBackToResourceExecute()
        {
            MessageBox.Show("ChangeJobAndSendBackToResource");
        }

        private bool ChangeJobAndSendBackToResourceCanExecute()
        {
            return WorkPlaceState == WorkPlaceState.Processing && CurrentCustomer.NeedComeBack;
        }

        /// <summary>
        /// Failures are alerted and give an empty list, so the caller shows its empty-list message.
        /// </summary>
        private List<Customer> GetQueueCustomers()
        {
            try
            {
                return ActionService.Instance().GetQueueCustomers(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId);
            }
            catch (Exception ex)
            {
                Alert(ex);
                return new List<Customer>();
            }
        }

        #region Service client communication

        /// <summary>
        /// Each service wrapper in this region alerts on failure and returns an empty or default
        /// value, so callers keep going. Here, a place whose IsVirtual is 0 is rejected, and both
        /// that case and a failed call yield ServiceCenterId -1.
        /// </summary>
        private PlaceInfo GetPlaceInfo(string domain, string machineIp, string machineName)
        {
            try
            {
                var placeInfo = ActionService.Instance().GetPlaceInfo(domain, machineIp, machineName);
                if (placeInfo.IsVirtual == 0)
                {
                    throw new Exception(Resources.VirtualWPMsg);
                }
                return placeInfo;
            }
            catch (Exception ex)
            {
                Alert(ex);
                return new PlaceInfo { ServiceCenterId = -1 };
            }
        }

        private List<Job> GetAdditionalJobs(Guid currentJobGuid)
        {
            try
            {
                return
                    ActionService.Instance().GetAdditionalJobs(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId,
                                                               currentJobGuid);
            }
            catch (Exception ex)
            {
                Alert(ex);
                return new List<Job>();
            }
        }

        private List<Job> GetSuspendedJobs()
        {
            try
            {
                return ActionService.Instance().GetSuspendedJobs(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId);
            }
            catch (Exception ex)
            {
                Alert(ex);
                return new List<Job>();
            }
        }

        private IEnumerable<JobInfo> GetJobs()
        {
            try
            {
                return ActionService.Instance().GetJobs(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId);
            }
            catch (Exception ex)
            {
                Alert(ex);
                return new List<JobInfo>();
            }
        }

        private IEnumerable<JobInfo> GetJobs(int customerTypeId)
        {
            try
            {
                return ActionService.Instance().GetJobs(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId, customerTypeId);
            }
            catch (Exception ex)
            {
                Alert(ex);
                return new List<JobInfo>();
            }
        }

        private IEnumerable<JobInfo> GetJobsForWorkplace(int workPlaceId)
        {
            try
            {
                return ActionService.Instance().GetJobsForWorkplace(PlaceInfo.ServiceCenterId, workPlaceId, CurrentCustomer.CustomerTypeId);
            }
            catch (Exception ex)
            {
                Alert(ex);
                return new List<JobInfo>();
            }
        }

        private IEnumerable<JobInfo> GetJobsForEmployee(int employeeId)
        {
            try
            {
                return ActionService.Instance().GetJobsForEmployee(PlaceInfo.ServiceCenterId, employeeId, CurrentCustomer.CustomerTypeId);
            }
            catch (Exception ex)
            {
                Alert(ex);
                return new List<JobInfo>();
            }
        }

        /// <summary>
        /// Only break types whose bit is set in BrkButtonMask are fetched. With BrkButtonMask 6,
        /// ids 1 and 2 pass and id 0 is skipped. Each passing id costs one more service call.
        /// </summary>
        private IEnumerable<BreakInfo> GetBreaksInfo()
        {
            try
            {
                var idList = ActionService.Instance().GetBreakIdList();
                var list = new List<BreakInfo>();
                foreach (int id in idList)
                {
                    if ((WorkPlaceParameters.BrkButtonMask & (1 << id)) != 0)
                    {
                        var info = ActionService.Instance().GetBreakInfo(id, 1);
                        list.Add(info);
                    }
                    
                }

                return list;
            }
            catch (Exception ex)
            {
                Alert(ex);
                return new List<BreakInfo>();
            }
        }

        private List<CustomerType> GetCustomerTypes()
        {
            try
            {
                return ActionService.Instance().GetCustomerTypes(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId);
            }
            catch (Exception ex)
            {
                Alert(ex);
                return new List<CustomerType>();
            }
        }

        private List<LanguageInfo> GetLanguages()
        {
            try
            {
                return ActionService.Instance().GetLanguages(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId);
            }
            catch (Exception ex)
            {
                Alert(ex);
                return new List<LanguageInfo>();
            }
        }

        private IEnumerable<WorkPlace> GetWorkPlaces(int serviceId, Guid jobGuid)
        {
            try
            {
                return ActionService.Instance().GetWorkPlaces(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId, serviceId,
                                                              jobGuid);
            }
            catch (Exception ex)
            {
                Alert(ex);
                return new List<WorkPlace>();
            }
        }

        private IEnumerable<WorkPlace> GetAllWorkplaces()
        {
            try
            {
                return ActionService.Instance().GetAllWorkplaces(PlaceInfo.ServiceCenterId);
            }
            catch (Exception ex)
            {
                Alert(ex);
                return new List<WorkPlace>();
            }
        }

        /// <summary>
        /// A failure yields a default WorkPlaceParameters, so every setting takes its default
        /// value.
        /// </summary>
        private WorkPlaceParameters GetParameters()
        {
            try
            {
                return ActionService.Instance().GetParameters(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId);
            }
            catch (Exception ex)
            {
                Alert(ex);
                return new WorkPlaceParameters();
            }
        }

        /// <summary>
        /// -1 marks failure. QueueCheck and resume keep retrying until another value comes back.
        /// </summary>
        private int GetWorkPlaceState()
        {
            try
            {
                return ActionService.Instance().GetWorkPlaceState(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId);
            }
            catch (Exception ex)
            {
                Alert(ex);
                return -1;
            }
        }

        private IEnumerable<EmployeeInfo> GetEmployees(int serviceId, Guid jobGuid)
        {
            try
            {
                return ActionService.Instance().GetEmployees(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId, serviceId,
                                                             jobGuid);
            }
            catch (Exception ex)
            {
                Alert(ex);
                return new List<EmployeeInfo>();
            }
        }

        private IEnumerable<EmployeeInfo> GetAllEmployees()
        {
            try
            {
                return ActionService.Instance().GetAllEmployees(PlaceInfo.ServiceCenterId);
            }
            catch (Exception ex)
            {
                Alert(ex);
                return new List<EmployeeInfo>();
            }
        }

        private RedirectorInfo GetRedirectorInfo(Guid jobGuid)
        {
            try
            {
                return ActionService.Instance().GetRedirectorInfo(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId, jobGuid);
            }
            catch (Exception ex)
            {
                Alert(ex);
                return new RedirectorInfo();
            }
        }

        /// <summary>
        /// Int32.MaxValue on failure, so the processing reminder waits practically forever rather
        /// than firing early.
        /// </summary>
        private int GetMaxProcessingTime(int serviceId)
        {
            try
            {
                return ActionService.Instance().GetMaxProcessingTime(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId, serviceId);
            }
            catch (Exception ex)
            {
                Alert(ex);
                return Int32.MaxValue;
            }
        }

        #endregion //Service client communication

        /// <summary>
        /// Timeout, unreachable-endpoint and NetworkDeadException inner errors mark the
        /// communication as failed without a box, leaving QueueCheck to recover. Other inner errors
        /// show both messages and set LastErrorText. An exception without an inner one shows only
        /// its own message.
        /// </summary>
        private void Alert(Exception ex)
        {
            if (ex.InnerException != null)
            {
                Type exType = ex.InnerException.GetType();
                if (exType == typeof (TimeoutException) || exType == typeof (EndpointNotFoundException) ||
                    exType == typeof (NetworkDeadException))
                {
                    CommunicationFailed = true;
                    return;
                }
                
                string error = ex.InnerException.Message;
                LastErrorText = error;
                MessageBox.Show(string.Format(Resources.AlertMsg, ex.Message, error, Environment.NewLine),
                                Resources.AttentionMsg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
            {
                MessageBox.Show(ex.Message, Resources.AttentionMsg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Blocks recall for the three seconds of _suppressTimer.
        /// </summary>
        private void SuppressRecall()
        {
            RecallAvailable = false;
            _suppressTimer.Start();
        }

        /// <summary>
        /// Each message offers buttons bound to this view model's own commands, so pressing one
        /// runs the same code as the window buttons. The icons are given as relative image paths.
        /// </summary>
        private void ShowPredefinedNotifyMessage(NotifyMessageType messageType)
        {
            switch (messageType)
            {
                case NotifyMessageType.IdleTimeExceeded:
                    this.ShowNotifyMessage(Resources.OperatorDowntimeMsg1, Resources.OperatorDowntimeMsg2,
                        new Dictionary<ICommand, Uri> {
                        { this.GetCustomerCommand, new Uri("..\\Images\\Buttons\\call.png", UriKind.Relative) } });
                    break;

                case NotifyMessageType.ProcessingTimeExceeded:
                    this.ShowNotifyMessage(Resources.ServiceSLEExceededMsg1, Resources.ServiceSLEExceededMsg2,
                        new Dictionary<ICommand, Uri> {
                        { this.CompleteJobCommand, new Uri("..\\Images\\Buttons\\stop.png", UriKind.Relative) } });
                    break;

                case NotifyMessageType.WaitTimeExceeded:
                    this.ShowNotifyMessage(Resources.WaitTimeExceededMsg1, Resources.WaitTimeExceededMsg2,
                        new Dictionary<ICommand, Uri> {
                        { this.ReCallClientCommand, new Uri("..\\Images\\Buttons\\recall.png", UriKind.Relative) },
                        { this.StartJobCommand, new Uri("..\\Images\\Buttons\\start.png", UriKind.Relative) },
                        { this.DropDeadCustomerCommand, new Uri("..\\Images\\Buttons\\drop_cust.png", UriKind.Relative) } });
                    break;

                case NotifyMessageType.InAlarmTimeExceeded:
                    this.ShowNotifyMessage(Resources.InAlarmTimeExceededMsg1, Resources.InAlarmTimeExceededMsg2,
                        new Dictionary<ICommand, Uri>
                        { { this.CompleteJobCommand, new Uri("..\\Images\\Buttons\\stop.png", UriKind.Relative) } });
                    break;
            }
        }

        /// <summary>
        /// Alarm messages share one text and get buttons by state. Idle gets no buttons, and Break
        /// and LoggedOff post nothing.
        /// </summary>
        private void ShowAlarmNotification()
        {
            switch (WorkPlaceState)
            {
                case WorkPlaceState.Idle:
                    this.ShowNotifyMessage(Resources.InAlarmTimeExceededMsg1, Resources.InAlarmTimeExceededMsg2, new Dictionary<ICommand, Uri>());
                    break;
                case WorkPlaceState.Calling:
                    this.ShowNotifyMessage(Resources.InAlarmTimeExceededMsg1, Resources.InAlarmTimeExceededMsg2,
                      new Dictionary<ICommand, Uri>
                      { { this.ReCallClientCommand, new Uri("..\\Images\\Buttons\\recall.png", UriKind.Relative) },
                        { this.StartJobCommand, new Uri("..\\Images\\Buttons\\start.png", UriKind.Relative) },
                        { this.DropDeadCustomerCommand, new Uri("..\\Images\\Buttons\\drop_cust.png", UriKind.Relative) } });
                    break;
                case WorkPlaceState.Processing:
                    this.ShowNotifyMessage(Resources.InAlarmTimeExceededMsg1, Resources.InAlarmTimeExceededMsg2,
                        new Dictionary<ICommand, Uri>
                        { { this.CompleteJobCommand, new Uri("..\\Images\\Buttons\\stop.png", UriKind.Relative) } });
                    break;
            }
        }

        /// <summary>
        /// Without a manager, that is with notifications off, messages are dropped.
        /// </summary>
        private void ShowNotifyMessage(string caption, string message, Dictionary<ICommand, Uri> commands)
        {
            if (_notifyMessageMgr == null) return;
            _notifyMessageMgr.AddNew(new NotifyMessage(caption, message, commands));
        }

        /// <summary>
        /// Reads the saved login from the UserLogin setting. A missing setting or an unreadable
        /// configuration gives an empty string.
        /// </summary>
        private string FillLogin()
        {
            try
            {
                var configuration = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
                return configuration.AppSettings.Settings["UserLogin"].Value;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes only the login back. Failures are ignored, so saving can never make a login fail.
        /// </summary>
        private void SaveLogin()
        {
            try
            {
                var configuration = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
                configuration.AppSettings.Settings["UserLogin"].Value = _login;
                configuration.Save(ConfigurationSaveMode.Modified);
            }
            catch
            {

            }
        }

        /// <summary>
        /// On suspend it ends a running break, stops the poll thread and waits for it, closes the
        /// service channel and marks communication as failed. On resume it waits until the server
        /// answers, logs in again when the place is Idle, re-arms the uncompleted check and starts
        /// a new poll thread.
        /// </summary>
        public void EnterSleepMode(Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            if (e.Mode == Microsoft.Win32.PowerModes.Suspend)
            {
                if (WorkPlaceState == WorkPlaceState.Break)
                {
                    try
                    {
                        if (WorkPlaceState == WorkPlaceState.Break)
                        {
                            ActionService.Instance().CompleteBreak(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId);
                            WorkPlaceState = WorkPlaceState.Idle;
                        }
                        else
                        {
                            ActionService.Instance().StartBreak(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId, 1);
                            WorkPlaceState = WorkPlaceState.Break;
                        }
                        OnRequestFocus(null);
                    }
                    catch (Exception ex)
                    {
                        Alert(ex);
                    }
                }
                QueueCheckNeeded = false;
                // Cleared so the uncompleted-jobs message can be shown again after resume.
                LastErrorText = "";
                // Waits in 100 ms steps for QueueCheck to leave its loop before the channel
                // closes.
                while (!EndThread)
                {
                    Thread.Sleep(100);
                }
                ActionService.Instance().CloseChannel();
                CommunicationFailed = true;

            }

            if (e.Mode == Microsoft.Win32.PowerModes.Resume)
            {
                Employee employee;
                // Polls once a second until the server answers. Each failure goes through Alert,
                // which for network errors only sets CommunicationFailed.
                int state = -1;
                do
                {
                    state = this.GetWorkPlaceState();
                    Thread.Sleep(1000);
                } while (state == -1);

                if (state == (int)WorkPlaceState.Idle)
                {
                    // Retries the login every second while the server returns no employee.
                    do
                    {
                        employee = ActionService.Instance().Login(PlaceInfo.ServiceCenterId,
                                                                          PlaceInfo.WorkPlaceId, _login, _password);
                        if (employee == null)
                        {
                            Thread.Sleep(1000);
                        }
                    } while (employee == null);
                    CurrentEmployee = String.Format("{0} {1}", employee.FirstName, employee.LastName);
                    _currentEmployeeId = employee.EmployeeId;
                    WorkPlaceState = WorkPlaceState.Idle;
                    CheckForUncompleted = true;
                }
                else
                {
                    this.OnRequestFocus(null);
                }

                QueueCheckNeeded = true;
                EndThread = false;
                _queueStateThread = new Thread(QueueCheck) { Name = "QueueStateThread" };
                _queueStateThread.Start();
            }
        }

        /// <summary>
        /// Stops the poll thread, then reports the logoff with the call that matches the reason:
        /// Logoff for manual, Disconnect for idle, DisconnectByAlarm for alarm. Afterwards the
        /// place is LoggedOff, notifications stop and the taskbar is cleared.
        /// </summary>
        private void Logoff(DisconnectReason disconnectReason = DisconnectReason.Manual)
        {
            try
            {
                QueueCheckNeeded = false;
                // Blocks in 100 ms steps until QueueCheck leaves its loop and sets EndThread, so a
                // pass already in progress finishes first.
                while (!EndThread)
                {
                    Thread.Sleep(100);
                }

                switch (disconnectReason)
                {
                    case DisconnectReason.Manual:
                        ActionService.Instance().Logoff(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId);
                        break;
                    case DisconnectReason.IdleNotificationCountExceeded:
                        ActionService.Instance().Disconnect(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId);
                        break;
                    case DisconnectReason.InAlarmCountExceeded:
                        ActionService.Instance().DisconnectByAlarm(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId);
                        break;
                }

                CurrentEmployee = string.Empty;
                WorkPlaceState = WorkPlaceState.LoggedOff;
                if(_notifyMessageMgr != null)
                    _notifyMessageMgr.Stop();
                if (_taskbarTimer.IsEnabled)
                    _taskbarTimer.Stop();
                ProgressState = TaskbarItemProgressState.None;
                OnRequestFocus(null);
            }
            catch (Exception ex)
            {
                Alert(ex);
            }
        }

        /// <summary>
        /// Reports the machine's .NET runtime description to the server as a one-property JSON
        /// object. Failures are ignored, so startup continues.
        /// </summary>
        private void SendNetRuntimeInfo()
        {
            try
            {
                string dotNetInfo = NetRuntimeHelper.GetNetRuntimeInfo();

                string json = "{\"dotNetInfo\":\"" + dotNetInfo + "\"}";
                ActionService.Instance().SetPlaceInfo(PlaceInfo.ServiceCenterId, PlaceInfo.WorkPlaceId, json);
            }
            catch
            {
                
            }
        }
    }
}
