using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    /// <summary>
    /// Whether Threat Protection and its parts may be offered to the current user.
    /// </summary>
    public interface IThreatProtectionAvailabilityCheck
    {
        Task<bool> IsMenuVisible(CancellationToken ct = default);

        Task<bool> IsAvailable(CancellationToken ct = default);

        bool IsSubscriptionExpired();

        bool HasValidSubscription();

        Task<bool> IsTraySectionVisible(CancellationToken ct = default);

        Task<bool> IsVulnerabilityDetectionAvailable(CancellationToken ct = default);

        Task<bool> IsDeprecated(CancellationToken ct = default);
    }
}
