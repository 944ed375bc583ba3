/*
 * Turns changes of the upsell-banner flag in the monitored feature config into an
 * FcDedicatedIPUpsellBannerEnabledChanged event. The constructor records the starting value, and
 * OnAfterInit registers the listener. The listener publishes only when the flag differs from the
 * last value recorded.
 */
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Messages.DedicatedIP;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.ViewModels.DedicatedIp.Helpers;

public class DedicatedIPFeatureConfigWatcher : IAfterInit
{
    private readonly IEventFacade _eventFacade;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private bool _isFcDedicatedIPUpsellBannerEnabled;

    public DedicatedIPFeatureConfigWatcher(
        IEventFacade eventFacade,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
    {
        _eventFacade = eventFacade;
        _featureConfig = featureConfig;
        // The baseline taken at construction is what the first config change is compared against.
        _isFcDedicatedIPUpsellBannerEnabled = featureConfig.CurrentValue.DedicatedIPUpsellBannerEnabled;
    }

    public Task OnAfterInit()
    {
        _featureConfig.OnChange(updatedConfig =>
        {
            // Changes to other config fields, or updates that repeat the same flag value, publish
            // nothing.
            if (_isFcDedicatedIPUpsellBannerEnabled != updatedConfig.DedicatedIPUpsellBannerEnabled)
            {
                _isFcDedicatedIPUpsellBannerEnabled = updatedConfig.DedicatedIPUpsellBannerEnabled;
                // The event carries no value, so listeners read the current config themselves.
                _eventFacade.PublishAndForget(new FcDedicatedIPUpsellBannerEnabledChanged());
            }
        });

        return Task.CompletedTask;
    }
}
