/*
 * Enables a WFP rule and reports success as a bool, and disables that rule.
 */
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.ThreatProtection
{
    public interface IThreatProtectionWFPGrpc
    {
        Task<bool> EnableThreatProtectionWFPRule();

        Task DisableThreatProtectionWFPRule();
    }
}
