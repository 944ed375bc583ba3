/*
 * Drives a dedicated IP upsell banner and its close and buy buttons, publishing an analytics event
 * for each. UpdateVisibleStatus derives IsVisible from a feature flag, a persisted "banner shown"
 * setting and the user's subscription. SetSeenByUser recomputes visibility and, if the banner is
 * shown, persists the shown flag and records an impression. As a result, any later
 * UpdateVisibleStatus call hides the banner. Close hides it only for the current instance.
 */
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.FeatureConfig;
using LorbeRel.Core.Messages.DedicatedIp;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.ViewModels.Settings;

public class DedicatedIpUpsellViewModel : Screen
{
    private readonly IUserDedicatedIpProvider _dedicatedIpProvider;
    private readonly IEventFacade _eventFacade;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly IAppSettingsManager _appSettingsManager;

    private bool _isVisible;

    public DedicatedIpUpsellViewModel(IUserDedicatedIpProvider dedicatedIpProvider,
        IEventFacade eventFacade,
        ICommandFactory commandFactory,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        IAppSettingsManager appSettingsManager)
    {
        _dedicatedIpProvider = dedicatedIpProvider;
        _eventFacade = eventFacade;
        _featureConfig = featureConfig;
        _appSettingsManager = appSettingsManager;
        // Both commands are created through the injected factory, which receives the property name
        // together with the handler.
        CloseCommand = commandFactory.Create(nameof(CloseCommand), Close);
        OpenDedicatedIpLinkCommand = commandFactory.Create(nameof(OpenDedicatedIpLinkCommand), OpenDedicatedIpLink);
    }

    public IAsyncRelayCommand CloseCommand { get; }
    public IAsyncRelayCommand OpenDedicatedIpLinkCommand { get; }

    public bool IsVisible
    {
        get => _isVisible;
        set
        {
            // Skips the change notification when the value is unchanged.
            if (_isVisible == value)
            {
                return;
            }

            _isVisible = value;
            NotifyOfPropertyChange(nameof(IsVisible));
        }
    }

    private async Task OpenDedicatedIpLink(CancellationToken token)
    {
        // The buy event is awaited before the analytics event is sent. If publishing throws or is
        // cancelled, no analytics event goes out.
        await _eventFacade.PublishAsync(new DedicatedIpBuyButtonClicked(), token);
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.ButtonClicked, "choose_plan", "dip_banner_dashboard"));
    }

    private Task Close(CancellationToken token)
    {
        // Hiding here does not write the shown setting. A later UpdateVisibleStatus can show the
        // banner again unless SetSeenByUser has already saved it.
        IsVisible = false;
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.ButtonClicked, "close", "dip_banner_dashboard"));
        return Task.CompletedTask;
    }

    public void SetSeenByUser()
    {
        UpdateVisibleStatus();
        if (IsVisible)
        {
            // IsVisible stays true for now; the saved flag only takes effect the next time
            // visibility is recomputed.
            _appSettingsManager.Save(x => x.DedicatedIpUpsellBannerShown = true);

            _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.System, "dip_banner_dashboard", ""));
        }
    }

    public void UpdateVisibleStatus()
    {
        var dedicatedIpUpsellEnabled = _featureConfig.CurrentValue.DedicatedIPNewUpsellEnabled;

        // Visible only when all three checks are false. Example: flag off, banner never shown, no
        // subscription gives true; if any of the three is true, it gives false.
        IsVisible = !dedicatedIpUpsellEnabled && !GetUserSawUpsellBanner() && !_dedicatedIpProvider.UserHasDedicatedIpServiceSubscription;
    }

    private bool GetUserSawUpsellBanner()
    {
        return _appSettingsManager.Get().DedicatedIpUpsellBannerShown;
    }
}
