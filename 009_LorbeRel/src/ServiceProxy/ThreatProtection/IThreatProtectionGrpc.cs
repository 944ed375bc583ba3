/*
 * Starts threat protection, stops it and reports whether it is running; start takes an optional
 * version argument.
 */
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.ThreatProtection
{
    public interface IThreatProtectionGrpc
    {
        Task StartThreatProtectionService(string version = "");

        Task StopThreatProtectionService();

        Task<bool> IsRunning();
    }
}
