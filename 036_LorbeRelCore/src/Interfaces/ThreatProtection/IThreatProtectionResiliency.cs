/*
 * One asynchronous call whose periodicCall flag stays false unless the caller passes true.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IThreatProtectionResiliency
    {
        Task SynchronizeState(bool periodicCall = false);
    }
}
