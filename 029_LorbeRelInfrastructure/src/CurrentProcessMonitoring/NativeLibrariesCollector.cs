/*
 * Reports native memory use as a sorted map with one entry, the vinis library's usage, read
 * synchronously and wrapped in an already completed task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.CurrentProcessMonitoring;

public class NativeLibrariesCollector : INativeLibrariesCollector
{
    private const string LibVinis = "vinis";
    
    public Task<SortedDictionary<string, long>> CollectNativeLibraries()
    {
        return Task.FromResult(new SortedDictionary<string, long>
        {
            { LibVinis, (long)PdpLibraryResourceUsageProvider.GetMemoryUsage() },
        });
    }
}
