/*
 * Reports a deprecated update as in progress only when feature config marks the app deprecated and
 * the deprecated-update state flag is set. DeprecatedAppUpdater uses it to gate its restart and
 * installer steps.
 */
using LorbeRel.Core.Interfaces.Deprecation;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace LorbeRel.Application.Services.Updates.Utils;

public class DeprecationUpdateChecker : IDeprecationUpdateChecker
{
    private readonly IFeatureConfigFacade _featureConfigFacade;
    private readonly IDeprecatedUpdateStateProvider _deprecatedUpdateStateProvider;

    public DeprecationUpdateChecker(IFeatureConfigFacade featureConfigFacade,
        IDeprecatedUpdateStateProvider deprecatedUpdateStateProvider)
    {
        _featureConfigFacade = featureConfigFacade;
        _deprecatedUpdateStateProvider = deprecatedUpdateStateProvider;
    }

    public async Task<bool> IsDeprecatedUpdateInProgress()
    {
        // Feature config is awaited first, and the in-memory flag is read only when the app is
        // deprecated.
        if (await _featureConfigFacade.IsAppDeprecated() == false)
        {
            return false;
        }

        if (_deprecatedUpdateStateProvider.IsUpdateInitiatedFromDeprecation() == false)
        {
            return false;
        }

        return true;
    }
}
