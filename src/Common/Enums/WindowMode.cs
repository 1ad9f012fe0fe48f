/*
 * Default is 0, so an unset WindowMode reads as Default.
 */
namespace ClerkLibrary.Common.Enums
{
    public enum WindowMode
    {
        Default,
        Minimalistic
    }
}
