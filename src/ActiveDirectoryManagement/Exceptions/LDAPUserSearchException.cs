/*
 * Exception for a failed directory user search; Message appends a resource text after the caller's
 * text.
 */
using System;

namespace ClerkLibrary.ActiveDirectoryManagement.Exceptions
{
    /// <summary>
    /// Класс ошибки поиска пользователя AD
    /// </summary>
    public class LDAPUserSearchException : System.Exception
    {
        protected string _message = Properties.Resources.LDAPUserSearchErrorMsg;
        public LDAPUserSearchException(string message):base(message){}
        /// <summary>
        /// With no argument, base.Message is the runtime's default exception text.
        /// </summary>
        public LDAPUserSearchException(){}
        public override string Message
        {
            get
            {
                return base.Message + System.Environment.NewLine + _message;
            }
            
        }
    }
}
