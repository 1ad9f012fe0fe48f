using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using ClerkLibrary.Cultures;
using ClerkLibrary.ViewModel;

namespace Clerk
{
    /// <summary>
    /// The main window. It carries out the view model's requests; the polling thread raises them
    /// too, so each one runs on the window's dispatcher.
    /// </summary>
    public partial class ClerkWindow
    {
        private readonly ClerkWindowVM _vm;
        private readonly ImageSource _icon;

        public ClerkWindow(ClerkWindowVM vm)
        {
            InitializeComponent();
            DataContext = _vm = vm;
            _icon = Icon;

            vm.RequestShow += (s, e) => OnUi(() =>
            {
                if (WindowState == WindowState.Minimized)
                    WindowState = WindowState.Normal;
                Show();
            });
            vm.RequestFocus += (s, e) => OnUi(() => Activate());
            // Minimised rather than hidden, so the clerk can bring it back from the taskbar.
            vm.RequestHide += (s, e) => OnUi(() => WindowState = WindowState.Minimized);
            vm.RequestClose += (s, e) => OnUi(Close);
            vm.RequestToggleIcon += (s, e) => OnUi(() => Icon = Icon == _icon ? (ImageSource)FindResource("AlertIcon") : _icon);
            // The poll thread is a foreground thread: it must end for the process to exit.
            Closed += (s, e) => vm.QueueCheckNeeded = false;
        }

        /// <summary>
        /// While a recording is uploading the window stays open; App closes it when the upload
        /// completes.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (_vm.FileUploadInProgress)
            {
                _vm.ShutdownAfterUploadRequested = true;
                e.Cancel = true;
            }
            base.OnClosing(e);
        }

        private void OnUi(Action action)
        {
            if (Dispatcher.CheckAccess())
                action();
            else
                Dispatcher.BeginInvoke(action);
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void UkrainianClick(object sender, RoutedEventArgs e)
        {
            CultureResources.ChangeCulture(this, new CultureInfo("uk-UA"));
        }

        private void RussianClick(object sender, RoutedEventArgs e)
        {
            CultureResources.ChangeCulture(this, new CultureInfo("ru-RU"));
        }
    }
}
