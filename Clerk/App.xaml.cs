using System;
using System.Configuration;
using System.Windows;
using ClerkLibrary.Common;
using ClerkLibrary.Dialogs;
using ClerkLibrary.MaintainRecordManagement;
using ClerkLibrary.ViewModel;

namespace Clerk
{
    /// <summary>
    /// Checks the organisation, then creates the view model with its recorder and shows the main
    /// window. Until then no window is the main one, so the guid dialog closing does not end the
    /// program by itself.
    /// </summary>
    public partial class App
    {
        private void AppStartup(object sender, StartupEventArgs e)
        {
            // The library keeps its settings in ClerkLibrary.dll.config, beside the library.
            var config = ConfigurationManager.OpenExeConfiguration(typeof(ClerkWindowVM).Assembly.Location);
            var guid = config.AppSettings.Settings["OrganisationGuid"].Value;
            var firstRun = string.IsNullOrEmpty(guid);
            string error = null;
            if (!firstRun)
            {
                try
                {
                    ActionService.Instance().CheckOrganisationGuid(guid);
                }
                catch (Exception ex)
                {
                    error = ex.Message + Environment.NewLine + ex.InnerException?.Message;
                }
            }

            // The dialog checks and saves the guid itself and stays open until the server accepts
            // one; closing it ends the program.
            if ((firstRun || error != null) && new EnterGuidDialog(config, error, firstRun).ShowDialog() != true)
            {
                Shutdown();
                return;
            }

            var vm = new ClerkWindowVM();
            var window = new ClerkWindow(vm);

            // WebClient raises these on worker threads.
            var recorder = new AudioRecorder();
            recorder.UploadProgressChanged += (s, a) => Dispatcher.BeginInvoke(new Action(() =>
                vm.FileUploadProgress = a.TotalBytesToSend > 0 ? (double)a.BytesSent / a.TotalBytesToSend : 0));
            recorder.UploadCompleted += (s, a) => Dispatcher.BeginInvoke(new Action(() =>
            {
                vm.FileUploadInProgress = false;
                if (vm.ShutdownAfterUploadRequested)
                    window.Close();
            }));
            vm.Recorder = recorder;

            // InitLog is Conditional("DEBUG"): the call is kept in Debug builds only.
            vm.Logger.InitLog(vm);

            MainWindow = window;
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            window.Show();
        }
    }
}
