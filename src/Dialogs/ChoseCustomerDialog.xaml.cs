/*
 * Lets the user pick one entry from a list of customer jobs, with the first entry preselected.
 * Confirming without a selection shows a notice and keeps the dialog open; otherwise the dialog
 * closes with DialogResult true.
 */
using System.Collections;
using System.Windows;

namespace ClerkLibrary.Dialogs
{
    /// <summary>
    /// Interaction logic for ChoseCustomerDialog.xaml
    /// </summary>
    public partial class ChoseCustomerDialog
    {
        public ChoseCustomerDialog()
        {
            InitializeComponent();
            jobList.Focus();
        }

        public ChoseCustomerDialog(string title, IEnumerable customerJobs) : this()
        {
            Title = title;
            // With a null collection the list gets no ItemsSource and nothing is preselected.
            if (customerJobs == null) return;

            jobList.ItemsSource = customerJobs;
            jobList.SelectedIndex = 0;
        }

        void BtnCallClick(object sender, RoutedEventArgs e)
        {
            if (jobList.SelectedItem == null)
            {
                MessageBox.Show(
                    Properties.Resources.NewServiceOrContinueMsg,
                    Properties.Resources.AttentionMsg,
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);

                return;
            }
            DialogResult = true;
            Close();
        }
    }
}
