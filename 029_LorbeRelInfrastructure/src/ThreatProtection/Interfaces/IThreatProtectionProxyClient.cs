using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.ThreatProtection.Interfaces
{
    /// <summary>
    /// Asks the app's Windows service to start or stop the threat protection service.
    /// </summary>
    public interface IThreatProtectionProxyClient
    {
        Task StartThreatProtectionService(string version = "");
        Task StopThreatProtectionService();
    }
}
