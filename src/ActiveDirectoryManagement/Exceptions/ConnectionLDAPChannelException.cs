/*
 * Exception for a failed connection to the directory server; it adds a fixed resource message to
 * the caller's text.
 */
using System;

namespace ClerkLibrary.ActiveDirectoryManagement.Exceptions
{
    /// <summary>
    /// Класс ошибки соединения с AD-сервом
    /// </summary>
    public class ConnectionLDAPChannelException: System.Exception
    {
        /// <summary>
        /// This field is protected, so a subclass can replace the text appended after the caller's
        /// message.
        /// </summary>
        protected string _message = Properties.Resources.LDAPConnectionErrorMsg;
        public ConnectionLDAPChannelException(string message):base(message)
        {
        }
        public ConnectionLDAPChannelException(){}

        public override string Message
        {
            get
            {
                return base.Message + System.Environment.NewLine + _message;
            }
        }
    }
}
