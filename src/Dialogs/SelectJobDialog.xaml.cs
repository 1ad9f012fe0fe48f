/*
 * Dialog for choosing one job from a supplied list. The caller gives the title and the label above
 * the list, and the first job is preselected.
 */
using System.Collections;
using System.Windows;
using ClerkLibrary.Properties;

namespace ClerkLibrary.Dialogs
{
    public partial class SelectJobDialog
    {
        public SelectJobDialog()
        {
            InitializeComponent();
            jobList.Focus();
        }

        public SelectJobDialog(string title, string jobListLabel, IEnumerable jobsSource)
            : this()
        {
            Title = title;
            listLabel.Text = jobListLabel;
            if ( jobsSource == null )
                return;

            jobList.ItemsSource = jobsSource;
            jobList.SelectedIndex = 0;
        }

        private void BtnEnterClick(object sender, RoutedEventArgs e)
        {
            // Without a selection the dialog stays open and shows a message; only a selected item
            // sets DialogResult true.
            if ( jobList.SelectedItem == null )
            {
                MessageBox.Show(Properties.Resources.NewServiceOrContinueMsg, Properties.Resources.AttentionMsg,
                        MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            DialogResult = true;
            Close();
        }
    }
}
