/*
 * Notification popup. SetShowTime starts a timer whose tick fades Opacity to zero over one second,
 * and the end of the fade closes the window through AutoCloseWindow. The close button, or any
 * command button in buttonsPanel, closes it through CloseWindow instead. The two paths run
 * different commands, so the NotifyMessageViewModel set as DataContext can tell a timeout from a
 * user dismissal.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace ClerkLibrary.Notification
{
    /// <summary>
    /// Interaction logic for NotifyMessageWindow.xaml
    /// </summary>
    public partial class NotifyMessageWindow
    {
        private DoubleAnimation _closingAnimation;
        private DispatcherTimer _timer;

        public NotifyMessageWindow()
        {
            InitializeComponent();
            CreateAnimation();
            buttonsPanel.PreviewMouseUp += (s, e) =>
            {
                var btn = (e.OriginalSource as Button);
                if (btn == null)
                {
                    return;
                }

                // Handled, so the Button's own click does not run the command a second time.
                e.Handled = true;
                btn.Command.Execute(null);
                CloseWindow();
            };
            closeBtn.Click += (s, e) => CloseWindow();
        }

        public void SetShowTime(int timeToShow)
        {
            _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(timeToShow) };
            _timer.Tick += (s, e) => BeginAnimation(OpacityProperty, _closingAnimation);
            _timer.Start();
        }

        private void CreateAnimation()
        {
            // From is the Opacity at construction time. AccelerationRatio 1 makes the fade start
            // slowly and speed up until it ends.
            _closingAnimation = new DoubleAnimation(Opacity, 0, new Duration(TimeSpan.FromSeconds(1)))
            {
                RepeatBehavior = new RepeatBehavior(1),
                AccelerationRatio = 1
            };
            _closingAnimation.Completed += (s, e) => AutoCloseWindow();
        }

        private void CloseWindow()
        {
            // _timer is created in SetShowTime, so SetShowTime must run before the window can be
            // closed.
            _timer.Stop();
            Close();
            ((NotifyMessageViewModel)DataContext).CloseCommand.Execute(null);
        }

        private void AutoCloseWindow()
        {
            _timer.Stop();
            Close();
            ((NotifyMessageViewModel)DataContext).AutoCloseCommand.Execute(null);
        }
    }
}
