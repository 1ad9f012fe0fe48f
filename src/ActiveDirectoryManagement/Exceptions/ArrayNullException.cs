/*
 * Exception that GetIdenticRoles throws when either role argument is null, naming the parameter in
 * its message.
 */
using System;

namespace ClerkLibrary.ActiveDirectoryManagement.Exceptions
{
    /// <summary>
    /// Класс ошибки указателя на пустое значени
    /// </summary>
    public class ArrayNullException : System.Exception
    {
        private string _message = Properties.Resources.ArrayNullMsg;
        public ArrayNullException(string message)
            : base(message)
        { }
        public ArrayNullException()
        {
        }
        public override string Message
        {
            get
            {
                // Puts the caller's text, a line break, then the resource text; neither part is
                // dropped.
                return base.Message + System.Environment.NewLine + _message;
            }
        }
    }
}
