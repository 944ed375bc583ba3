/*
 * Decides whether the dedicated IP upsell banner on the connection settings screen is shown, and
 * makes it a one-time banner through a persisted flag in app settings. SetBannerVisibility
 * snapshots that flag and combines it with the caller's request, the feature flag and the user's
 * dedicated IP subscription. When the banner is shown, it saves the flag and publishes a banner
 * analytics event. Close and OpenDedicatedIpWeb only publish events; neither changes IsVisible.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using Screen = Caliburn.Micro.Screen;
using LorbeRel.FeatureConfig;
using LorbeRel.Core.Messages.DedicatedIp;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.ViewModels.Settings.Connection;

public class AutoConnectDedicatedIpUpsellViewModel : Screen
{
    private readonly IEventFacade _eventFacade;
    private readonly IUserDedicatedIpProvider _dedicatedIpProvider;
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;

    /// <summary>
    /// Snapshot of the persisted banner-shown flag, taken before this call saves it, so the current
    /// decision rests on the earlier state.
    /// </summary>
    private bool _lastVisibilitySetting;
    private bool _showBanner;
    private bool _visible;

    public AutoConnectDedicatedIpUpsellViewModel(
        IEventFacade eventFacade,
        IUserDedicatedIpProvider dedicatedIpProvider,
        IAppSettingsManager appSettingsManager,
    IOptionsMonitor<LorbeRelFeatureConfig> featureConfig
        )
    {
        _eventFacade = eventFacade;
        _dedicatedIpProvider = dedicatedIpProvider;
        _appSettingsManager = appSettingsManager;
        _featureConfig = featureConfig;
    }

    public bool IsVisible
    {
        get => _visible;
        private set
        {
            if (_visible == value)
            {
                return;
            }

            _visible = value;
            NotifyOfPropertyChange();
        }
    }

    public void SetBannerVisibility(bool visible)
    {
        _lastVisibilitySetting = GetUserSawUpsellBanner();
        _showBanner = visible;
        UpdateVisible();

        // Example: the flag is false, the caller passes true, the new upsell is disabled and there
        // is no subscription, so IsVisible is true and the flag is saved as true. The next call
        // reads true and hides the banner.
        if (IsVisible)
        {
            SetUserSawUpsellBanner();
            _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Banner, "dip_banner_connection_settings"));
        }
    }

    public void Close()
        => _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Closed, "close", "dip_banner_connection_settings"));

    public async Task OpenDedicatedIpWeb()
    {
        // Awaited, so the buy event is published before the analytics event is fired.
        await _eventFacade.PublishAsync(new DedicatedIpBuyButtonClicked());
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Closed, "choose_plan", "dip_banner_connection_settings"));
    }

    /// <summary>
    /// Feature config is read through CurrentValue on each evaluation, so a changed config takes
    /// effect on the next SetBannerVisibility call.
    /// </summary>
    private void UpdateVisible() => IsVisible = !_featureConfig.CurrentValue.DedicatedIPNewUpsellEnabled &&
                                                _showBanner && !_lastVisibilitySetting &&
                                                !_dedicatedIpProvider.UserHasDedicatedIpServiceSubscription;

    private bool GetUserSawUpsellBanner() => _appSettingsManager.Get().DedicatedIpUpsellBannerShown;
    private void SetUserSawUpsellBanner() => _appSettingsManager.Save(x => x.DedicatedIpUpsellBannerShown = true);
}
