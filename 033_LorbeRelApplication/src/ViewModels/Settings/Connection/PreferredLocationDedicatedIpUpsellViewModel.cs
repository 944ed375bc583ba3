/*
 * Decides whether a Dedicated IP upsell banner is shown on the connection settings page and
 * reports banner interactions as analytics events. SetBannerVisibility reads a stored "banner
 * already shown" flag. It combines that flag with the caller's request, the feature configuration
 * and the user's subscription in UpdateVisible. When the result is visible, it stores the flag so
 * later calls hide the banner. Close and OpenDedicatedIpWeb only publish messages, and neither one
 * changes IsVisible.
 */
using System;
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

namespace LorbeRel.Application.ViewModels.Settings.Connection;

public class PreferredLocationDedicatedIpUpsellViewModel : Screen
{
    private readonly IEventFacade _eventFacade;
    private readonly IUserDedicatedIpProvider _dedicatedIpProvider;
    private readonly IDedicatedIpUpsellConfigStore _dedicatedIpUpsellConfig;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;

    /// <summary>
    /// The stored banner-shown flag as read at the start of the latest SetBannerVisibility call,
    /// not the value written afterwards.
    /// </summary>
    private bool _lastVisibilitySetting;
    /// <summary>
    /// The visibility the caller last requested, used as one input to UpdateVisible.
    /// </summary>
    private bool _showBanner;
    private bool _isVisible;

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
        // The flag is read before it may be written below. Take a first call with visible true,
        // flag false, the new upsell disabled and no subscription: the banner shows and the flag
        // becomes true. A second call then reads true, so IsVisible turns false.
        _lastVisibilitySetting = await _dedicatedIpUpsellConfig.GetBannerShown();
        _showBanner = visible;

        UpdateVisible();

        // Only a banner that actually became visible records itself as shown and sends the
        // impression event.
        if (IsVisible)
        {
            await _dedicatedIpUpsellConfig.SetBannerShown(true);

            _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Dialog, "dip_banner_connection_settings"));
        }
    }

    public void Close()
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "close", "dip_banner_connection_settings"));
    }

    public async Task OpenDedicatedIpWeb()
    {
        await _eventFacade.PublishAsync(new DedicatedIpBuyButtonClicked());

        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "choose_plan", "dip_banner_connection_settings"));
    }

    private void UpdateVisible()
    {
        // All four conditions must hold. Enabling DedicatedIPNewUpsellEnabled, already having
        // shown the banner, or having a Dedicated IP subscription each hide it, whatever the
        // caller asked for.
        IsVisible = !_featureConfig.CurrentValue.DedicatedIPNewUpsellEnabled
                    && _showBanner
                    && !_lastVisibilitySetting
                    && !_dedicatedIpProvider.UserHasDedicatedIpServiceSubscription;
    }
}
