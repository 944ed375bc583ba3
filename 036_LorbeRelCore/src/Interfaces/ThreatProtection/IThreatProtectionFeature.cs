using System.Threading.Tasks;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    /// <summary>
    /// Starts and stops the Threat Protection service; starting or stopping it twice does no harm.
    /// </summary>
    public interface IThreatProtectionFeature
    {
        ThreatProtectionServiceState ServiceState { get; }

        Task<bool> IdempotentStart();

        Task IdempotentStop();
    }
}
