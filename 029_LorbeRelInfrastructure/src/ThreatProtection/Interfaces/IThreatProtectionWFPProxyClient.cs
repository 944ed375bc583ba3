/*
 * Async contract to enable or disable a threat protection WFP rule; enabling and the service check
 * return bools.
 */
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.ThreatProtection.Interfaces
{
    public interface IThreatProtectionWFPProxyClient
    {
        Task DisableThreatProtectionWFPRule();
        Task<bool> EnableThreatProtectionWFPRule();
        Task<bool> IsServiceRunning();
    }
}
