namespace ClerkLibrary.Common.Enums
{
    /// <summary>
    /// Manual goes to Logoff, idle and end-of-day to Disconnect, the alarm deadline to
    /// DisconnectByAlarm.
    /// </summary>
    public enum DisconnectReason
    {
        Manual,
        IdleNotificationCountExceeded,
        InAlarmCountExceeded
    }
}
