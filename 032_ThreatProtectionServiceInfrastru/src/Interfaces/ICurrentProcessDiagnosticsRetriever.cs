namespace ThreatProtectionService.Infrastructure.Interfaces;

/// <summary>
/// Both values describe the current process only, not the whole machine.
/// </summary>
public interface ICurrentProcessDiagnosticsRetriever
{
    /// <summary>
    /// Used to retrieve this process's CPU usage.
    /// </summary>
    /// <returns>The CPU usage percentage (0-100)</returns>
    int GetCpuUsagePercentage();

    /// <summary>
    /// Used to retrieve this process's memory usage.
    /// </summary>
    /// <returns>The currently allocated memory (in bytes).</returns>
    int GetPrivateMemorySize();
}
