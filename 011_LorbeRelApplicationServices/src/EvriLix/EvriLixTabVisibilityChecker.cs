/*
 * Decides tab visibility from two feature-config flags and the cached subscription state. The tab
 * flag is checked first and short-circuits; only then does the paid-only flag apply.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace LorbeRel.Application.Services.EvriLix;

public class EvriLixTabVisibilityChecker : IEvriLixTabVisibilityChecker
{
    private readonly IFeatureConfigFacade _featureConfigFacade;
    private readonly IEvriLixSubscriptionState _subscriptionState;

    public EvriLixTabVisibilityChecker(IFeatureConfigFacade featureConfigFacade, IEvriLixSubscriptionState subscriptionState)
    {
        _featureConfigFacade = featureConfigFacade;
        _subscriptionState = subscriptionState;
    }

    public async Task<bool> ShouldShowEvriLixTab()
    {
        var isFlowEnabled = await _featureConfigFacade.IsEvriLixTabEnabled();
        if (!isFlowEnabled)
        {
            return false;
        }

        return await ShouldSeeBasedOnSubscription();
    }

    private async Task<bool> ShouldSeeBasedOnSubscription()
    {
        var shouldSeePaid = await _featureConfigFacade.IsEvriLixEnabledForPaidUsersOnly();
        // With paid-only on, this reads the cached IsPaid, which stays false until a user-products
        // update has arrived.
        return !shouldSeePaid || _subscriptionState.IsPaid;
    }
}
