/*
 * Presence check that closes itself after a minute. A one-second DispatcherTimer, started on
 * Loaded and stopped on Closed, counts SecondsLeft down from 60 and closes the window at zero
 * without setting DialogResult. The confirm handler closes it with DialogResult true instead. The
 * window is its own DataContext, and SecondsLeft raises PropertyChanged so the bound countdown
 * updates each tick.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace ClerkLibrary.Dialogs
{
    public partial class AreYouAliveDialog : INotifyPropertyChanged
    {
        private int _secondsLeft;
        private readonly DispatcherTimer _countdownTimer = new DispatcherTimer
        {
            Interval = System.TimeSpan.FromSeconds(1)
        };

        public int SecondsLeft
        {
            get
            {
                return _secondsLeft;
            }
            set
            {
                // No event is raised when the value is unchanged, so bindings update only on a
                // real change.
                if (_secondsLeft == value)
                {
                    return;
                }
                _secondsLeft = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SecondsLeft"));
            }
        }

        public string DialogTitle { get; private set; }
     
        public AreYouAliveDialog()
        {
            InitializeComponent();

            DataContext = this;
            DialogTitle = Properties.Resources.AreYouAliveDialogTitle;
            SecondsLeft = 60;
            _countdownTimer.Tick += (s, e) =>
            {
                SecondsLeft--;
                if (SecondsLeft == 0)
                {
                    Close();
                }
            };
            Loaded += (s, e) => _countdownTimer.Start();
            Closed += (s, e) => _countdownTimer.Stop();
        }

        void IAmAliveDontKickMe(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null) { PropertyChanged(this, e); }
        }

    }

}
