/*
 * Asynchronously reports whether promotion onboarding is available, with a required
 * CancellationToken.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.LeapOnboarding;

public interface IPromotionOnboardingAvailabilityProvider
{
    Task<bool> IsPromotionOnboardingAvailableAsync(CancellationToken ct);
}
