using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    /// <summary>
    /// Makes sure the threat protection service is up and answering before a feature talks to it.
    /// </summary>
    public interface IThreatProtectionWarmUpController
    {
        Task<bool> WarmUp(bool stopThreatProtectionSynchronization = true);
        Task<bool> IsServerReady();
    }
}
