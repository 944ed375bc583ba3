namespace LorbeRel.Service.ThreatProtection;

/// <summary>
/// Starts and stops the Threat Protection Windows service.
/// </summary>
public interface IThreatProtectionWindowsService
{
    void StartService(string version = "");

    void StopService();

    bool IsRunning();
}
