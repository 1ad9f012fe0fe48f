using System.Runtime.InteropServices;

namespace ClerkLibrary.Utils
{
    public static class NetRuntimeHelper
    {
        /// <summary>
        /// The runtime this process runs on, for example ".NET Framework 4.8.4515.0". Quotes are
        /// removed because the caller puts the text into a JSON string.
        /// </summary>
        public static string GetNetRuntimeInfo()
        {
            return RuntimeInformation.FrameworkDescription.Replace("\"", string.Empty).Trim();
        }
    }
}
