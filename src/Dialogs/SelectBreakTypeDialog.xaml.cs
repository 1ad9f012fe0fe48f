/*
 * Dialog for picking one break type from a supplied list, with the first entry preselected and the
 * list focused on open. Enter refuses to close while nothing is selected.
 */
using System.Collections;
using System.Windows;
using ClerkLibrary.Properties;

namespace ClerkLibrary.Dialogs
{
    public partial class SelectBreakTypeDialog
    {
        public SelectBreakTypeDialog()
        {
            InitializeComponent();
            breakTypeList.Focus();
        }

        public SelectBreakTypeDialog(string title, string breakTypeListLabel, IEnumerable breakTypeSource)
            : this()
        {
            Title = title;
            listLabel.Text = breakTypeListLabel;
            // With no source the list stays empty, so Enter cannot close the dialog with
            // DialogResult true.
            if ( breakTypeSource == null )
                return;

            breakTypeList.ItemsSource = breakTypeSource;
            breakTypeList.SelectedIndex = 0;
        }

        private void BtnEnterClick(object sender, RoutedEventArgs e)
        {
            if ( breakTypeList.SelectedItem == null)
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
