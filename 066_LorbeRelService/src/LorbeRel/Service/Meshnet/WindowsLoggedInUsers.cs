using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace LorbeRel.Service.Meshnet;

/// <summary>
/// The users signed in to this machine's Windows sessions (Remote Desktop Services API). Where the
/// API is not there, no users are known.
/// </summary>
internal static class WindowsLoggedInUsers
{
    private const int WTSUserName = 5;
    private const int WTSDomainName = 7;
    private const int WTSActive = 0;

    public static string[] Get()
    {
        if (!OperatingSystem.IsWindows())
        {
            return Array.Empty<string>();
        }

        var users = new List<string>();
        if (!WTSEnumerateSessions(IntPtr.Zero, 0, 1, out var sessions, out var count))
        {
            return Array.Empty<string>();
        }

        try
        {
            var size = Marshal.SizeOf<WTS_SESSION_INFO>();
            for (var i = 0; i < count; i++)
            {
                var session = Marshal.PtrToStructure<WTS_SESSION_INFO>(sessions + i * size);
                if (session.State != WTSActive)
                {
                    continue;
                }

                var user = QueryString(session.SessionId, WTSUserName);
                if (string.IsNullOrEmpty(user))
                {
                    continue;
                }

                var domain = QueryString(session.SessionId, WTSDomainName);
                users.Add(string.IsNullOrEmpty(domain) ? user : $"{domain}\\{user}");
            }
        }
        finally
        {
            WTSFreeMemory(sessions);
        }

        return users.Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
    }

    private static string QueryString(int sessionId, int infoClass)
    {
        if (!WTSQuerySessionInformation(IntPtr.Zero, sessionId, infoClass, out var buffer, out _))
        {
            return string.Empty;
        }

        try
        {
            return Marshal.PtrToStringUni(buffer) ?? string.Empty;
        }
        finally
        {
            WTSFreeMemory(buffer);
        }
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct WTS_SESSION_INFO
    {
        public int SessionId;
        public IntPtr WinStationName;
        public int State;
    }

    [DllImport("wtsapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern bool WTSEnumerateSessions(IntPtr server, int reserved, int version, out IntPtr sessionInfo, out int count);

    [DllImport("wtsapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern bool WTSQuerySessionInformation(IntPtr server, int sessionId, int infoClass, out IntPtr buffer, out int bytesReturned);

    [DllImport("wtsapi32.dll")]
    private static extern void WTSFreeMemory(IntPtr memory);
}
