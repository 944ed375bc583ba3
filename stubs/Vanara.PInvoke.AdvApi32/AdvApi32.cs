// Stand-in for the Vanara.PInvoke.AdvApi32 package (not served here): only the service-control
// members the project calls, imported from advapi32.dll as the package does.
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Vanara.PInvoke
{
    public static class AdvApi32
    {
        [Flags]
        public enum ScManagerAccessTypes : uint
        {
            SC_MANAGER_ALL_ACCESS = 0xF003F,
        }

        [Flags]
        public enum ServiceAccessTypes : uint
        {
            SERVICE_ALL_ACCESS = 0xF01FF,
        }

        [Flags]
        public enum ServiceTypes : uint
        {
            SERVICE_KERNEL_DRIVER = 0x1,
            SERVICE_FILE_SYSTEM_DRIVER = 0x2,
            SERVICE_WIN32_OWN_PROCESS = 0x10,
            SERVICE_WIN32_SHARE_PROCESS = 0x20,
        }

        public enum ServiceStartType : uint
        {
            SERVICE_BOOT_START = 0,
            SERVICE_SYSTEM_START = 1,
            SERVICE_AUTO_START = 2,
            SERVICE_DEMAND_START = 3,
            SERVICE_DISABLED = 4,
        }

        public enum ServiceErrorControlType : uint
        {
            SERVICE_ERROR_IGNORE = 0,
            SERVICE_ERROR_NORMAL = 1,
            SERVICE_ERROR_SEVERE = 2,
            SERVICE_ERROR_CRITICAL = 3,
        }

        public enum SC_STATUS_TYPE
        {
            SC_STATUS_PROCESS_INFO = 0,
        }

        public sealed class SafeSC_HANDLE : SafeHandleZeroOrMinusOneIsInvalid
        {
            public SafeSC_HANDLE() : base(true) { }

            protected override bool ReleaseHandle() => CloseServiceHandle(handle);
        }

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "OpenSCManagerW")]
        public static extern SafeSC_HANDLE OpenSCManager(string? lpMachineName, string? lpDatabaseName, ScManagerAccessTypes dwDesiredAccess);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "OpenServiceW")]
        public static extern SafeSC_HANDLE OpenService(SafeSC_HANDLE hSCManager, string lpServiceName, ServiceAccessTypes dwDesiredAccess);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteService(SafeSC_HANDLE hService);

        /// <summary>Creates a service; <paramref name="lpDependencies"/> is passed as the
        /// double-null-terminated list the API takes.</summary>
        public static SafeSC_HANDLE CreateService(SafeSC_HANDLE hSCManager, string lpServiceName, string? lpDisplayName, uint dwDesiredAccess,
            ServiceTypes dwServiceType, ServiceStartType dwStartType, ServiceErrorControlType dwErrorControl, string lpBinaryPathName,
            string? lpLoadOrderGroup, out uint lpdwTagId, string[]? lpDependencies, string? lpServiceStartName = null, string? lpPassword = null)
        {
            var deps = lpDependencies is { Length: > 0 } ? string.Join("\0", lpDependencies) + "\0\0" : null;
            return CreateServiceW(hSCManager, lpServiceName, lpDisplayName, dwDesiredAccess, dwServiceType, dwStartType, dwErrorControl,
                lpBinaryPathName, lpLoadOrderGroup, out lpdwTagId, deps, lpServiceStartName, lpPassword);
        }

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern SafeSC_HANDLE CreateServiceW(SafeSC_HANDLE hSCManager, string lpServiceName, string? lpDisplayName, uint dwDesiredAccess,
            ServiceTypes dwServiceType, ServiceStartType dwStartType, ServiceErrorControlType dwErrorControl, string lpBinaryPathName,
            string? lpLoadOrderGroup, out uint lpdwTagId, string? lpDependencies, string? lpServiceStartName, string? lpPassword);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool CloseServiceHandle(IntPtr hSCObject);
    }
}
