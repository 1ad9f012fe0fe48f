/*
 * Shows a list of jobs under a caller-given title with the first one preselected; Enter closes
 * with DialogResult true, and a null job list leaves the list empty.
 */
namespace ClerkLibrary.Dialogs
{
    using System.Collections;
    using System.Windows;

    public partial class JobChangeDialog : Window
    {
        public JobChangeDialog()
        { 
            this.InitializeComponent();
            this.jobList.Focus();
        }

        public JobChangeDialog(string title, IEnumerable jobs) : this()
        {
            this.Title = title;

            if (jobs == null)
            {
                return;
            }

            this.jobList.ItemsSource = jobs;
            this.jobList.SelectedIndex = 0;
        }

        private void BtnEnterClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
