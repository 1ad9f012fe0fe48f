using System;
using System.Collections.Generic;
using System.Windows.Input;
using ClerkLibrary.ViewModel;

namespace ClerkLibrary.Notification
{
    /// <summary>
    /// What NotifyMessageWindow shows. The window runs CloseCommand when the clerk closes it or
    /// presses one of its buttons, and AutoCloseCommand when it has faded out by itself.
    /// </summary>
    public class NotifyMessageViewModel : ViewModelBase
    {
        private readonly NotifyMessage _message;

        public NotifyMessageViewModel(NotifyMessage message, ICommand closeCommand, ICommand autoCloseCommand)
        {
            _message = message;
            CloseCommand = closeCommand;
            AutoCloseCommand = autoCloseCommand;
        }

        public string Caption => _message.Caption;
        public string Message => _message.Message;
        public Dictionary<ICommand, Uri> Commands => _message.Commands;

        public ICommand CloseCommand { get; private set; }
        public ICommand AutoCloseCommand { get; private set; }
    }
}
