namespace ClerkLibrary.Common.Enums
{
    /// <summary>
    /// The server sends the state as an int, so the values are fixed from LoggedOff = 0 on.
    /// </summary>
    public enum WorkPlaceState
    {
        LoggedOff = 0,
        Idle,
        Break,
        Calling,
        Processing
    }
}
