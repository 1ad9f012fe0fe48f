/*
 * Drives the ActionService singleton through the clerk's operations against a queue server,
 * checking workplace states, queue counts and customer data after each step. The constructor takes
 * the QueueService returned by the fixture's Reset, and the xUnit collection keeps the tests that
 * share that server from running in parallel. Static helpers wrap the singleton: Login picks
 * credentials by workplace, Counts flattens the queue state into one int array, and Serve calls
 * and starts the next job so a test can begin in Processing. Server faults are expected to reach
 * callers as a plain Exception carrying the operation's message, with the FaultException as its
 * inner exception.
 */
using System;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using ClerkLibrary.ActionServiceReference;
using ClerkLibrary.Common;
using ClerkLibrary.Common.Enums;
using ClerkLibrary.Properties;
using ClerkLibrary.Utils;
using QueueServer;
using Xunit;

namespace ClerkLibrary.Tests
{
    /// <summary>
    /// The server jobs of GAPS.md through ActionService.Instance(), called as ClerkWindowVM calls it,
    /// against the queue server stand-in seeded with three waiting visits: Сергей Котов (services 1
    /// and 2), Анна Белова (3) and ООО Ромашка (1). Workplace 1 (ivanov) serves 1 and 2, workplace
    /// 2 (petrova) all three.
    /// </summary>
    [Collection("QueueServer")]
    public class ActionServiceTests
    {
        /// <summary>
        /// Service center id passed to every call; Job02 shows that the place lookup also resolves
        /// to service center 1.
        /// </summary>
        private const int Sc = 1;
        /// <summary>
        /// Kept so that tests can read server-side job records directly, as Job08 does for the
        /// recall count.
        /// </summary>
        private readonly QueueService _server;

        public ActionServiceTests(QueueServerFixture fixture)
        {
            // xUnit builds a new instance for each test, so Reset runs before every test. Without
            // it, logins and taken jobs from earlier tests would change the counts that later
            // tests assert.
            _server = fixture.Reset();
        }

        /// <summary>
        /// Reads Instance() on every access instead of caching it, so after CloseChannel in the
        /// last test, A yields the replacement instance.
        /// </summary>
        private static ActionService A { get { return ActionService.Instance(); } }

        /// <summary>
        /// Throws instead of returning while the organisation guid is unset, which Job01 relies on.
        /// </summary>
        private static WorkPlaceState State(int wp) { return (WorkPlaceState)A.GetWorkPlaceState(Sc, wp); }

        /// <summary>
        /// Workplace 1 gets the first credential pair and any other number gets the second, so the
        /// helper fits only workplaces 1 and 2.
        /// </summary>
        private static void Login(int wp) { A.Login(Sc, wp, wp == 1 ? "ivanov" : "petrova", wp == 1 ? "1111" : "2222"); }

        /// <summary>TotalCustomers, TotalJobs, PersonalJobs, UncompleteCount, IsAlarm as 0/1.</summary>
        private static int[] Counts(int wp)
        {
            var q = A.GetQueueState(Sc, wp);
            // IsAlarm becomes 1 or 0 so the whole queue state compares as one array. Tests index
            // it directly: [2] is PersonalJobs and [3] is UncompleteCount.
            return new[] { q.TotalCustomers, q.TotalJobs, q.PersonalJobs, q.UncompleteCount, q.IsAlarm ? 1 : 0 };
        }

        private static Customer Serve(int wp)
        {
            Login(wp);
            // GetCustomer leaves the workplace in Calling (see Job08). StartJob then moves it to
            // Processing (see Job09).
            var c = A.GetCustomer(Sc, wp);
            A.StartJob(Sc, wp, c.JobGuid);
            return c;
        }

