/*
 * Two exceptions for audio recording failures. Each Message override appends a localized resource
 * text on a new line after the base message. For example, NoConnectedDevicesException("Method
 * BeginRecord class AudioRecorder") reads as that text, a newline, then the no-devices resource
 * string.
 */
using ClerkLibrary.Properties;
using System;

namespace ClerkLibrary.MaintainRecordManagement.Excepions
{
    public class ImpossibleToEncodeException : Exception
    {
        protected string _message = Resources.ImpossibilityToEncode;

        public ImpossibleToEncodeException(string message) : base(message) { }
        public ImpossibleToEncodeException() { }

        public override string Message
        {
            get
            {
                return base.Message + Environment.NewLine + _message;
            }
        }
    }

    public class NoConnectedDevicesException : Exception
    {
        protected string _message = Resources.NoAudioRecordingDevicesFoundMsg;

        public NoConnectedDevicesException(string message) : base(message) { }
        public NoConnectedDevicesException() { }


        public override string Message
        {
            get
            {
                return base.Message + Environment.NewLine + _message;
            }
        }
    }
}
