/*
 * Exception that Authorize throws, with a location string, when none of the user's directory
 * groups matches a queue role.
 */
using System;

namespace ClerkLibrary.ActiveDirectoryManagement.Exceptions
{
    /// <summary>
    /// Класс ошибки уровня доступа 
    /// </summary>
    public class AccessRightsException:System.Exception
    {
        protected string _message = Properties.Resources.LackOfRightsMsg;
        public AccessRightsException(string message):base(message)
        {

        }
        public AccessRightsException(){}
        public override string Message
        {
            get
            {
                // Joins the caller's text and the resource message on separate lines.
                return base.Message + System.Environment.NewLine + _message;
            }
           
        }
    }
}
