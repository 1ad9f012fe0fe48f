using System.Windows;
using ClerkLibrary.Properties;

namespace ClerkLibrary.Dialogs
{
    public partial class UncompletedJobDetected
    {
        public string AttentionMsg { get; set; }

        public UncompletedJobDetected()
        {
            InitializeComponent();
            // The title binds to AttentionMsg through this DataContext. AttentionMsg raises no
            // change event, so it is set before the binding reads it.
            AttentionMsg = Properties.Resources.AttentionMsg;
            DataContext = this;
        }

        public UncompletedJobDetected(string message)
            : this()
        {
            txtInfo.Text = message;
        }

        /// <summary>
        /// This only acknowledges the warning; no DialogResult is set.
        /// </summary>
        private void BtnEnterClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
