/*
 * Exception that GetIdenticRoles throws when the user's group list or the queue role list is
 * empty.
 */
using System;

namespace ClerkLibrary.ActiveDirectoryManagement.Exceptions
{
    /// <summary>
    /// Класс ошибки, если масив ролей пуст
    /// </summary>
    public class ArrayEmptyException : System.Exception
    {
        private string _message = Properties.Resources.ArrayEmptyMsg;
        public ArrayEmptyException(string message)
            : base(message)
        { }
        public ArrayEmptyException()
        {
        }
        public override string Message
        {
            get
            {
                // Both parts always appear; the parameterless constructor puts the runtime's
                // default exception text first.
                return base.Message + System.Environment.NewLine + _message;
            }
        }


    }
}
