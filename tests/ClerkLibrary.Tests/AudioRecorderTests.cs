/*
 * Exercises AudioRecorder.SendAllToServer against an upload listener. Each test fills a fresh temp
 * folder with paired .aac and .wav files, runs an upload, then checks which files remain. The
 * first test reads the host and action from the library's own config, then checks the bytes and
 * uploader name that the shared QueueServerFixture host received. The second points at a port
 * where nothing listens. The third uses its own HttpListener, so it can change the recorder's
 * current buffer paths while the request is held open.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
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
        // A first name that starts with two hex digits: unescaped after the '%', it reads as a byte.
        private static readonly Employee Clerk = new Employee { EmployeeId = 1, FirstName = "Ada", LastName = "Иванова", PostId = 1 };
        private readonly QueueServerFixture _fixture;

        public AudioRecorderTests(QueueServerFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>A buffer folder holding one .aac and one .wav of some random bytes per name.</summary>
        private static string Recordings(params string[] names)
        {
            // A Guid-named folder keeps runs from colliding, and each payload also starts with a
            // new Guid, so every file's bytes differ.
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
            // The originals are read before the upload because a successful run deletes them from
            // the folder.
            var sent = names.Select(n => File.ReadAllBytes(Path.Combine(folder, n + ".aac"))).ToList();
            // Opening the config by the assembly's location reads that assembly's own .config
            // file, not the test runner's.
            var settings = ConfigurationManager.OpenExeConfiguration(typeof(AudioRecorder).Assembly.Location).AppSettings.Settings;
            string host = string.Format("http://{0}:{1}", settings["Host"].Value, settings["AdminPort"].Value);

            new AudioRecorder { BufferFileSavingPath = folder }.SendAllToServer(host, settings["ControllerAction"].Value, QueueServerFixture.OrgGuid, Clerk, 1, true);

            // The upload finishes in the background, so the test polls until the folder is empty
            // instead of checking right after the call.
            Assert.True(QueueServerFixture.WaitFor(() => Directory.GetFiles(folder).Length == 0));
            Assert.Equal(sent, names.Select(n => File.ReadAllBytes(Path.Combine(_fixture.Host.UploadFolder, n + ".aac"))));
            // The uploader name is the last name, a '%', then the first name, unchanged by any
            // unescaping.
            Assert.Equal("Иванова%Ada", _fixture.Host.UploaderName);
            // A non-recursive delete is enough because the folder was just shown to be empty.
            Directory.Delete(folder);
        }

        [Fact]
        public void FailedUploadKeepsTheFiles()
        {
            string folder = Recordings(Guid.NewGuid().ToString());

            // FreePort returns a port that was released at once, so nothing answers there and the
            // upload fails.
            new AudioRecorder { BufferFileSavingPath = folder }.SendAllToServer("http://127.0.0.1:" + SlapdFixture.FreePort(), "AudioRecords/Upload", QueueServerFixture.OrgGuid, Clerk, 1, true);
            // The fixed wait gives the background attempt time to fail before the files are
            // counted; the expected 2 is the one .aac and one .wav made above.
            Thread.Sleep(1000);

            Assert.Equal(2, Directory.GetFiles(folder).Length);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void UploadOfASessionDeletesItsOwnFilesWhenTheNextRecordingHasBegun()
        {
            string[] names = { Guid.NewGuid().ToString(), Guid.NewGuid().ToString() };
            string folder = Recordings(names);
            var recorder = new AudioRecorder { BufferFileSavingPath = folder };
            // The two buffer paths that StartRecording sets for a job.
            Action<string> recording = name =>
            {
                // Reflection writes the private fields directly, so the named pair looks like the
                // recording in progress.
                foreach (string ext in new[] { "aac", "wav" })
                    typeof(AudioRecorder).GetField(ext == "aac" ? "_bufferFileName" : "_wavBufferFilePath", BindingFlags.NonPublic | BindingFlags.Instance)
                        .SetValue(recorder, Path.Combine(folder, name + "." + ext));
            };
            var completed = new ManualResetEventSlim();
            recorder.UploadCompleted += (s, e) => completed.Set();
            int port = SlapdFixture.FreePort();
            var admin = new HttpListener();
            admin.Prefixes.Add("http://127.0.0.1:" + port + "/");
            admin.Start();
            // The listener starts accepting before the upload is sent, so the single request is
            // captured and held.
            var arrived = admin.GetContextAsync();

            recording(names[0]);
            recorder.SendAllToServer("http://127.0.0.1:" + port, "AudioRecords/Upload", QueueServerFixture.OrgGuid, Clerk, 1);
            var upload = arrived.Result;
            // Reading the whole body lets the client finish sending while the response is still
            // open.
            upload.Request.InputStream.CopyTo(Stream.Null);
            // Switching to names[1] before the response is closed means the upload ends while a
            // different recording is current.
            recording(names[1]);
            upload.Response.Close();

            Assert.True(completed.Wait(10000));
            // Only names[1]'s pair may remain, so the recorder must delete the files of the
            // session it sent, not the files its fields name when the upload ends; sorting puts
            // .aac before .wav.
            Assert.Equal(new[] { names[1] + ".aac", names[1] + ".wav" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f));
            admin.Close();
            Directory.Delete(folder, true);
        }
    }
}
