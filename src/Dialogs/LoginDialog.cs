/*
 * Collects a login and a password; the title comes from resources through self-binding, and Enter
 * closes with DialogResult true.
 */
namespace ClerkLibrary.Dialogs
{
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Логика взаимодействия для LoginDialog.xaml
    /// </summary>
    public partial class LoginDialog : Window
    {
        public string LoginDlgTitle { get; set; }

        /// <summary>
        /// Read straight from the PasswordBox when asked, because that control exposes no bindable
        /// password.
        /// </summary>
        public string Password
        {
            get { return this.textBoxPassword.Password; }
        }

        public string Login
        {
            get { return this.textBoxLogin.Text; }
            set 
            { 
                this.textBoxLogin.Text = value;
                // A prefilled login sends focus to the password box, where the GotFocus handler
                // selects its text; only an exactly empty string focuses the login box.
                if (value != string.Empty)
                {
                    this.textBoxPassword.Focus();
                }
                else
                {
                    this.textBoxLogin.Focus();
                }
            }
        }

        public LoginDialog()
        {
            this.InitializeComponent();
            this.DataContext = this;

            this.LoginDlgTitle = Properties.Resources.LoginDlgTitle;
            this.textBoxPassword.GotFocus += (s, e) => textBoxPassword.SelectAll();
        }

        private void BtnEnterClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void PasswordPreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
    }
}
