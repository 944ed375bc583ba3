namespace ThreatProtectionService.Infrastructure.Interfaces;

/// <summary>
/// Results are only written to the log and never returned to the caller.
/// </summary>
public interface IProcessDiagnosticsLogger
{
    /// <summary>
    /// Logs the current cpu and memory usage of the process
    /// </summary>
    void MonitorDiagnostics();
}
