/*
 * Four kinds of time-limit notice, numbered from IdleTimeExceeded = 0.
 */
namespace ClerkLibrary.Common.Enums
{
    public enum NotifyMessageType
    {
        IdleTimeExceeded,
        ProcessingTimeExceeded,
        WaitTimeExceeded,
        InAlarmTimeExceeded
    }
}
