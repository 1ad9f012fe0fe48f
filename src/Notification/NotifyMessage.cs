using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace ClerkLibrary.Notification
{
    /// <summary>
    /// One toast: a caption, a message and the commands it offers as buttons, each with its icon.
    /// </summary>
    public class NotifyMessage
    {
        public NotifyMessage(string caption, string message, Dictionary<ICommand, Uri> commands)
        {
            Caption = caption;
            Message = message;
            Commands = commands;
        }

        public string Caption { get; private set; }
        public string Message { get; private set; }
        public Dictionary<ICommand, Uri> Commands { get; private set; }
    }
}
