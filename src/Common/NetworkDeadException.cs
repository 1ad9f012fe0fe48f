/*
 * Signals that CheckChannel found no network or could not open.
 */
using System;

namespace ClerkLibrary.Common
{
    public class NetworkDeadException : Exception
    {
        public NetworkDeadException() : base () {}
    }
}
