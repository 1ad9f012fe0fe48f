using System;

namespace ClerkLibrary.Equipment
{
    /// <summary>
    /// The terminal refused the operation: Message is its reason, ResponseCode its HTTP status.
    /// </summary>
    public class PosTerminalException : Exception
    {
        public string ResponseCode { get; private set; }

        public PosTerminalException(string responseCode, string message, Exception innerException)
            : base(message, innerException)
        {
            ResponseCode = responseCode;
        }
    }
}
