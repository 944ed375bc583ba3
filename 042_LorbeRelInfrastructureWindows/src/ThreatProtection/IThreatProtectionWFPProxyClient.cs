/*
 * Contract to switch the threat protection WFP rule on and off.
 */
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Windows.ThreatProtection
{
    public interface IThreatProtectionWFPProxyClient
    {
        Task EnableThreatProtectionWFPRule();
        Task DisableThreatProtectionWFPRule();
    }
}
