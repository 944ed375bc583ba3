/*
 * Result codes, where ResOk is 0, plus a Windows P/Invoke that turns a network interface LUID into
 * its numeric interface index.
 */
using System;
using System.Runtime.InteropServices;

namespace DraviRel.Telio
{
    public enum TelioResult
    {
        ResOk,
        ResError,
        ResInvalidKey,
        ResBadConfig,
        ResLockError,
        ResInvalidString,

        ResAlreadyStarted
    }

    // pInvoke
    internal static class WinPlatform
    {
        /// <summary>
        /// SetLastError lets callers read the Win32 error through Marshal.GetLastWin32Error; a
        /// nonzero return means the conversion failed.
        /// </summary>
        [DllImport("Iphlpapi.dll", EntryPoint = "ConvertInterfaceLuidToIndex", SetLastError = true)]
        internal static extern int ConvertInterfaceLuidToIndex(ref UInt64 NetLuid, out uint pIfIndex);
    }
}
