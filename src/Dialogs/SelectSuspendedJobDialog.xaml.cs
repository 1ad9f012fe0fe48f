/*
 * Dialog for choosing one suspended job, like the job picker but with no label text to set. The
 * first entry is preselected, and Enter keeps the dialog open until an item is selected.
 */
using System.Collections;
using System.Windows;
using ClerkLibrary.Properties;

namespace ClerkLibrary.Dialogs
{
    public partial class SelectSuspendedJobDialog
    {
        public SelectSuspendedJobDialog()
        {
            InitializeComponent();
            jobList.Focus();
        }

        public SelectSuspendedJobDialog(string title, IEnumerable jobsSource)
            : this()
        {
            Title = title;
            // A null source keeps the list empty, so Enter cannot close the dialog.
            if ( jobsSource == null )
                return;

            jobList.ItemsSource = jobsSource;
            jobList.SelectedIndex = 0;
        }

        private void BtnEnterClick(object sender, RoutedEventArgs e)
        {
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
