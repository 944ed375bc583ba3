/*
 * Managed mirror of the native WinTrust file-info structure, marshaled sequentially. Its field
 * order and types must match the native layout. It owns the unmanaged path string and frees it on
 * Dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace Flare.Net.Internals.WinTrust
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal class WinTrustFileInfo : IDisposable
    {
        /// <summary>
        /// The native side reads this size field to validate the structure.
        /// </summary>
        uint StructSize = (uint)Marshal.SizeOf(typeof(WinTrustFileInfo));
        nint pszFilePath = IntPtr.Zero;
        nint hFile = IntPtr.Zero;
        nint pgKnownSubject = IntPtr.Zero;

        public WinTrustFileInfo(String _filePath) => pszFilePath = Marshal.StringToCoTaskMemAuto(_filePath);

        public void Dispose()
        {
            // Zeroing the pointer after freeing makes repeated Dispose calls no-ops.
            if (pszFilePath != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(pszFilePath);
                pszFilePath = IntPtr.Zero;
            }
        }
    }
}
