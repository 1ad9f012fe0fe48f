/*
 * Exception for a null value; it joins the caller's text and a resource message.
 */
using System;

namespace ClerkLibrary.ActiveDirectoryManagement.Exceptions
{
    /// <summary>
    /// Класс ошибки нулевого значения
    /// </summary>
    public class NullException:System.Exception
    {
        /// <summary>
        /// The initializer sets this field whichever constructor runs.
        /// </summary>
        protected string _message = Properties.Resources.NullReferenceMsg;
        public NullException(string message):base(message){ }
        public NullException(){}

        public override string Message
        {
            get
            {
                return base.Message + System.Environment.NewLine + _message;
            }

        }
    }
}
