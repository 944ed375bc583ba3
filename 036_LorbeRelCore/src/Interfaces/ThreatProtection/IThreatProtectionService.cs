/*
 * IsRunning is a synchronous property; the start call answers a bool, and the stop call only
 * completes.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IThreatProtectionService
    {
        bool IsRunning { get; }
        Task<bool> IdempotentStart();
        Task IdempotentStop();
    }
}
