using System.Threading.Tasks;
using LorbeRel.Core.Models.ThreatProtection.Initiator;

namespace LorbeRel.Core.Interfaces.ThreatProtection.Initiator
{
    /// <summary>
    /// One condition Threat Protection needs before it can start; demanders are asked in priority
    /// order.
    /// </summary>
    public interface IThreatProtectionStartDemander
    {
        int Priority { get; }

        /// <summary>
        /// The demand that applies now, or None.
        /// </summary>
        Task<DemandType> QueryDemandApplies();

        /// <summary>
        /// Carries out the demand the user agreed to.
        /// </summary>
        Task<DemandType> AgreeWithDemand();
    }
}
