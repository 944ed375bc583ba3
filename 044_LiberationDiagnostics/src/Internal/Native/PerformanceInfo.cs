using System.Runtime.InteropServices;

namespace Liberation.Diagnostics.Internal.Native
{
    /// <summary>
    /// Memory figures from psapi's GetPerformanceInfo, in MiB; -1 when the call fails.
    /// </summary>
    internal static class PerformanceInfo
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct PerformanceInformation
        {
            public int Size;
            public nint CommitTotal, CommitLimit, CommitPeak, PhysicalTotal, PhysicalAvailable, SystemCache,
                KernelTotal, KernelPaged, KernelNonPaged, PageSize;
            public int HandlesCount, ProcessCount, ThreadCount;
        }

        [DllImport("psapi.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetPerformanceInfo(out PerformanceInformation performanceInformation, int size);

        public static long GetPhysicalAvailableMemoryInMiB() => ToMiB(info => info.PhysicalAvailable);

        public static long GetTotalMemoryInMiB() => ToMiB(info => info.PhysicalTotal);

        /// <summary>
        /// The figures are counted in pages, so they are multiplied by the page size.
        /// </summary>
        private static long ToMiB(System.Func<PerformanceInformation, nint> pages)
        {
            if (!GetPerformanceInfo(out var info, Marshal.SizeOf<PerformanceInformation>()))
            {
                return -1;
            }
            return (long)pages(info) * info.PageSize / 1048576;
        }
    }
}
