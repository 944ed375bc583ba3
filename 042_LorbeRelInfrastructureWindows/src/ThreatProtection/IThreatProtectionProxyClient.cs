/*
 * Contract to start the threat protection service and ask whether it runs.
 */
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Windows.ThreatProtection
{
    public interface IThreatProtectionProxyClient
    {
        Task StartThreatProtectionService();
        Task<bool> IsRunning();
    }
}