        [Fact]
        public void Job01_OrganisationIsFoundByNameThenOnlyAnAcceptedGuidIsKept()
        {
            // Clears the private static organisation guid by reflection. Otherwise a guid accepted
            // in an earlier test would remain, and the State(1) call below would not throw.
            typeof(ActionService).GetField("_organisationGuid", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // The "B" format yields the braced form, which is compared with
            // QueueServerFixture.OrgGuid at the end.
            string guid = A.GetOrgGuidByName(QueueServerFixture.OrgName).ToString("B");
            Assert.Throws<Exception>(() => A.GetOrgGuidByName("Другая организация"));
            // The lookup by name alone does not enable workplace calls; only a guid accepted by
            // CheckOrganisationGuid does.
            Assert.Throws<Exception>(() => State(1));

            A.CheckOrganisationGuid(guid);
            // A random guid is rejected with a wrapped fault, while the earlier accepted guid
            // stays in effect, so State(1) succeeds afterwards.
            var e = Assert.Throws<Exception>(() => A.CheckOrganisationGuid(Guid.NewGuid().ToString("B")));

            Assert.Equal("Произошла ошибка при попытке проверки идентификатора организации.", e.Message);
            Assert.IsAssignableFrom<FaultException>(e.InnerException);
            Assert.Equal(QueueServerFixture.OrgGuid, guid);
            Assert.Equal(WorkPlaceState.LoggedOff, State(1));
        }

        [Fact]
        public void Job02_PlaceIsFoundRuntimeReportedAndParametersLoaded()
        {
            // Arguments are domain, IP and host name. "CLERK-2" resolves to service center 1,
            // workplace 2, which is virtual and has no auto-login.
            var place = A.GetPlaceInfo("queue.local", "0.0.0.0", "CLERK-2");
            // The JSON is built by hand around the runtime description. The assertions below check
            // that it comes back unchanged as AddInfo.
            string json = "{\"dotNetInfo\":\"" + NetRuntimeHelper.GetNetRuntimeInfo() + "\"}";
            A.SetPlaceInfo(place.ServiceCenterId, place.WorkPlaceId, json);
            var parameters = A.GetParameters(place.ServiceCenterId, place.WorkPlaceId);
            var properties = A.GetWorkplaceProperties(place.ServiceCenterId, place.WorkPlaceId);

            Assert.Equal(new[] { 1, 2 }, new[] { place.ServiceCenterId, place.WorkPlaceId });
            Assert.NotEqual(0, place.IsVirtual);
            Assert.Equal(WorkPlaceAutoLoginType.NoAutoLogin, place.LDAPAuth);
            // Every ClerkButton value must have its bit set in ButtonMask; for example, a button
            // with value 3 requires bit 1 << 3 = 8.
            Assert.All(Enum.GetValues(typeof(ClerkButton)).Cast<int>(), b => Assert.NotEqual(0, parameters.ButtonMask & (1 << b)));
            Assert.Equal(new object[] { 30, 3, true }, new object[] { parameters.TimeInAlarm, parameters.CountTimeIdle, parameters.ShowNotifications });
            Assert.Equal(new object[] { 2, "2", json }, new object[] { properties.WorkPlaceId, properties.WorkPlaceDisplayNumber, properties.AddInfo });
        }

        [Fact]
        public void Job03_LoginBindsTheEmployeeAndTheWorkplaceIsIdle()
        {
            var employee = A.Login(Sc, 1, "ivanov", "1111");

            Assert.Equal(new object[] { 1, "Иван", "Иванов", 1 }, new object[] { employee.EmployeeId, employee.FirstName, employee.LastName, employee.PostId });
            Assert.Equal(WorkPlaceState.Idle, State(1));
            Assert.Contains(A.GetAllEmployees(Sc), e => e.EmployeeId == 1 && e.IsActive);
        }

        [Fact]
        public void Job04_DirectoryWorkplaceGivesRolesAndLoginADBindsTheAccount()
        {
            // This host resolves to a workplace with directory login, whose LDAPName, Roles and
            // PostId are asserted below.
            var place = A.GetPlaceInfo("queue.local", "0.0.0.0", "clerk-3");
            // PostId[1] is post 2. The new account is bound as employee 3, and workplace 3 becomes
            // Idle.
            var employee = A.LoginAD(Sc, place.WorkPlaceId, "SIDOROV", "Олег", "Сидоров", "О", place.PostId[1]);

            Assert.NotEqual(WorkPlaceAutoLoginType.NoAutoLogin, place.LDAPAuth);
            Assert.Equal("DC=queue,DC=local:localhost", place.LDAPName);
            Assert.Equal(new[] { "QueueClerks", "QueueSeniors" }, place.Roles);
            Assert.Equal(new[] { 1, 2 }, place.PostId);
            Assert.Equal(3, employee.EmployeeId);
            Assert.Equal(WorkPlaceState.Idle, State(3));
        }

        [Theory]
        [InlineData(DisconnectReason.Manual)]
        [InlineData(DisconnectReason.IdleNotificationCountExceeded)]
        [InlineData(DisconnectReason.InAlarmCountExceeded)]
        public void Job05_LogoffAndDisconnectsLeaveTheWorkplaceLoggedOff(DisconnectReason reason)
        {
            Login(1);
            // Each reason maps to one ActionService call. All three must end in LoggedOff with no
            // active employee left.
            if (reason == DisconnectReason.Manual)
                A.Logoff(Sc, 1);
            else if (reason == DisconnectReason.IdleNotificationCountExceeded)
                A.Disconnect(Sc, 1);
            else
                A.DisconnectByAlarm(Sc, 1);

            Assert.Equal(WorkPlaceState.LoggedOff, State(1));
            Assert.DoesNotContain(A.GetAllEmployees(Sc), e => e.IsActive);
        }

        [Fact]
        public void Job06_BreakOfAnAllowedTypeStartsAndCompletes()
        {
            Login(1);
            int mask = A.GetParameters(Sc, 1).BrkButtonMask;
            // Break ids are kept only when their bit is set in BrkButtonMask. The three allowed
            // types keep list order, and breaks[1] is the second of them.
            var breaks = A.GetBreakIdList().Where(id => (mask & (1 << id)) != 0).Select(id => A.GetBreakInfo(id, 1)).ToList();

            A.StartBreak(Sc, 1, breaks[1].BreakTypeId);
            Assert.Equal(WorkPlaceState.Break, State(1));
            A.CompleteBreak(Sc, 1);

            Assert.Equal(new[] { "Обед", "Технический перерыв", "Личное время" }, breaks.Select(b => b.BreakTypeDescription));
            Assert.Equal(WorkPlaceState.Idle, State(1));
        }

        [Fact]
        public void Job07_QueueStateCountsTheQueueAndRaisesTheAlarmAtTheThreshold()
        {
            Login(1);
            Login(2);
            // Workplace 1 serves services 1 and 2, so it sees the two visits with such jobs among
            // the four queued jobs. Workplace 2 sees all three visits, and its alarm flag is 1.
            Assert.Equal(new[] { 2, 4, 0, 0, 0 }, Counts(1));
            Assert.Equal(new[] { 3, 4, 0, 0, 1 }, Counts(2));

            // Calling one customer leaves workplace 1 with one visit, three jobs and one
            // uncompleted job. Workplace 2 drops to two visits, and its alarm flag clears.
            A.GetCustomer(Sc, 1);

            Assert.Equal(new[] { 1, 3, 0, 1, 0 }, Counts(1));
            Assert.Equal(new[] { 2, 3, 0, 0, 0 }, Counts(2));
        }

        [Fact]
        public void Job08_OldestCustomerIsCalledRecalledAndDropped()
        {
            Login(1);
            // The oldest visit is called first: receipt letter and number 1, service 1.
            var c = A.GetCustomer(Sc, 1);
            Assert.Equal(WorkPlaceState.Calling, State(1));
            A.WakeUpCustomer(Sc, 1, c.JobGuid);
            A.DropCustomer(Sc, 1, c.JobGuid, "Не подошёл");

            Assert.Equal(new object[] { "А", 1, 1, "Сергей Котов", "Физическое лицо" },
                         new object[] { c.ReceiptLetter, c.ReceiptNumber, c.ServiceId, c.CustomerName, c.CustomerTypeDescription });
            // The recall is checked on the server's own job record; one WakeUpCustomer counts as
            // one recall.
            Assert.Equal(1, _server.Jobs.Single(j => j.Guid == c.JobGuid).Recalls);
            Assert.Equal(WorkPlaceState.Idle, State(1));
            // Counts fall from 2 visits and 4 jobs to 1 and 2, so DropCustomer removes both jobs
            // of the visit; compare DropJob in Job13, which removes one.
            Assert.Equal(new[] { 1, 2, 0, 0, 0 }, Counts(1));
        }

        [Fact]
        public void Job09_StartJobPutsTheWorkplaceInProcessing()
        {
            var c = Serve(1);

            Assert.Equal(WorkPlaceState.Processing, State(1));
            Assert.Equal(1, Counts(1)[3]);
            // The maximum processing time is looked up per service; service 1 gives 600.
            Assert.Equal(600, A.GetMaxProcessingTime(Sc, 1, c.ServiceId));
        }

        [Fact]
        public void Job10_NextJobOfTheVisitStartsAndTheLastCompletes()
        {
            var c = Serve(1);
            // The first visit has exactly one other job (service 2), so Single succeeds.
            var next = A.GetAdditionalJobs(Sc, 1, c.JobGuid).Single();
            A.StartNextJob(Sc, 1, c.JobGuid, next.JobGuid);
            Assert.Equal(WorkPlaceState.Processing, State(1));
            // Once the last job of the visit is running, no further jobs are offered, and
            // completing it ends the visit, as the final counts show.
            Assert.Empty(A.GetAdditionalJobs(Sc, 1, next.JobGuid));
            A.CompleteJob(Sc, 1, next.JobGuid);

            Assert.Equal(new object[] { 2, true, "А", 1 }, new object[] { next.ServiceId, next.CanProcess, next.ReceiptLetter, next.ReceiptNumber });
            Assert.Equal(WorkPlaceState.Idle, State(1));
            Assert.Equal(new[] { 1, 2, 0, 0, 0 }, Counts(1));
        }

        [Theory]
        [InlineData(false, false)]
        [InlineData(false, true)]
        [InlineData(true, false)]
        [InlineData(true, true)]
        public void Job10_Job15_VisitRedirectedToComeBackIsSentBack(bool toEmployee, bool changeJob)
        {
            // Four combinations: the redirect targets an employee or a workplace, and the
            // send-back either keeps the service or changes it to 2.
            var c = Serve(1);
            Login(2);
            if (toEmployee)
                A.RedirectToEmployee(Sc, 1, c.JobGuid, 2, true, "Подпись");
            else
                A.RedirectToWorkPlace(Sc, 1, c.JobGuid, 2, true, "Подпись");
            // The redirected job shows up as one personal job for workplace 2.
            Assert.Equal(1, Counts(2)[2]);
            var here = A.GetCustomer(Sc, 2);
            A.StartJob(Sc, 2, here.JobGuid);
            // The redirector info records where the job came from, so it can be sent back; here
            // both the workplace and the employee are 1.
            var from = A.GetRedirectorInfo(Sc, 2, here.JobGuid);
            // Services the originating employee or workplace can process, other than the current
            // one. The assertions expect only service 2.
            var offered = (toEmployee ? A.GetJobsForEmployee(Sc, from.PreviousEmployeeId, here.CustomerTypeId)
                                      : A.GetJobsForWorkplace(Sc, from.PreviousWorkPlaceId, here.CustomerTypeId))
                .Where(j => j.CanProcess && j.ServiceId != here.ServiceId).Select(j => j.ServiceId);
            // The change variants pass service 2. Every variant must leave workplace 2 Idle.
            if (changeJob && toEmployee)
                A.ChangeJobAndSendBackToEmployee(Sc, 2, here.JobGuid, 2, "Готово");
            else if (changeJob)
                A.ChangeJobAndSendBackToWorkPlace(Sc, 2, here.JobGuid, 2, "Готово");
            else if (toEmployee)
                A.SendBackToEmployee(Sc, 2, here.JobGuid, "Готово");
            else
                A.SendBackToWorkPlace(Sc, 2, here.JobGuid, "Готово");
            // Workplace 1 gets the same job back, with NeedComeBack cleared and the service
            // changed only in the change variants.
            var back = A.GetCustomer(Sc, 1);

            // RegTypeId is 9 after an employee redirect and 0 after a workplace redirect.
            Assert.Equal(new object[] { c.JobGuid, true, toEmployee ? 9 : 0 }, new object[] { here.JobGuid, here.NeedComeBack, here.RegTypeId });
            Assert.Equal(new[] { 1, 1 }, new[] { from.PreviousWorkPlaceId, from.PreviousEmployeeId });
            Assert.Equal(new[] { 2 }, offered);
            Assert.Equal(WorkPlaceState.Idle, State(2));
            Assert.Equal(new object[] { c.JobGuid, changeJob ? 2 : 1, false }, new object[] { back.JobGuid, back.ServiceId, back.NeedComeBack });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Job15_RedirectWithAChangeOfServiceGoesToTheChosenTarget(bool toEmployee)
        {
            var c = Serve(1);
            Login(2);
            // Candidate workplaces exclude the caller and give 2 and 3. Candidate employees are
            // filtered to active ones, so only employee 2, who logged in above, remains.
            var places = A.GetWorkPlaces(Sc, 1, c.ServiceId, c.JobGuid).Where(wp => wp.WorkPlaceId != 1).Select(wp => wp.WorkPlaceId);
            var employees = A.GetEmployees(Sc, 1, c.ServiceId, c.JobGuid).Where(e => e.EmployeeId != 1 && e.IsActive).Select(e => e.EmployeeId);
            // The arguments are target 2, no come-back, new service 3 and a comment. All of these
            // are checked on the job as received by workplace 2.
            if (toEmployee)
                A.ChangeJobAndRedirectToEmployee(Sc, 1, c.JobGuid, 2, false, 3, "К специалисту");
            else
                A.ChangeJobAndRedirectToWorkPlace(Sc, 1, c.JobGuid, 2, false, 3, "К специалисту");
            Assert.Equal(WorkPlaceState.Idle, State(1));
            Assert.Equal(1, Counts(2)[2]);
            var here = A.GetCustomer(Sc, 2);

            Assert.Equal(new[] { 2, 3 }, places);
            Assert.Equal(new[] { 2 }, employees);
            Assert.Equal(new object[] { c.JobGuid, 3, false, toEmployee ? 9 : 0, "К специалисту" },
                         new object[] { here.JobGuid, here.ServiceId, here.NeedComeBack, here.RegTypeId, here.JobComment });
            Assert.Equal(1, A.GetRedirectorInfo(Sc, 2, here.JobGuid).PreviousWorkPlaceId);
        }

        [Fact]
        public void Job11_WalkInIsRegisteredServedAndItsDataEdited()
        {
            Login(1);
            // The arguments are service 2, customer type 2 and a third id, followed by phone,
            // e-mail, name, info and document number. The walk-in gets receipt Б4.
            var c = A.AddCustomer(Sc, 1, 2, 2, 2, "+380441234567", "a@example.com", "Новый клиент", "", "АА123456");
            // A registered walk-in starts in Calling like a called customer, so StartJob is still
            // required.
            Assert.Equal(WorkPlaceState.Calling, State(1));
            A.StartJob(Sc, 1, c.JobGuid);
            A.UpdateCustomer(Sc, 1, c.JobGuid, "+380449876543", "b@example.com", "Клиент Новый", "повторно", "ВВ654321");
            // The customer is read back from the server to confirm the update was stored, rather
            // than trusting the returned object.
            var now = A.GetParticularCustomer(Sc, 1, c.JobGuid);

            Assert.Equal(new object[] { "Б", 4, "Оплата услуг", "Юридическое лицо", "Новый клиент" },
                         new object[] { c.ReceiptLetter, c.ReceiptNumber, c.ServiceName, c.CustomerTypeDescription, c.CustomerName });
            Assert.Equal(WorkPlaceState.Processing, State(1));
            Assert.Equal(new[] { "Клиент Новый", "+380449876543", "b@example.com", "повторно", "ВВ654321" },
                         new[] { now.CustomerName, now.CustomerPhone, now.CustomerEmail, now.CustomerInfo, now.DocumentNum });
        }

        [Fact]
        public void Job12_SuspendedJobIsResumedAndOneSuspendedForATimeWaitsAgain()
        {
            var c = Serve(1);
            // Suspending frees the workplace, and the job then appears in the suspended list with
            // its comment.
            A.SuspendJob(Sc, 1, c.JobGuid, "Ждёт документы");
            Assert.Equal(WorkPlaceState.Idle, State(1));
            var suspended = A.GetSuspendedJobs(Sc, 1).Single();
            var resumed = A.ResumeSuspendedJob(Sc, 1, suspended.JobGuid);
            Assert.Equal(WorkPlaceState.Processing, State(1));
            // A timed suspension keeps the job listed only until the time elapses. WaitFor polls
            // until the list is empty, and the job then becomes the next customer again.
            A.SuspendJobForTime(Sc, 1, c.JobGuid, "Перезвонит", 1);
            Assert.Single(A.GetSuspendedJobs(Sc, 1));

            Assert.True(QueueServerFixture.WaitFor(() => A.GetSuspendedJobs(Sc, 1).Count == 0));
            Assert.Equal(new object[] { c.JobGuid, "Ждёт документы" }, new object[] { suspended.JobGuid, suspended.Comment });
            Assert.Equal(c.JobGuid, resumed.JobGuid);
            Assert.Equal(c.JobGuid, A.GetCustomer(Sc, 1).JobGuid);
        }

        [Fact]
        public void Job13_DroppedJobLeavesTheVisitsOtherJobWaiting()
        {
            var c = Serve(1);
            // DropJob removes only this job, so the visit's service-2 job stays queued and is
            // called next.
            A.DropJob(Sc, 1, c.JobGuid, "Отказался");

            Assert.Equal(WorkPlaceState.Idle, State(1));
            Assert.Equal(new[] { 2, 3, 0, 0, 0 }, Counts(1));
            Assert.Equal(2, A.GetCustomer(Sc, 1).ServiceId);
        }

        [Fact]
        public void Job14_ServiceIsChangedAddedAndHandedOnWhenNotServedHere()
        {
            Login(1);
            var c = A.AddCustomer(Sc, 1, 1, 1, 1, "", "", "Клиент", "", "");
            A.StartJob(Sc, 1, c.JobGuid);
            // GetJobs lists all three services with CanProcess per workplace 1, so service 3 is
            // false.
            var offered = A.GetJobs(Sc, 1, c.CustomerTypeId);
            A.ChangeJob(Sc, 1, 2, c.JobGuid);
            var changed = A.GetParticularCustomer(Sc, 1, c.JobGuid);
            // AddJob returns the new job's guid, and the original job is then listed as that job's
            // additional job.
            Guid added = A.AddJob(Sc, 1, c.JobGuid, 1);
            Assert.Equal(WorkPlaceState.Processing, State(1));
            var additional = A.GetAdditionalJobs(Sc, 1, added);
            // Changing to service 3, which workplace 1 cannot serve, puts the job back in the list
            // with CanProcess false and leaves the workplace Idle.
            A.ChangeJobAndPop(Sc, 1, 3, added);

            Assert.Equal(new[] { true, true, false }, offered.Select(j => j.CanProcess));
            Assert.Equal(2, changed.ServiceId);
            Assert.Equal(c.JobGuid, additional.Single().JobGuid);
            Assert.Equal(WorkPlaceState.Idle, State(1));
            var popped = A.GetCustomerList(Sc, 1).Single(j => j.JobGuid == added);
            Assert.Equal(new object[] { 3, false }, new object[] { popped.ServiceId, popped.CanProcess });
        }

        [Fact]
        public void Job16_CustomerChosenFromTheQueueIsServed()
        {
            Login(1);
            // Only the visits workplace 1 can serve are listed, oldest first; queue[1] is the
            // second of the two.
            var queue = A.GetQueueCustomers(Sc, 1);
            // Calling from the queue goes straight to Processing, unlike GetCustomer, which stops
            // at Calling.
            var c = A.CallCustomerFromQueue(Sc, 1, queue[1].JobGuid);

            Assert.Equal(new[] { "Сергей Котов", "ООО Ромашка" }, queue.Select(q => q.CustomerName));
            Assert.Equal("ООО Ромашка", c.CustomerName);
            Assert.Equal(WorkPlaceState.Processing, State(1));
            Assert.Single(A.GetQueueCustomers(Sc, 1));
        }

        [Fact]
        public void Job22_CustomerListParticularCustomerAndEndpointStatus()
        {
            Login(1);
            // The list holds all four queued jobs, including the service-3 job that workplace 1
            // cannot process.
            var list = A.GetCustomerList(Sc, 1);
            var c = A.GetParticularCustomer(Sc, 1, list[2].JobGuid);

            Assert.Equal(new[] { 1, 2, 3, 1 }, list.Select(j => j.ServiceId));
            Assert.Equal(new[] { true, true, false, true }, list.Select(j => j.CanProcess));
            Assert.Equal(new object[] { "Анна Белова", "В", 2 }, new object[] { c.CustomerName, c.ReceiptLetter, c.ReceiptNumber });
            // A separate status client, disposed by the using block. It needs no login or
            // organisation setup.
            using (var status = new StatusOfEndpointClient())
            {
                var connection = status.CheckConnection();
                Assert.True(connection.IsConnected);
                Assert.Equal("Рабочих мест в системе: 1, услуг в очереди: 4.", connection.Message);
                Assert.True(status.CheckDatabaseConnection(QueueServerFixture.OrgGuid).IsConnected);
                // An unknown organisation guid yields a disconnected result rather than an
                // exception.
                Assert.False(status.CheckDatabaseConnection(Guid.NewGuid().ToString()).IsConnected);
            }
        }

        [Fact]
        public void ServerFaultReachesTheCallerAsExceptionWithTheOperationsMessage()
        {
            // Each case pairs a failing call with the message the caller must receive. The inner
            // fault's own message must begin with the fixed prefix asserted in the loop.
            var cases = new Tuple<Action, string>[]
            {
                Tuple.Create<Action, string>(() => A.Login(Sc, 1, "ivanov", "0000"), "Произошла ошибка при попытке выполнить вход в систему."),
                Tuple.Create<Action, string>(() => A.LoginAD(Sc, 3, "nobody", "", "", "", 1), Resources.SystemLoginErrorMsg),
                Tuple.Create<Action, string>(() => A.StartJob(Sc, 1, Guid.NewGuid()), "Произошла ошибка при попытке начать предоставление услуги."),
                Tuple.Create<Action, string>(() => A.GetPlaceInfo("", "0.0.0.0", "nowhere"),
                                             string.Format("Произошла ошибка при идентификации рабочего места.{0}IP: 0.0.0.0{0}Имя хоста: nowhere.", Environment.NewLine))
            };
            foreach (var c in cases)
            {
                var e = Assert.Throws<Exception>(c.Item1);
                Assert.Equal(c.Item2, e.Message);
                Assert.StartsWith("Не найдено: ", Assert.IsAssignableFrom<FaultException>(e.InnerException).Message);
            }
        }

        [Fact]
        public void OneInstanceServesEveryCallUntilItsChannelIsClosed()
        {
            var service = ActionService.Instance();
            // Instance returns the same object on repeated calls.
            Assert.Same(service, ActionService.Instance());

            // After the channel is closed, Instance creates a new object, and that object still
            // reaches the server, as State(1) shows.
            service.CloseChannel();

            Assert.NotSame(service, A);
            Assert.Equal(WorkPlaceState.LoggedOff, State(1));
        }
    }
}
