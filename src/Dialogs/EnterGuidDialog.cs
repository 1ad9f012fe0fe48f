/*
 * Asks for an organisation identifier, accepting either a GUID or an organisation name, and checks
 * it through the shared ActionService. On success it writes the value to the OrganisationGuid app
 * setting and closes with DialogResult true. The window is its own binding source: ErrorText and
 * ErrorBlockVisibility raise PropertyChanged, and ShowError and ClearError always set the two
 * together. Focusing the input box clears any error shown.
 */
namespace ClerkLibrary.Dialogs
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    public partial class EnterGuidDialog : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Configuration that is saved after a successful check; only the three-argument
        /// constructor assigns it.
        /// </summary>
        private readonly System.Configuration.Configuration _config;
        /// <summary>
        /// Hidden rather than Collapsed keeps the error block's layout space, so showing it does
        /// not shift the other controls.
        /// </summary>
        private Visibility _errorBlockVisibility = Visibility.Hidden;
        private string _errorText;
        public EnterGuidDialog()
        {
            this.InitializeComponent();
            this.txtGuid.GotFocus += (s, e) => this.ClearError();
            this.DataContext = this;

            this.EnterGuidDlgTitle = Properties.Resources.EnterGuidDlgTitle;
        }

        public EnterGuidDialog(System.Configuration.Configuration config, string initialError, bool firstRun)
            : this()
        {
            _config = config;
            // On the first run the caller's error is ignored, so ErrorText stays null and the else
            // branch hides the block; with firstRun false and "Not found", that text is shown at
            // once.
            if (!firstRun)
            {
                this.ErrorText = initialError ?? string.Empty;
            }

            if (!string.IsNullOrEmpty(this.ErrorText))
            {
                this.ShowError(this.ErrorText);
            }
            else
            {
                this.ClearError();
            }
        }

        public string EnterGuidDlgTitle { get; set; }

        public Visibility ErrorBlockVisibility
        {
            get
            {
                return _errorBlockVisibility;
            }

            set
            {
                if (_errorBlockVisibility == value)
                {
                    return;
                }

                _errorBlockVisibility = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("ErrorBlockVisibility"));
            }
        }

        public string ErrorText
        {
            get
            {
                return _errorText;
            }
            
            set
            {
                if (_errorText == value)
                {
                    return;
                }

                _errorText = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("ErrorText"));
            }
        }

        private void BtnEnterClick(object sender, RoutedEventArgs e)
        {
            var orgGuid = this.txtGuid.Text;
            try
            {
                // A name lookup is tried first, and its result is written in "B" form (hyphenated
                // digits in braces); any failure leaves the typed text unchanged for the GUID
                // check below.
                try
                {
                    orgGuid = ClerkLibrary.Common.ActionService.Instance().GetOrgGuidByName(this.txtGuid.Text).ToString("B");
                }
                catch (Exception)
                {
                }
                
                ClerkLibrary.Common.ActionService.Instance().CheckOrganisationGuid(orgGuid);
            }
            catch (Exception exception)
            {
                // Any failure of the check keeps the dialog open and shows the message, with the
                // inner message, if there is one, on the next line; nothing is saved.
                var innerExceptionMessage = string.Empty;
                if (exception.InnerException != null)
                {
                    innerExceptionMessage = exception.InnerException.Message;
                }

                this.ShowError(exception.Message + Environment.NewLine + innerExceptionMessage);
                return;
            }

            _config.AppSettings.Settings["OrganisationGuid"].Value = orgGuid;
            _config.Save(System.Configuration.ConfigurationSaveMode.Modified);

            this.DialogResult = true;
            this.Close();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, e);
            }
        }
        
        private void ShowError(string error)
        {
            this.ErrorText = error;
            this.ErrorBlockVisibility = Visibility.Visible;
        }

        private void ClearError()
        {
            this.ErrorText = string.Empty;
            this.ErrorBlockVisibility = Visibility.Hidden;
        }
    }
}
