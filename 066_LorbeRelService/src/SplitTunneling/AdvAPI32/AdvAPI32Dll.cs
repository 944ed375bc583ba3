/*
 * Declares the advapi32 calls for reading a service's configuration. The caller opens the service
 * control manager, opens the service, queries its configuration into a buffer it supplies, and
 * closes each handle with CloseServiceHandle. The W entry points take UTF-16 strings, and
 * SetLastError lets callers read the Win32 error after a false or zero result.
 */
using System;
using System.Runtime.InteropServices;

namespace LorbeRel.Service.SplitTunneling.AdvAPI32;

/// <summary>
/// The service control manager calls of advapi32 that the split tunnelling settings use.
/// </summary>
static class AdvAPI32Dll
{
    public const uint SERVICE_QUERY_CONFIG = 0x0001;

    [DllImport("advapi32.dll", EntryPoint = "OpenSCManagerW", CharSet = CharSet.Unicode, SetLastError = true)]
    public static extern IntPtr OpenSCManager(string? machineName, string? databaseName, uint desiredAccess);

    [DllImport("advapi32.dll", EntryPoint = "OpenServiceW", CharSet = CharSet.Unicode, SetLastError = true)]
    public static extern IntPtr OpenService(IntPtr serviceControlManager, string serviceName, uint desiredAccess);

    /// <summary>
    /// When the buffer is too small, the API fails and reports the size it needs in bytesNeeded.
    /// </summary>
    [DllImport("advapi32.dll", EntryPoint = "QueryServiceConfigW", CharSet = CharSet.Unicode, SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool QueryServiceConfig(IntPtr service, IntPtr serviceConfig, uint bufferSize, out uint bytesNeeded);

    [DllImport("advapi32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool CloseServiceHandle(IntPtr serviceHandle);
}
