using System;
using System.Collections.Generic;
using System.Windows.Threading;
using ClerkLibrary.Common.Commands;

namespace ClerkLibrary.Notification
{
    /// <summary>
    /// Shows toasts one at a time at the bottom right of the work area, each for showTime seconds,
    /// the next one at least interval seconds after the previous one appeared. The queue is kept on
    /// the dispatcher of the thread that created the manager, so AddNew, Clear and Stop may be
    /// called from any thread.
    /// </summary>
    public class NotifyMessageManager
    {
        private readonly double _left;
        private readonly double _top;
        private readonly double _width;
        private readonly double _height;
        private readonly int _showTime;
        private readonly TimeSpan _interval;

        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;
        private readonly Queue<NotifyMessage> _messages = new Queue<NotifyMessage>();
        private readonly DispatcherTimer _delayTimer;
        private NotifyMessageWindow _window;
        private DateTime _lastShowTime = DateTime.MinValue;

        /// <summary>
        /// Raised when the clerk closes a toast, not when it fades out by itself.
        /// </summary>
        public event EventHandler NotificationClosed;

        public NotifyMessageManager(double workAreaWidth, double workAreaHeight, double width, double height, int showTime, int interval)
        {
            _left = workAreaWidth - width;
            _top = workAreaHeight - height;
            _width = width;
            _height = height;
            _showTime = showTime;
            _interval = TimeSpan.FromSeconds(interval);
            _delayTimer = new DispatcherTimer(DispatcherPriority.Normal, _dispatcher);
            _delayTimer.Tick += (s, e) =>
            {
                _delayTimer.Stop();
                ShowNext();
            };
        }

        public void AddNew(NotifyMessage message)
        {
            _dispatcher.BeginInvoke(new Action(() =>
            {
                _messages.Enqueue(message);
                ShowNext();
            }));
        }

        /// <summary>
        /// Drops the waiting toasts and closes the one shown.
        /// </summary>
        public void Clear()
        {
            _dispatcher.BeginInvoke(new Action(() =>
            {
                _messages.Clear();
                if (_window == null) return;
                var window = _window;
                _window = null;
                window.Close();
            }));
        }

        public void Stop()
        {
            Clear();
            _dispatcher.BeginInvoke(new Action(() => _delayTimer.Stop()));
        }

        private void ShowNext()
        {
            if (_window != null || _messages.Count == 0) return;

            TimeSpan wait = _lastShowTime + _interval - DateTime.Now;
            if (wait > TimeSpan.Zero)
            {
                _delayTimer.Interval = wait;
                _delayTimer.Start();
                return;
            }

            var window = new NotifyMessageWindow
            {
                Left = _left,
                Top = _top,
                Width = _width,
                Height = _height,
                Topmost = true,
                ShowActivated = false
            };
            window.DataContext = new NotifyMessageViewModel(_messages.Dequeue(),
                                                            new RelayCommand(arg => OnWindowClosed(window, true)),
                                                            new RelayCommand(arg => OnWindowClosed(window, false)));
            _window = window;
            _lastShowTime = DateTime.Now;
            window.Show();
            window.SetShowTime(_showTime);
        }

        /// <summary>
        /// A window closed by Clear is no longer the current one, so its late commands change
        /// nothing.
        /// </summary>
        private void OnWindowClosed(NotifyMessageWindow window, bool byClerk)
        {
            if (_window != window) return;
            _window = null;
            if (byClerk)
                NotificationClosed?.Invoke(this, EventArgs.Empty);
            ShowNext();
        }
    }
}
