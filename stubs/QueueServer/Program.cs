// A stand-in for the queue server and the admin server, for tests and trial runs. It hosts
// QueueService over basicHttpBinding at the ClerkActions address of ClerkLibrary.dll.config (PE
// service and status beside it), and stores the recordings AudioRecorder uploads to
// http://Host:AdminPort//ControllerAction of the same file. Run: mono QueueServer.exe
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using ClerkLibrary.ActionServiceReference;
using ClerkLibrary.Common;

namespace QueueServer
{
    public class QueueServerHost : IDisposable
    {
        private readonly ServiceHost _host;
        private readonly HttpListener _admin = new HttpListener();
        private readonly string _action;

        public QueueService Service { get; private set; }

        /// <summary>Where each uploaded recording is stored under its file name.</summary>
        public string UploadFolder { get; private set; }

        /// <summary>The fullName (LastName%FirstName) of the last stored upload.</summary>
        public string UploaderName { get; private set; }

        public Uri Address { get; private set; }

        public QueueServerHost()
        {
            var config = XDocument.Load(typeof(ActionService).Assembly.Location + ".config");
            Func<string, string> setting = key => (string)config.Descendants("add").First(a => (string)a.Attribute("key") == key).Attribute("value");
            Address = new Uri((string)config.Descendants("endpoint").First(e => (string)e.Attribute("contract") == "ActionServiceReference.IClerkActionsExAd").Attribute("address"));

            Service = new QueueService(Path.Combine(Path.GetDirectoryName(typeof(QueueService).Assembly.Location), "QueueData.xml"));
            // A binding each: under Mono endpoints that share one binding object listen at the first address only.
            Func<BasicHttpBinding> binding = () => new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue, HostNameComparisonMode = HostNameComparisonMode.Exact };
            _host = new ServiceHost(Service);
            _host.AddServiceEndpoint(typeof(IClerkActionsExAd), binding(), Address);
            _host.AddServiceEndpoint(typeof(IPEService), binding(), new Uri(Address, "PEService"));
            _host.AddServiceEndpoint(typeof(IStatusOfEndpoint), binding(), new Uri(Address, "Status"));
            _host.Open();

            UploadFolder = Path.Combine(Path.GetTempPath(), "QueueServerUploads");
            Directory.CreateDirectory(UploadFolder);
            _action = setting("ControllerAction").Trim('/');
            _admin.Prefixes.Add(string.Format("http://{0}:{1}/", setting("Host"), setting("AdminPort")));
            _admin.Start();
            _admin.BeginGetContext(OnUpload, null);
        }

        /// <summary>Takes one multipart/form-data upload whose orgKey is the organisation's guid.</summary>
        private void OnUpload(IAsyncResult ar)
        {
            HttpListenerContext context;
            try
            {
                context = _admin.EndGetContext(ar);
                _admin.BeginGetContext(OnUpload, null);
            }
            catch (Exception)
            {
                return; // closed
            }
            try
            {
                var request = context.Request;
                if (request.HttpMethod != "POST" || request.Url.AbsolutePath.Trim('/') != _action)
                    context.Response.StatusCode = 404;
                else if (!Service.IsOrganisation(request.QueryString["orgKey"]))
                    context.Response.StatusCode = 403;
                else
                {
                    var body = new MemoryStream();
                    request.InputStream.CopyTo(body);
                    // Latin-1 keeps one char per byte, so text positions are byte positions.
                    string text = Encoding.GetEncoding(28591).GetString(body.ToArray());
                    string boundary = "\r\n--" + request.ContentType.Split(new[] { "boundary=" }, StringSplitOptions.None)[1].Trim('"');
                    int start = text.IndexOf("\r\n\r\n") + 4, end = text.IndexOf(boundary, start);
                    string name = Path.GetFileName(Regex.Match(text.Substring(0, start), "filename=\"([^\"]+)\"").Groups[1].Value);
                    File.WriteAllBytes(Path.Combine(UploadFolder, name), body.ToArray().Skip(start).Take(end - start).ToArray());
                    UploaderName = request.QueryString["fullName"];
                }
            }
            catch (Exception)
            {
                context.Response.StatusCode = 400;
            }
            context.Response.Close();
        }

        public void Dispose()
        {
            _admin.Close();
            _host.Close();
        }

        public static void Main()
        {
            using (var host = new QueueServerHost())
            {
                Console.WriteLine("Queue server stand-in at {0}, uploads in {1}. Enter or Ctrl-C stops it.", host.Address, host.UploadFolder);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                // Without a console input ReadLine returns null at once: then only Ctrl-C stops it.
                new Thread(() => { if (Console.ReadLine() != null) stop.Set(); }) { IsBackground = true }.Start();
                stop.WaitOne();
            }
        }
    }
}
