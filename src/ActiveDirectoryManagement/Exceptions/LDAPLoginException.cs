/*
 * Exception for a failed directory user login; it appends a resource message to the text it was
 * built with.
 */
using System;

namespace ClerkLibrary.ActiveDirectoryManagement.Exceptions
{
    /// <summary>
    /// Класс ошибки аутентификации пользователя  AD
    /// </summary>
    public class LDAPLoginException : System.Exception
    {
        protected string _message = Properties.Resources.LDAPLoginErrorMsg;
        public LDAPLoginException(string message):base(message){}
        public LDAPLoginException(){}
        public override string Message
        {
            get
            {
                // Environment.NewLine keeps the two parts on separate lines on any platform.
                return base.Message + System.Environment.NewLine + _message;
            }
           
        }
    }
}
