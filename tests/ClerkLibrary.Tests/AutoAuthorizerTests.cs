/*
 * Starts a private slapd on loopback and checks how AutoAuthorizer maps directory groups and
 * faults to results. SlapdFixture's constructor copies the LDAP stub files into a temp folder and
 * fills in that folder and the current user name. It then loads the data with slapadd, starts
 * slapd and polls until its port accepts; Dispose stops both listeners and removes the folder. The
 * tests build an AutoAuthorizer from a "path[:port]" string and call Authorize with parallel
 * arrays of role names and ids. They then check the chosen id, the user details or the exception
 * type.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ClerkLibrary.ActiveDirectoryManagement;
using ClerkLibrary.ActiveDirectoryManagement.Exceptions;
using Xunit;

namespace ClerkLibrary.Tests
{
    /// <summary>Own slapd (stubs/ldap) on a free 127.0.0.1 port, loaded with the current user.</summary>
    public class SlapdFixture : IDisposable
    {
        /// <summary>
        /// The port is picked once per fixture and passed to slapd's -h URL below.
        /// </summary>
        public readonly int Port = FreePort();
        // Takes connections (the kernel's backlog) and never answers.
        public readonly TcpListener Silent = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Each fixture gets its own folder, so separate runs don't share an LDAP database.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "clerk-slapd-" + Guid.NewGuid().ToString("N"));
        private readonly Process _slapd;

        public SlapdFixture()
        {
            if (!File.Exists("/usr/sbin/slapd"))
                throw new InvalidOperationException("slapd is not installed: apt-get install slapd ldap-utils");
            var stubs = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(stubs, "stubs", "ldap"))) stubs = Path.GetDirectoryName(stubs);
            stubs = Path.Combine(stubs, "stubs", "ldap");
            Directory.CreateDirectory(_dir);
            File.Copy(Path.Combine(stubs, "ad.schema"), Path.Combine(_dir, "ad.schema"));
            // Both files carry @DIR@ and @USER@ markers. Replacing them points the setup at the
            // temp folder and makes the loaded entry belong to whoever runs the tests, which the
            // login-name assertion relies on.
            foreach (var f in new[] { "slapd.conf", "clerk.ldif" })
                File.WriteAllText(Path.Combine(_dir, f), File.ReadAllText(Path.Combine(stubs, f))
                    .Replace("@DIR@", _dir).Replace("@USER@", Environment.UserName));
            Silent.Start();
            var conf = Path.Combine(_dir, "slapd.conf");
            // slapadd loads the LDIF offline and must exit with 0 before slapd is started on the
            // same configuration.
            var add = Process.Start(new ProcessStartInfo("/usr/sbin/slapadd", "-q -f " + conf + " -l " + Path.Combine(_dir, "clerk.ldif")) { UseShellExecute = false });
            add.WaitForExit();
            if (add.ExitCode != 0) throw new InvalidOperationException("slapadd failed: " + add.ExitCode);
            // -d 0 keeps slapd in the foreground, so this process is the server.
            _slapd = Process.Start(new ProcessStartInfo("/usr/sbin/slapd", "-d 0 -f " + conf + " -h ldap://127.0.0.1:" + Port + "/") { UseShellExecute = false });
            // Tries to connect every 100 ms; the fixture fails after 101 failed attempts (about
            // ten seconds) or as soon as slapd has exited.
            for (int i = 0; ; i++)
                try { new TcpClient("127.0.0.1", Port).Close(); break; }
                catch (SocketException) { if (i == 100 || _slapd.HasExited) throw new InvalidOperationException("slapd did not start"); Thread.Sleep(100); }
        }

        /// <summary>
        /// Binding port 0 lets the OS pick an unused port, which is read and then released for the
        /// caller.
        /// </summary>
        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Waiting for slapd to exit comes before deleting the folder whose files it uses.
        /// </summary>
        public void Dispose()
        {
            Silent.Stop();
            if (!_slapd.HasExited) _slapd.Kill();
            _slapd.WaitForExit();
            Directory.Delete(_dir, true);
        }
    }

    public class AutoAuthorizerTests : IClassFixture<SlapdFixture>
    {
        private readonly SlapdFixture _slapd;

        public AutoAuthorizerTests(SlapdFixture slapd) { _slapd = slapd; }

        // As ClerkWindowVM.LoginWithWindowsAccount builds it from PlaceInfo.LDAPName "path[:port]".
        private static AutoAuthorizer Build(string ldapName)
        {
            // Two parts give a path and a port; anything else, including the empty string, passes
            // only the first part.
            var parts = ldapName.Split(':');
            return parts.Length == 2 ? new AutoAuthorizer(parts[0], parts[1]) : new AutoAuthorizer(parts[0]);
        }

        [Fact]
        public void WindowsUserInOneQueueRoleGetsItsIdAndDirectoryNames()
        {
            var access = Build("127.0.0.1:" + _slapd.Port);
            int postId;
            // Role names and ids are matched by position; the user belongs to Operators but not
            // Cashiers, so 5 is returned.
            Assert.True(access.Authorize(new[] { "Cashiers", "Operators" }, new[] { 1, 5 }, out postId));
            var detail = access.ADUserDetail.GetSmallUserDetail();
            Assert.Equal(5, postId);
            Assert.Equal(new[] { Environment.UserName, "Иван", "Петренко", "И.С." },
                new[] { detail.LoginName, detail.FirstName, detail.LastName, detail.InitialName });
        }

        /// <summary>
        /// Each row gives comma-separated roles, their ids by position, and the expected id, where
        /// -1 means refusal. In the first row the user holds Seniors (7) and Operators (2) but not
        /// Cashiers, so the smallest, 2, is chosen. The third row is refused because "operators"
        /// differs only in case.
        /// </summary>
        [Theory]
        [InlineData("Seniors,Cashiers,Operators", "7,1,2", 2)]
        [InlineData("Operators,Seniors", "3,9", 3)]
        [InlineData("Cashiers,operators", "1,2", -1)]
        public void GroupsOfTheUserChooseTheSmallestRoleIdOrRefuse(string roles, string ids, int expected)
        {
            var access = Build("127.0.0.1/dc=clerk,dc=test:" + _slapd.Port);
            // postId starts at 0, so the final check on a refused row shows that Authorize wrote
            // -1 before throwing.
            int postId = 0;
            Func<bool> authorize = () => access.Authorize(roles.Split(','), Array.ConvertAll(ids.Split(','), int.Parse), out postId);
            if (expected == -1)
                Assert.Throws<AccessRightsException>(() => authorize());
            else
                Assert.True(authorize());
            Assert.Equal(expected, postId);
        }

        /// <summary>
        /// {0} is slapd's port, {1} is a free port with no listener, and {2} is the Silent
        /// listener, which accepts but never replies; both unreachable cases give the same
        /// exception type.
        /// </summary>
        [Theory]
        [InlineData("127.0.0.1/ou=Staff,dc=branch,dc=test:{0}", typeof(LDAPUserSearchException))]
        [InlineData("127.0.0.1/ou=Temp,dc=branch,dc=test:{0}", typeof(PropertyNotFoundException))]
        [InlineData("127.0.0.1:{1}", typeof(ConnectionLDAPChannelException))]
        [InlineData("127.0.0.1:{2}", typeof(ConnectionLDAPChannelException))]
        [InlineData("", typeof(NullException))]
        public void DirectoryFaultsGiveTheFolderExceptions(string ldapName, Type expected)
        {
            // Only Build runs inside Record.Exception, so every expected fault comes from
            // constructing the AutoAuthorizer, not from Authorize.
            var ex = Record.Exception(() => Build(string.Format(ldapName, _slapd.Port, SlapdFixture.FreePort(), ((IPEndPoint)_slapd.Silent.LocalEndpoint).Port)));
            Assert.IsType(expected, ex);
        }
    }
}
