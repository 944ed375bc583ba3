using System.Threading.Tasks;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Core.Interfaces.ThreatProtection.Initiator
{
    /// <summary>
    /// Turns Threat Protection on and off for the user.
    /// </summary>
    public interface IThreatProtectionInitiator
    {
        ThreatProtectionServiceState State { get; }

        Task<bool> Start();

        Task<bool> Stop();
    }
}
