/*
 * Reports managed memory in whole megabytes, estimating live bytes from the latest collection's
 * per-generation sizes minus fragmentation.
 */
namespace LorbeRel.Infrastructure.Processes;

using System;
using LorbeRel.Core.Interfaces;

public class GcMemoryUsageProvider : IGcMemoryUsageProvider
{
    private const long BytesInMegabyte = 1024 * 1024;

    public int GetLiveUsageInMegabytes()
    {
        return ToMegabytes(EstimateLiveBytes());
    }

    public int GetHeapSizeInMegabytes()
    {
        return ToMegabytes(GC.GetGCMemoryInfo().HeapSizeBytes);
    }

    internal static long EstimateLiveBytes()
    {
        GCMemoryInfo info = GC.GetGCMemoryInfo();

        // An index of zero means no collection has finished yet, so there are no generation
        // figures to use.
        if (info.Index == 0)
        {
            return GC.GetTotalMemory(false);
        }

        long liveBytes = 0;

        foreach (GCGenerationInfo generation in info.GenerationInfo)
        {
            liveBytes += Math.Max(0, generation.SizeAfterBytes - generation.FragmentationAfterBytes);
        }

        return liveBytes;
    }

    private static int ToMegabytes(long bytes)
    {
        // Division truncates, so 1,572,864 bytes gives 1; the cap keeps the int cast from
        // overflowing.
        return (int)Math.Min(bytes / BytesInMegabyte, int.MaxValue);
    }
}
