using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ClerkLibrary.ActionServiceReference;
using ClerkLibrary.MaintainRecordManagement;
using Xunit;

namespace ClerkLibrary.Tests
{
    /// <summary>
    /// The login-time upload of pending recordings, with the settings ClerkWindowVM reads from
    /// ClerkLibrary.dll.config, to the stand-in's admin listener.
    /// </summary>
    [Collection("QueueServer")]
    public class AudioRecorderTests
    {
        private static readonly Employee Clerk = new Employee { EmployeeId = 1, FirstName = "Иван", LastName = "Иванов", PostId = 1 };
        private readonly QueueServerFixture _fixture;

        public AudioRecorderTests(QueueServerFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>A buffer folder holding one .aac and one .wav of some random bytes per name.</summary>
        private static string Recordings(params string[] names)
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            foreach (string file in names.SelectMany(n => new[] { n + ".aac", n + ".wav" }))
                File.WriteAllBytes(Path.Combine(folder, file), Guid.NewGuid().ToByteArray().Concat(new byte[] { 13, 10, 45, 45 }).ToArray());
            return folder;
        }

        [Fact]
        public void PendingRecordingsAreUploadedAtLoginAndTheirFilesDeleted()
        {
            string[] names = { Guid.NewGuid().ToString(), Guid.NewGuid().ToString() };
            string folder = Recordings(names);
            var sent = names.Select(n => File.ReadAllBytes(Path.Combine(folder, n + ".aac"))).ToList();
            var settings = ConfigurationManager.OpenExeConfiguration(typeof(AudioRecorder).Assembly.Location).AppSettings.Settings;
            string host = string.Format("http://{0}:{1}", settings["Host"].Value, settings["AdminPort"].Value);

            new AudioRecorder { BufferFileSavingPath = folder }.SendAllToServer(host, settings["ControllerAction"].Value, QueueServerFixture.OrgGuid, Clerk, 1, true);

            Assert.True(QueueServerFixture.WaitFor(() => Directory.GetFiles(folder).Length == 0));
            Assert.Equal(sent, names.Select(n => File.ReadAllBytes(Path.Combine(_fixture.Host.UploadFolder, n + ".aac"))));
            Directory.Delete(folder);
        }

        [Fact]
        public void FailedUploadKeepsTheFiles()
        {
            string folder = Recordings(Guid.NewGuid().ToString());
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            new AudioRecorder { BufferFileSavingPath = folder }.SendAllToServer("http://127.0.0.1:" + port, "AudioRecords/Upload", QueueServerFixture.OrgGuid, Clerk, 1, true);
            Thread.Sleep(1000);

            Assert.Equal(2, Directory.GetFiles(folder).Length);
            Directory.Delete(folder, true);
        }
    }
}
