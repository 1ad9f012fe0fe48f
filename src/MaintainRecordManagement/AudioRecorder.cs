using ClerkLibrary.ActionServiceReference;
using ClerkLibrary.MaintainRecordManagement.Excepions;
using ClerkLibrary.Properties;
using NAudio.MediaFoundation;
using NAudio.Wave;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace ClerkLibrary.MaintainRecordManagement
{
    /// <summary>
    /// Records the microphone into a WAV buffer file named after the job guid, converts it to an
    /// AAC file with the same name, and uploads that file. Only one recording is meant to be active
    /// at a time, which is tracked by _isRecording.
    /// </summary>
    public class AudioRecorder
    {
        private string _bufferFileSavingPath;
        private readonly string _internalFolder = "AudioRecords";
        #region Audio Encoding fields

        private string _bufferFileName;
        private WaveFileWriter _waveFileWriter;
        private bool _isRecording;
        private WaveInEvent _waveSource = null;
        private string _wavBufferFilePath;
        private Thread _recordingThread;
        public event EventHandler<UploadFileCompletedEventArgs> UploadCompleted;

        #endregion //Audio Encoding fields

        #region Audio uploading events

        public event EventHandler<UploadProgressChangedEventArgs> UploadProgressChanged;

        #endregion //Audio uploading events

        #region public properties

        #region BufferFileSavingPath (string)

        /// <summary>
        /// Gets or sets path to folder to which the recorder will save encoded audio file for uploading.
        /// </summary>
        public string BufferFileSavingPath
        {
            get
            {
                // The default folder is AudioRecords under the current working directory, created
                // on first read. A path set from outside is returned as it is and is never created
                // here.
                if (_bufferFileSavingPath == null)
                {
                    _bufferFileSavingPath = Path.Combine(Directory.GetCurrentDirectory(), _internalFolder);
                    if (!Directory.Exists(_bufferFileSavingPath))
                    {
                        Directory.CreateDirectory(_bufferFileSavingPath);
                    }
                }
                return _bufferFileSavingPath;
            }
            set
            {
                _bufferFileSavingPath = value;
            }
        }

        #endregion //BufferFileSavingPath (string)

        #endregion //public properties

        #region public methods

        /// <summary>
        /// Starts to record the audio with default NAudio settings. Records in AAC format. If the format is not supported a message is shown.
        /// </summary>
        public void StartRecording(string jobGuid)
        {
            try
            {
                // A call while recording, or while the setup of a recording runs, is ignored. Both
                // file names share the job guid, so SendAllToServer can group the WAV and AAC of
                // one session together.
                if (!_isRecording)
                {
                    _isRecording = true;
                    _bufferFileName = Path.Combine(BufferFileSavingPath, jobGuid + ".aac");
                    _wavBufferFilePath = Path.Combine(BufferFileSavingPath, jobGuid + ".wav");
                    // Setup runs on its own thread. Its failures are shown there in message boxes
                    // and never reach the caller; EndRecording waits for it.
                    _recordingThread = new Thread(BeginRecord)
                    {
                        Name = "AudioRecordingThread!"
                    };
                    _recordingThread.Start();
                }
            }
            catch (Exception)
            {
                _isRecording = false;
                MessageBox.Show("Error in creating audio record thread! Method StartRecording class AudioRecorder");
            }
        }

        private void BeginRecord()
        {
            try
            {
                // Checks that Media Foundation offers an AAC encoder for 44.1 kHz mono before the
                // microphone is opened. A null result means the recording cannot be converted.
                var mediaType = MediaFoundationEncoder.SelectMediaType(AudioSubtypes.MFAudioFormat_AAC, new WaveFormat(44100, 1), 0);   //encoding settings
                if (mediaType != null)
                {
                    _waveSource = new WaveInEvent { WaveFormat = new WaveFormat(44100, 1) };
                    // The device check comes before the writer is created, so no empty WAV file is
                    // left behind when no input device exists.
                    if (WaveIn.DeviceCount <= 0)
                    {
                        throw new NoConnectedDevicesException("Method BeginRecord class AudioRecorder");
                    }
                    _waveSource.DataAvailable += WaveSource_DataAvailable;
                    // The device is released once capture has stopped.
                    _waveSource.RecordingStopped += (s, e) => ((WaveInEvent)s).Dispose();
                    // The writer has to exist before capture starts, because DataAvailable writes
                    // into it.
                    _waveFileWriter = new WaveFileWriter(_wavBufferFilePath, _waveSource.WaveFormat);
                    _waveSource.StartRecording();
                }
                else
                {
                    throw new ImpossibleToEncodeException("Method BeginRecord class AudioRecorder");
                }
            }
            catch (ImpossibleToEncodeException)
            {
                // Cleared on failure, so EndRecording does nothing and the next StartRecording
                // can begin.
                _isRecording = false;
                MessageBox.Show("Method BeginRecord class AudioRecorder");
            }
            catch (Exception e)
            {
                // What setup opened before it failed is closed again.
                if (_waveFileWriter != null)
                    _waveFileWriter.Dispose();
                if (_waveSource != null)
                    _waveSource.Dispose();
                _isRecording = false;
                MessageBox.Show("Error in trying to start audio recording! " + e.Message);
            }
        }

        public void EndRecording(string serverUri, string controllerActionUri, string orgKey, Employee emp, int srvCenterId)
        {
            // Stopping, converting and uploading run on a background task, so this method returns
            // before any of it is done. The task first waits for the setup of the recording.
            var setup = _recordingThread;
            Task.Factory.StartNew(() =>
            {
                if (setup != null)
                    setup.Join();
                if (!_isRecording)
                {
                    return;
                }
                if (_waveSource != null && _waveFileWriter != null)
                {
                    try
                    {
                        _waveSource.StopRecording();

                        // Disposing the writer completes the WAV header before the same file is
                        // opened for conversion.
                        _waveFileWriter.Dispose();

                        using (var reader = new MediaFoundationReader(_wavBufferFilePath))
                        {
                            // The target bitrate is 192000 bit/s, that is 192 kbit/s.
                            MediaFoundationEncoder.EncodeToAac(reader, _bufferFileName, 192000); //converting to AAC
                        }

                        if ((_bufferFileName.Contains(".mp4")) && GetOSInfo().Equals("7"))
                        {
                            var newFile = _bufferFileName.Replace(".mp4", ".aac");
                            File.Move(_bufferFileName, newFile);
                            _bufferFileName = newFile;
                        }

                        // Passing false uploads only the current AAC file, asynchronously, with
                        // progress and completion events.
                        SendAllToServer(serverUri, controllerActionUri, orgKey, emp, srvCenterId, false);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show("Error in trying to end audio recording! " + e.Message);
                    }
                    finally
                    {
                        // Cleared whether conversion and upload succeed or fail, so the next
                        // StartRecording can begin.
                        _isRecording = false;
                    }

                }
                else
                {
                    _isRecording = false;
                    MessageBox.Show("Writers are empty!");
                }
            });
        }

        /// <summary>
        /// With onOperatorLogin true, every AAC file left in the buffer folder is uploaded one by
        /// one on a background task. Each file group is deleted after its upload. With false, only
        /// the current recording is uploaded.
        /// </summary>
        public void SendAllToServer(string serverUri, string controllerActionUri, string orgKey, Employee emp, int srvCenterId, bool onOperatorLogin = false)
        {
            var workingDirectoryPath = BufferFileSavingPath;
            var allFiles = Directory.GetFiles(workingDirectoryPath);

            // Groups files by name without extension, which is the job guid, so the .wav and .aac
            // of one session are handled together.
            var fileSets = allFiles.GroupBy(file => Path.GetFileNameWithoutExtension(file));

            using (var client = new WebClient())
            {
                // The fullName parameter is LastName, a '%' and FirstName, escaped for the query.
                var completeUploadUrl = serverUri + "//" + controllerActionUri + "?orgKey=" + orgKey +
                        string.Format("&employeeId={0}&fullName={1}%25{2}&postId={3}&srvCenterId={4}", emp.EmployeeId,
                                                                                     Uri.EscapeDataString(emp.LastName),
                                                                                     Uri.EscapeDataString(emp.FirstName),
                                                                                     emp.PostId,
                                                                                     srvCenterId);
                if (!onOperatorLogin)
                {
                    // A failure to start the upload is passed on to EndRecording, which shows it.
                    client.UploadFileCompleted += OnFileUploadCompleted;
                    client.UploadProgressChanged += OnUploadProgressChanged;
                    // The files of this session go with the upload, since a new recording may
                    // have replaced the fields by the time it completes.
                    client.UploadFileAsync(new Uri(completeUploadUrl), null, _bufferFileName, new[] { _bufferFileName, _wavBufferFilePath });
                }
                else
                {
                    Task.Factory.StartNew(() =>
                    {
                        foreach (var fileGroup in fileSets)
                        {
                            // A group with no .aac file gives null here. The upload then throws,
                            // the catch swallows it, and the group's files stay for the next pass.
                            var file = fileGroup.Where(fileName => Path.GetExtension(fileName) == ".aac").FirstOrDefault();
                            try
                            {
                                client.UploadFile(new Uri(completeUploadUrl), file);
                                foreach (var fileFromGroup in fileGroup)
                                {
                                    // Deletion is reached only after UploadFile returned without
                                    // an exception, so a failed upload keeps its files.
                                    File.Delete(fileFromGroup);
                                }
                            }
                            catch
                            {
                            }
                        }
                    });
                }
            }
        }

        private void OnUploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
            if (UploadProgressChanged != null)
            {
                UploadProgressChanged(this, e);
            }
        }

        /// <summary>
        /// On success both buffer files of the uploaded session are deleted and the handlers are
        /// detached. On error the files are kept for the login-time pass. UploadCompleted is
        /// raised in both cases, with e.Error set on failure.
        /// </summary>
        private void OnFileUploadCompleted(object sender, UploadFileCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                foreach (var file in (string[])e.UserState)
                {
                    File.Delete(file);
                }
                (sender as WebClient).UploadFileCompleted -= OnFileUploadCompleted;
                (sender as WebClient).UploadProgressChanged -= OnUploadProgressChanged;
            }
            if (UploadCompleted != null)
            {
                UploadCompleted(this, e);
            }
        }

        #endregion //public members

        #region private methods

        /// <summary>
        /// Only the first BytesRecorded bytes of the buffer hold captured audio.
        /// </summary>
        private void WaveSource_DataAvailable(object sender, WaveInEventArgs e)
        {
            _waveFileWriter.Write(e.Buffer, 0, e.BytesRecorded);
        }

        /// <summary>
        /// Maps Environment.OSVersion to a short name, and returns an empty string when nothing
        /// matches. EndRecording compares the result with "7".
        /// </summary>
        private string GetOSInfo()
        {
            //Get Operating system information.
            OperatingSystem os = Environment.OSVersion;
            //Get version information about the os.
            Version vs = os.Version;

            //Variable to hold our return value
            string operatingSystem = "";

            if (os.Platform == PlatformID.Win32Windows)
            {
                //This is a pre-NT version of Windows
                switch (vs.Minor)
                {
                    case 0:
                        operatingSystem = "95";
                        break;
                    case 10:
                        if (vs.Revision.ToString() == "2222A")
                            operatingSystem = "98SE";
                        else
                            operatingSystem = "98";
                        break;
                    case 90:
                        operatingSystem = "Me";
                        break;
                    default:
                        break;
                }
            }
            else if (os.Platform == PlatformID.Win32NT)
            {
                switch (vs.Major)
                {
                    case 3:
                        operatingSystem = "Windows NT 3.51";
                        break;
                    case 4:
                        operatingSystem = "Windows NT 4.0";
                        break;
                    case 5:
                        if (vs.Minor == 0)
                            operatingSystem = "Windows 2000";
                        else if (vs.Minor == 1)
                            operatingSystem = "Windows XP";
                        else if (vs.Minor == 2)
                            operatingSystem = "Windows 2003";

                        break;
                    case 6:
                        if (vs.Minor == 0)
                            operatingSystem = "Vista";
                        else if (vs.Minor == 1)
                            operatingSystem = "7";
                        else if (vs.Minor == 2)
                            operatingSystem = "8";
                        else if (vs.Minor == 3)
                            operatingSystem = "8.1";
                        break;
                    case 10:
                        operatingSystem = "10";
                        break;

                    default:
                        break;
                }
            }
            return operatingSystem;
        }

        #endregion //private methods
    }
}
