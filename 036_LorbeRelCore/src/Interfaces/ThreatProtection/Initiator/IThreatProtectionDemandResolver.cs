using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ThreatProtection.Initiator
{
    /// <summary>
    /// Asks the user to settle what the start demanders require before Threat Protection starts.
    /// </summary>
    public interface IThreatProtectionDemandResolver
    {
        bool UserIsInProcessAcceptingDemands { get; }

        /// <summary>
        /// True once every demand is settled; false when the user turns one down.
        /// </summary>
        Task<bool> UserAcceptedAllDemands();
    }
}
