/*
 * Holds one sample of process CPU and memory figures and flattens it into a telemetry payload
 * dictionary under fixed short keys. The event name is stored under the "name" key.
 */
namespace LorbeRel.Infrastructure.CurrentProcessMonitoring;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

public record struct ProcessMemoryStats(
    int PrivateMemoryUsageInMb,
    int CpuUsage,
    int GcLiveUsageMb,
    int GcTotalUsageMb,
    int NativeMemoryUsageInKb,
    SortedDictionary<string, long>? NativeLibraries);

public static class ProcessMemoryStatsPayload
{
    public const string EventName = "app_process_diagnostics";
    public const string Name = "name";
    public const string CpuPercentage = "cpu";
    public const string AppPrivateMemoryMb = "private_mb";
    public const string GcLiveMb = "gc_live_mb";
    public const string GcTotalMb = "gc_total_mb";
    public const string NativeHeapKb = "native_heap_kb";
    public const string NativeLibraryPrefix = "lib";

    public static Dictionary<string, object> ToPayload(this in ProcessMemoryStats memoryStats)
    {
        var payload = new Dictionary<string, object>
        {
            [Name] = EventName,
            [CpuPercentage] = memoryStats.CpuUsage,
            [AppPrivateMemoryMb] = memoryStats.PrivateMemoryUsageInMb,
            [GcLiveMb] = memoryStats.GcLiveUsageMb,
            [GcTotalMb] = memoryStats.GcTotalUsageMb,
            [NativeHeapKb] = memoryStats.NativeMemoryUsageInKb,
        };

        // A null library map adds nothing. Each library becomes its own entry prefixed with
        // "lib.", so a key "foo" with value 4096 is stored as "lib.foo" = 4096. The fixed keys
        // contain no dot, so library entries cannot overwrite them.
        foreach (var (key, value) in memoryStats.NativeLibraries ?? new SortedDictionary<string, long>())
        {
            payload[$"{NativeLibraryPrefix}.{key}"] = value;
        }

        return payload;
    }
}
