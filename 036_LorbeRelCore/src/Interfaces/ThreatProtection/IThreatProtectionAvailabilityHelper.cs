/*
 * CanStartTP takes the user's entitlement flag and an optional token; the two update methods take
 * nothing and return only a Task.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IThreatProtectionAvailabilityHelper
    {
        Task<bool> CanStartTP(bool userCanUseThreatProtection, CancellationToken ct = default);
        Task UpdateAvailability();
        Task UpdateVulnerabilityDetectionAvailability();
    }
}
