/*
 * P/Invoke wrappers over kernel32 for getting the process heap, summarising a heap and closing a
 * handle. The imports do not set SetLastError, so the wrappers clear the OS error, make the call,
 * then copy the OS error into the P/Invoke slot that Marshal.GetLastPInvokeError reads.
 * GetProcessHeap_SafeHandle wraps the heap handle for the SafeHandle-based HeapSummary overload.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Microsoft.Win32.SafeHandles;
using Windows.Win32.Foundation;
using Windows.Win32.System.Memory;

namespace LorbeRel.Service.Drive;

internal static class SystemMemory
{
    private const string DllName = "KERNEL32.dll";

    [DllImport(
        DllName,
        EntryPoint = "CloseHandle",
        ExactSpelling = true
    )]
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    private static extern BOOL CloseHandleNative(HANDLE hObject);

    [DllImport(
        DllName,
        EntryPoint = "HeapSummary",
        ExactSpelling = true)]
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    internal static extern unsafe BOOL HeapSummary(
        HANDLE hHeap,
        uint dwFlags,
        HEAP_SUMMARY* lpSummary
    );

    [DllImport(
        DllName,
        EntryPoint = "GetProcessHeap",
        ExactSpelling = true)]
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    private static extern HANDLE GetProcessHeapNative();

    [SupportedOSPlatform("windows5.1.2600")]
    internal static SafeFileHandle GetProcessHeap_SafeHandle()
    {
        // ownsHandle is false, so disposing this wrapper never closes the process heap; InitHandle
        // then stores the real handle value.
        var returnValue = new SafeFileHandle(0, false);
        System.Runtime.InteropServices.Marshal.InitHandle(returnValue, (global::System.IntPtr)GetProcessHeap());
        return returnValue;
    }

    [SupportedOSPlatform("windows5.1.2600")]
    internal static HANDLE GetProcessHeap()
    {
        Marshal.SetLastSystemError(0);
        var returnValue = GetProcessHeapNative();
        Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
        return returnValue;
    }

    internal static unsafe BOOL HeapSummary(
        SafeHandle hHeap,
        uint dwFlags,
        out HEAP_SUMMARY lpSummary)
    {
        var addRefAdded = false;

        try
        {
            // Pinning the caller's out variable keeps its address valid while the native call
            // writes the summary into it.
            fixed (HEAP_SUMMARY* lpSummary_gen = &lpSummary)
            {
                HANDLE hHeapHandle;
                if (hHeap is not null)
                {
                    // AddRef stops the handle from being released during the call; addRefAdded
                    // lets finally release only a reference that was taken, so nothing is released
                    // when the null check throws.
                    hHeap.DangerousAddRef(ref addRefAdded);
                    hHeapHandle = (HANDLE)hHeap.DangerousGetHandle();
                }
                else
                {
                    throw new ArgumentNullException(nameof(hHeap));
                }

                return HeapSummary(hHeapHandle, dwFlags, lpSummary_gen);
            }
        }
        finally
        {
            if (addRefAdded)
                hHeap!.DangerousRelease();
        }
    }

    [SupportedOSPlatform("windows5.0")]
    internal static BOOL CloseHandle(HANDLE hObject)
    {
        Marshal.SetLastSystemError(0);
        var returnValue = CloseHandleNative(hObject);
        Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
        return returnValue;
    }
}
