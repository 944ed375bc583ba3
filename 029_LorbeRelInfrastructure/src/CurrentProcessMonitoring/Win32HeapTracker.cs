/*
 * Reads the allocated byte count of the process's default native heap via a heap summary call,
 * returning null if the call fails.
 */
namespace LorbeRel.Infrastructure.CurrentProcessMonitoring;

using System.Runtime.Versioning;
using PInvoke = LorbeRel.Service.Drive.SystemMemory;
using global::Windows.Win32.System.Memory;

internal static class Win32HeapTracker
{
    internal static unsafe long? GetDefaultNativeHeapAllocatedBytes()
    {
        // cb must hold the structure size before the call.
        var summary = new HEAP_SUMMARY { cb = (uint)sizeof(HEAP_SUMMARY) };
        if (PInvoke.HeapSummary(PInvoke.GetProcessHeap(), 0, &summary))
        {
            return (long)summary.cbAllocated;
        }

        return null;
    }
}
