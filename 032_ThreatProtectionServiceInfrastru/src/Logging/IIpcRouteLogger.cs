namespace ThreatProtectionService.Infrastructure.Logging;

/// <summary>
/// Routes the IPC framework's own log lines into the service log.
/// </summary>
public interface IIpcRouteLogger
{
    void Setup();
}
