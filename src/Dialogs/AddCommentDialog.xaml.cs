/*
 * Modal text-entry dialog. The constructors chain from the fullest overload down to the
 * parameterless one, so the title, the label and an optional prefilled comment are applied after
 * the base setup. The Enter button closes the dialog with a true DialogResult.
 */
using System.Windows;

namespace ClerkLibrary.Dialogs
{
    /// <summary>
    /// Interaction logic for AddCommentDialog.xaml
    /// </summary>
    public partial class AddCommentDialog
    {
       
        public string AddCommentDlgTitle { get; set; }

        public AddCommentDialog()
        {
            InitializeComponent();
            textBoxDropReason.Focus();
            DataContext = this;
            AddCommentDlgTitle = Properties.Resources.AddCommentDlgTitle; 
        }

        public AddCommentDialog(string title, string commentLabelText) : this()
        {
            Title = title;
            commentLabel.Text = commentLabelText;
        }

        public AddCommentDialog(string title, string commentLabelText, string comment) : this(title, commentLabelText)
        {
            textBoxDropReason.Text = comment;
        }

        private void BtnEnterClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
