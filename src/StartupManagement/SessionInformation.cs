using System;
using System.Runtime.InteropServices;

namespace ClerkLibrary.StartupManagement
{
    /// <summary>
    /// Tells what kind of session the program runs in, from the Windows Terminal Services API: the
    /// console, a thin client (ICA protocol) or a terminal client (RDP). Where that API is absent,
    /// as outside Windows, the session counts as local.
    /// </summary>
    public static class SessionInformation
    {
        private const int CurrentSession = -1;
        private const int WtsClientName = 10;
        private const int WtsClientAddress = 14;
        private const int WtsClientProtocolType = 16;
        private const int AfInet = 2;

        private const int ConsoleProtocol = 0;
        private const int IcaProtocol = 1;

        [DllImport("wtsapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool WTSQuerySessionInformation(IntPtr hServer, int sessionId, int wtsInfoClass, out IntPtr buffer, out int bytesReturned);

        [DllImport("wtsapi32.dll")]
        private static extern void WTSFreeMemory(IntPtr memory);

        public static bool IsRunningLocally()
        {
            return GetProtocolType() == ConsoleProtocol;
        }

        /// <summary>
        /// A thin client connects over ICA.
        /// </summary>
        public static bool IsRunningMTClient()
        {
            return GetProtocolType() == IcaProtocol;
        }

        public static string GetTcClientHostName()
        {
            return Query(WtsClientName, Marshal.PtrToStringUni) ?? string.Empty;
        }

        /// <summary>
        /// A thin client reports its address the same way a terminal client does.
        /// </summary>
        public static string GetTcClientAddress()
        {
            return GetTsClientAddress();
        }

        /// <summary>
        /// The client's IPv4 address as text, or "0.0.0.0" when there is none.
        /// </summary>
        public static string GetTsClientAddress()
        {
            // WTS_CLIENT_ADDRESS is an int address family followed by 20 bytes; an IPv4 address
            // sits at bytes 2 to 5 of them.
            return Query(WtsClientAddress, buffer =>
                Marshal.ReadInt32(buffer) != AfInet
                    ? null
                    : string.Join(".", Marshal.ReadByte(buffer, 6), Marshal.ReadByte(buffer, 7),
                                       Marshal.ReadByte(buffer, 8), Marshal.ReadByte(buffer, 9))) ?? "0.0.0.0";
        }

        private static int GetProtocolType()
        {
            int? protocol = Query(WtsClientProtocolType, buffer => (int?)Marshal.ReadInt16(buffer));
            return protocol ?? ConsoleProtocol;
        }

        private static T Query<T>(int infoClass, Func<IntPtr, T> read)
        {
            IntPtr buffer = IntPtr.Zero;
            try
            {
                int bytes;
                if (!WTSQuerySessionInformation(IntPtr.Zero, CurrentSession, infoClass, out buffer, out bytes))
                    return default(T);
                return read(buffer);
            }
            catch (Exception)
            {
                // No Terminal Services API on this machine.
                return default(T);
            }
            finally
            {
                if (buffer != IntPtr.Zero)
                    WTSFreeMemory(buffer);
            }
        }
    }
}
