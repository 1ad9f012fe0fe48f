/*
 * Hosts a PaymentDialogVM, closing and focusing itself when the view model asks, and limits the
 * INN text box to letters and digits.
 */
namespace ClerkLibrary.Dialogs
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    using ClerkLibrary.ViewModel;

    public partial class PaymentDialog : Window
    {
        public PaymentDialog()
        {
            this.InitializeComponent();
            this.Title = Properties.Resources.PaymentDialogTitle;
        }

        public PaymentDialog(PaymentDialogVM viewModel) : this()
        {
            this.DataContext = viewModel;
            viewModel.OnRequestClose += (s, e) => this.Close();
            viewModel.OnRequestFocus += (s, e) => this.Focus();
        }

        private void InnTextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Blocks spaces at key level, alongside the text filter below.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private void InnTextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // A chunk of input with any other character, such as "12-3", is rejected whole;
            // char.IsLetterOrDigit also admits non-Latin letters.
            if (e.Text.Any(c => !char.IsLetterOrDigit(c)))
            {
                e.Handled = true;
                return;
            }
        }
    }
}
