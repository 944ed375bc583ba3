/*
 * Controls a dedicated IP upsell banner on the preferred location settings page and reports what
 * the user does with it. SetBannerVisibility combines the caller's request with a stored "banner
 * shown" flag, a feature flag and the user's subscription state. The first time the banner shows,
 * it stores the flag and publishes an impression event. Close and OpenDedicatedIpWeb publish click
 * analytics through the event facade, and OpenDedicatedIpWeb also sends a buy-button message.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.FeatureConfig;
using LorbeRel.Core.Messages.DedicatedIp;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.ViewModels.Settings.VpnConnection;

public class PreferredLocationDedicatedIpUpsellViewModel : Screen
{
    private const string PreferredLocationDipBannerKey = "dip_banner_connection_settings";
    private readonly IEventFacade _eventFacade;
    private readonly IUserDedicatedIpProvider _dedicatedIpProvider;
    private readonly IDedicatedIpUpsellConfigStore _dedicatedIpUpsellConfig;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    /// <summary>
    /// Snapshot of the stored flag, read again on every SetBannerVisibility call.
    /// </summary>
    private bool _lastVisibilitySetting;
    private bool _showBanner;

    public PreferredLocationDedicatedIpUpsellViewModel(
        IEventFacade eventFacade,
        IUserDedicatedIpProvider dedicatedIpProvider,
        IDedicatedIpUpsellConfigStore dedicatedIpUpsellConfig,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
    {
        _eventFacade = eventFacade;
        _dedicatedIpProvider = dedicatedIpProvider;
        _dedicatedIpUpsellConfig = dedicatedIpUpsellConfig;
        _featureConfig = featureConfig;
    }

    private bool _isVisible;

    public bool IsVisible
    {
        get => _isVisible;
        private set
        {
            if (_isVisible == value)
            {
                return;
            }

            _isVisible = value;
            NotifyOfPropertyChange(nameof(IsVisible));
        }
    }

    public async Task SetBannerVisibility(bool visible)
    {
        // Once the banner has shown, the stored flag is true, so any later call reads true here
        // and hides it; the banner is offered only once.
        _lastVisibilitySetting = await _dedicatedIpUpsellConfig.GetBannerShown();
        _showBanner = visible;
        UpdateVisible();

        if (IsVisible)
        {
            // Stored only when the banner actually becomes visible; a request to hide changes
            // nothing in storage.
            await _dedicatedIpUpsellConfig.SetBannerShown(true);
            _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.HighlightedElementShow, PreferredLocationDipBannerKey, "", null));
        }
    }

    public void Close()
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "close", PreferredLocationDipBannerKey, null));
    }

    public async Task OpenDedicatedIpWeb()
    {
        // The buy-click message is awaited before the fire-and-forget analytics event is
        // published.
        await _eventFacade.PublishAsync(new DedicatedIpBuyButtonClicked());
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "choose_plan", PreferredLocationDipBannerKey, null));
    }

    private void UpdateVisible()
    {
        // All four conditions must hold: for example, new-upsell flag off, visible requested, not
        // shown before and no subscription gives true, while a subscription alone makes it false.
        IsVisible = !_featureConfig.CurrentValue.DedicatedIPNewUpsellEnabled && _showBanner && !_lastVisibilitySetting && !_dedicatedIpProvider.UserHasDedicatedIpServiceSubscription;
    }
}
