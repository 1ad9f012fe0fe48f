/*
 * Default is 0, so an unset InfoPanelMode reads as Default.
 */
namespace ClerkLibrary.Common.Enums
{
    public enum InfoPanelMode
    {
        Default,
        InWork
    }
}
