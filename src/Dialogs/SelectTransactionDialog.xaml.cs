/*
 * Dialog for choosing one transaction from a TransactionList, titled from the resources rather
 * than by the caller. The first transaction is preselected. Select closes with DialogResult true
 * only when an item is selected.
 */
using System.Windows;
using ClerkLibrary.Equipment.Models;
using ClerkLibrary.Properties;

namespace ClerkLibrary.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectTransactionDialog.xaml
    /// </summary>
    public partial class SelectTransactionDialog
    {
        public SelectTransactionDialog()
        {
            InitializeComponent();
            // The title is set in the parameterless constructor, so both constructors get it.
            Title = Properties.Resources.SelectTransactionTitle;
            transactionsList.Focus();
        }

        public SelectTransactionDialog(TransactionList transactions)
            : this()
        {
            if ( transactions == null )
                return;

            transactionsList.ItemsSource = transactions;
            transactionsList.SelectedIndex = 0;
        }

        private void BtnSelectClick(object sender, RoutedEventArgs e)
        {
            // Uses its own message text, while the job and break dialogs share one.
            if ( transactionsList.SelectedItem == null)
            {
                MessageBox.Show(Properties.Resources.SelectTransactionOrContinueMsg, Properties.Resources.AttentionMsg,
                        MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            DialogResult = true;
            Close();
        }
    }
}
