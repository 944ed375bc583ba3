namespace ThreatProtection.Contracts;

/// <summary>
/// Command asking the service to log its process diagnostics.
/// </summary>
public class MonitorDiagnostics
{
}
