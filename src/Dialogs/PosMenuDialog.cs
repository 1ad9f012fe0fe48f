/*
 * Hosts a PosMenuDialogVM under a title from resources and closes when the view model raises
 * OnRequestClose; the default constructor leaves it without a data context.
 */
using System.Windows;
using ClerkLibrary.ViewModel;

namespace ClerkLibrary.Dialogs
{
    /// <summary>
    /// Логика взаимодействия для PosMenuDialog.xaml
    /// </summary>
    public partial class PosMenuDialog : Window
    {
        public PosMenuDialog()
        {
            InitializeComponent();
            Title = Properties.Resources.PosMenuDialogTitle;
        }

        public PosMenuDialog(PosMenuDialogVM viewModel):this()
        {
            this.DataContext = viewModel;
            viewModel.OnRequestClose += (s, e) => Close();
        }
    }
}
