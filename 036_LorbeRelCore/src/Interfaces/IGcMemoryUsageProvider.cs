/*
 * Reports garbage-collector live memory and heap size in whole megabytes.
 */
namespace LorbeRel.Core.Interfaces;

public interface IGcMemoryUsageProvider
{
    int GetLiveUsageInMegabytes();
    int GetHeapSizeInMegabytes();
}
