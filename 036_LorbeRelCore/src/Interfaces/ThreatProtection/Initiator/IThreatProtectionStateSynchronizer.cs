using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ThreatProtection.Initiator
{
    /// <summary>
    /// Brings the Threat Protection service in line with whether the user may use it.
    /// </summary>
    public interface IThreatProtectionStateSynchronizer
    {
        Task Synchronize(bool userCanUseThreatProtection, bool periodicCall = false);
    }
}
