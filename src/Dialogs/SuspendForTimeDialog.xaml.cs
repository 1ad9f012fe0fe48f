/*
 * Dialog that asks for a reason and a suspend time as a whole number. It filters keystrokes so the
 * time box takes digits only, and Enter accepts only a time that parses and is not zero.
 */
using System.Windows;
using System.Windows.Input;
using ClerkLibrary.Properties;

namespace ClerkLibrary.Dialogs
{
    public partial class SuspendForTimeDialog
    {
        public SuspendForTimeDialog()
        {
            InitializeComponent();
            textBoxDropReason.Focus();
        }

        public SuspendForTimeDialog(string title) : this()
        {
            Title = title;
        }

        private void BtnEnterClick(object sender, RoutedEventArgs e)
        {
            int tm;
            // Empty text or a number beyond the int range fails parsing and keeps the dialog open.
            if (!int.TryParse(textBoxTime.Text, out tm))
            {
                MessageBox.Show(Properties.Resources.InvalidTimeValueMsg);
                return;
            }

            // Zero is replaced with 1 and the dialog stays open, so the user must press Enter
            // again to accept.
            if (tm == 0)
            {
                MessageBox.Show(string.Format(Properties.Resources.SuspendTimeInfoMsg, System.Environment.NewLine));
                textBoxTime.Text = "1";
            }
            else
            {
                DialogResult = true;
                Close();
            }
        }

        private void TextBoxTimePreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Spaces are blocked here because the text-input filter below does not see them.
            if (e.Key == Key.Space)
                e.Handled = true;
        }

        private void TextBoxTimePreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int i;
            // Typed text that does not parse as a non-negative int, such as "-" or "a", is
            // rejected.
            if (!int.TryParse(e.Text, out i) || i < 0)
            {
                e.Handled = true;
                return;
            }
        }
    }
}
