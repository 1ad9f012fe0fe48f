/*
 * Dialog that either collects a new customer or shows an existing one. The list constructor fills
 * the job, customer type and language lists and preselects the first item of each. The customer
 * constructor hides those lists and their labels and copies the customer's fields into the text
 * boxes. Enter closes with DialogResult true.
 */
using System.Collections;
using System.Windows;
using ClerkLibrary.ActionServiceReference;

namespace ClerkLibrary.Dialogs
{
    /// <summary>
    /// Interaction logic for NewCustomerDialog.xaml
    /// </summary>
    public partial class NewCustomerDialog
    {
        public NewCustomerDialog()
        {
            InitializeComponent();
            jobList.Focus();
        }

        public NewCustomerDialog(string title, string listLabelText, IEnumerable jobs, IEnumerable customerTypes, IEnumerable languages)
            : this()
        {
            Title = title;
            listLabel.Text = listLabelText;
            // A null source leaves that list without items; otherwise its first item is
            // preselected.
            if ( jobs != null )
            {
                jobList.ItemsSource = jobs;
                jobList.SelectedIndex = 0;
            }

            if ( languages != null )
            {
                comboLanguage.ItemsSource = languages;
                comboLanguage.SelectedIndex = 0;
            }

            if ( customerTypes != null )
            {
                comboClientId.ItemsSource = customerTypes;
                comboClientId.SelectedIndex = 0;
            }
        }

        public NewCustomerDialog(string title, Customer customer)
            : this()
        {
            Title = title;
            // In this mode only the text fields stay visible, and the job, type and language
            // controls get no items.
            listLabel.Visibility = Visibility.Collapsed;
            jobList.Visibility = Visibility.Collapsed;
            clinetIdLabel.Visibility = Visibility.Collapsed;
            comboClientId.Visibility = Visibility.Collapsed;
            langLabel.Visibility = Visibility.Collapsed;
            comboLanguage.Visibility = Visibility.Collapsed;

            txtName.Text = customer.CustomerName;
            txtPhone.Text = customer.CustomerPhone;
            txtMail.Text = customer.CustomerEmail;
            txtInfo.Text = customer.CustomerInfo;
            txtDocumentNum.Text = customer.DocumentNum;
        }

        /// <summary>
        /// Closes with DialogResult true without checking any field, unlike the selection dialogs,
        /// which stay open while nothing is selected.
        /// </summary>
        private void BtnEnterClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
