/*
 * Enabling reports success as a bool, disabling only completes, and the running check is
 * asynchronous as well.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IThreatProtectionWFPProxyManager
    {
        Task DisableThreatProtectionWFPRule();
        Task<bool> EnableThreatProtectionWFPRule();
        Task<bool> IsServiceRunning();
    }
}
