namespace ClerkLibrary.Common.Enums
{
    /// <summary>
    /// Compared as int with WorkPlaceParameters.BindType.
    /// </summary>
    public enum WorkingProcessBindType
    {
        Employee,
        WorkPlace
    }
}
