namespace ClerkLibrary.Common.Enums
{
    /// <summary>
    /// Each value is a bit position in WorkPlaceParameters.ButtonMask.
    /// </summary>
    public enum ClerkButton
    {
        AddTask = 0,
        Break,
        ChangeTask,
        DropCustomer,
        DropJob,
        Recall,
        RederictToWorkplace,
        RedirectToEmployee,
        SelfRegister,
        Suspend,
        SuspendForTime,
        AddInfo,
        ChoseCustomer,
        EquipmentDialog
    }
}
