/*
 * Dialog for a redirected service that states who it came back from. It offers Complete, Send back
 * or Cancel, and a checkbox allows a different job. The window is its own DataContext, so bindings
 * read SendBackDlgTitle and Description, and Description raises PropertyChanged. Each button
 * records its choice in ActionType before closing; DialogResult is never set, so the outcome is
 * held only in ActionType.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using ClerkLibrary.ActionServiceReference;
using ClerkLibrary.Properties;

namespace ClerkLibrary.Dialogs
{
    /// <summary>
    /// Interaction logic for SendBackDialog.xaml
    /// </summary>
    public partial class SendBackDialog : INotifyPropertyChanged
    {
        private string _description;

        public string SendBackDlgTitle { get; set; }

        public SendBackDialog()
        {
            InitializeComponent();
            // SendBackDlgTitle raises no PropertyChanged, so it is set before the binding reads
            // it; later assignments would not update the title.
            SendBackDlgTitle = Properties.Resources.SendBackDlgTitle;
            DataContext = this;
            // Checking the box enables the job list and moves focus to it; unchecking disables it
            // again.
            chkBoxChangeJob.Checked += (s, e) => 
            {
                jobList.IsEnabled = true;
                jobList.Focus();
            }; 
            chkBoxChangeJob.Unchecked += (s, e) => jobList.IsEnabled = false;
        } 

        public SendBackDialog(RedirectorInfo ri, IEnumerable jobsSource, bool redirectedToEmployee)
            : this()
        {
            if (jobsSource != null)
            {
                jobList.ItemsSource = jobsSource;
                jobList.SelectedIndex = 0;
            }
            else
            {
                // With no jobs to offer the checkbox is hidden, so the list cannot be enabled.
                // Hidden keeps its layout space, unlike Collapsed.
                chkBoxChangeJob.Visibility = Visibility.Hidden;
            }
            
            var by = redirectedToEmployee ? Properties.Resources.ByEmployeeMsg : Properties.Resources.ByWpMsg;
            // The message gets the previous employee id or the previous work place id, matching
            // the wording chosen above, and the newline as its third argument.
            var returnedFromId = redirectedToEmployee ? ri.PreviousEmployeeId : ri.PreviousWorkPlaceId;
            Description = string.Format(Properties.Resources.SendBackInfoMsg, by, returnedFromId, Environment.NewLine);
        }

        public enum Action
        {
            Cancel, SendBack, Complete
        } ;

        /// <summary>
        /// Defaults to Cancel, the first enum value, so closing the window any other way than by a
        /// button reports Cancel.
        /// </summary>
        public Action ActionType { get; private set; }

        public string Description
        {
            get { return _description; }
            set
            {
                // Skipping equal values avoids raising PropertyChanged when nothing changed.
                if (_description == value) return;
                _description = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Description"));
            }
        }

        private void BtnCompleteClick(object sender, RoutedEventArgs e)
        {
            ActionType = Action.Complete;
            Close();
        }

        private void BtnSendBackClick(object sender, RoutedEventArgs e)
        {
            ActionType = Action.SendBack;
            Close();
        }

        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            ActionType = Action.Cancel;
            Close();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }
    }
}
