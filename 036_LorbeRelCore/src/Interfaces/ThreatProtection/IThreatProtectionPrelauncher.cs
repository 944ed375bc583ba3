/*
 * One asynchronous call answering a bool; its pause flag is true unless the caller passes false.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IThreatProtectionPrelauncher
    {
        Task<bool> Prelaunch(bool pauseThreatProtectionSynchronization = true);
    }
}
