/*
 * Exception for a missing directory user property; Message puts the caller's text, then a resource
 * message, on separate lines.
 */
using System;

namespace ClerkLibrary.ActiveDirectoryManagement.Exceptions
{
    /// <summary>
    /// Класс ошибки несуществующего свойства пользователя AD 
    /// </summary>
    public class PropertyNotFoundException:System.Exception
    {
        private string _message = Properties.Resources.PropertyNotFoundMsg;

        public PropertyNotFoundException(string message):base(message)
        {
        }

        /// <summary>
        /// The parameterless form leaves the runtime's default text as the first line.
        /// </summary>
        public PropertyNotFoundException(){}

        public override string Message
        {
            get
            {
                return base.Message + System.Environment.NewLine + _message;
            }

        }
    }
}
