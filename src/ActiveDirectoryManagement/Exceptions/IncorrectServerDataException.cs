/*
 * Exception for bad directory server data; its Message puts the caller's text and a resource
 * message on two lines.
 */
using System;

namespace ClerkLibrary.ActiveDirectoryManagement.Exceptions
{
    /// <summary>
    /// Класс ошибки при некорректных данных AD-сервера 
    /// </summary>
    public class IncorrectServerDataException:System.Exception
    {
        private string _message = Properties.Resources.IncorrectServerDataMsg;
        /// <summary>
        /// This string becomes base.Message, the first of the two lines in Message.
        /// </summary>
        public IncorrectServerDataException(string message) : base(message) { }
        public IncorrectServerDataException(){}
        public override string Message
        {
            get
            {
                return base.Message + System.Environment.NewLine + _message;
            }

        }
     }
}
