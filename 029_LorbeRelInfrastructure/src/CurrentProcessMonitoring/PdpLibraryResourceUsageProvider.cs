namespace LorbeRel.Infrastructure.CurrentProcessMonitoring;

/// <summary>
/// Stand-in for the reader of the native protection library's memory use: that native library is
/// not part of this build, so it has no memory in use.
/// </summary>
public static class PdpLibraryResourceUsageProvider
{
    public static ulong GetMemoryUsage() => 0;
}
