/*
 * Shows a one-time dedicated IP upsell in the notification center when the VPN reports a
 * connection to a specific server. On each VpnConnectionStateChanged event, Handle checks the
 * connection details, a feature flag, a stored shown flag and the user's subscription. Only when
 * all of them pass is the notification built, added and reported as an analytics event, and the
 * shown flag then stored as true. Because the flag is set after showing, later connections skip
 * the notification.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using LorbeRel.Application.Services.InAppNotifications;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Enums;
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.UIServices.DedicatedIp;

public class DedicatedIpUpsellInAppNotifications : IEventHandler<VpnConnectionStateChanged>
{
    /// <summary>
    /// Relative asset paths; the light one is used only for the Light theme and the dark one for
    /// every other theme.
    /// </summary>
    private const string DedicatedIpUpsellNotificationImageLight =
        "/../Views/DedicatedIp/Assets/DedicatedIpUpsellImageLight.svg";

    private const string DedicatedIpUpsellNotificationImageDark =
        "/../Views/DedicatedIp/Assets/DedicatedIpUpsellImageDark.svg";

    private readonly ILogger<DedicatedIpUpsellInAppNotifications> _log;
    private readonly IInAppNotificationService _inAppNotificationService;
    private readonly IThemeManager _themeManager;
    private readonly IDedicatedIpUpsellConfigStore _dedicatedIpUpsellConfig;
    private readonly IUserDedicatedIpProvider _userDedicatedIpProvider;
    private readonly IEventFacade _eventFacade;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;

    public DedicatedIpUpsellInAppNotifications(
        ILogger<DedicatedIpUpsellInAppNotifications> log,
        IInAppNotificationService inAppNotificationService,
        IThemeManager themeManager,
        IDedicatedIpUpsellConfigStore dedicatedIpUpsellConfig,
        IUserDedicatedIpProvider userDedicatedIpProvider,
        IEventFacade eventFacade, IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
    {
        _log = log;
        _inAppNotificationService = inAppNotificationService;
        _themeManager = themeManager;
        _dedicatedIpUpsellConfig = dedicatedIpUpsellConfig;
        _userDedicatedIpProvider = userDedicatedIpProvider;
        _eventFacade = eventFacade;
        _featureConfig = featureConfig;
    }

    /// <summary>
    /// Runs for every connection state change, so the checks below also run for disconnects and
    /// other states and return false there.
    /// </summary>
    public async Task Handle(VpnConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        var isApplicationAndUserStateValid =
            await ValidateApplicationAndUserStateForNotification(notification.State);

        if (isApplicationAndUserStateValid)
        {
            ShowDedicatedIpUpsellInAppNotification();
            // Stored after showing, so the check on later events sees true and this handler does
            // not show the notification again.
            await _dedicatedIpUpsellConfig.SetInAppNotificationShown(true);
        }
    }

    private async Task<bool> ValidateApplicationAndUserStateForNotification(VpnConnectionState connectionState)
    {
        // True only for a Connected state whose query has a SpecificServerID and a server group
        // other than Dedicated_IP, and only while DedicatedIPNewUpsellEnabled is off; a null
        // ConnectionParameters or Query makes it false.
        var dedicatedIpExperimentEnabled = connectionState is { State: LorbeRel.Core.Models.Vpn.VpnState.Connected }
                                           && connectionState.ConnectionParameters is not null
                                           && connectionState.ConnectionParameters.Query is not null
                                           && connectionState.ConnectionParameters.Query.SpecificServerID.HasValue
                                           && connectionState.ConnectionParameters.Query.ServerGroup !=
                                           ServerGroup.Dedicated_IP
                                           && !_featureConfig.CurrentValue.DedicatedIPNewUpsellEnabled;

        // Because of the short-circuit, the stored shown flag is read only when the connection
        // checks have passed; the result is true when the notification has not been shown yet.
        var isInAppNotificationShown = dedicatedIpExperimentEnabled
                                       && !await _dedicatedIpUpsellConfig.GetInAppNotificationShown();

        // Users who already subscribe to the dedicated IP service never get the upsell.
        return isInAppNotificationShown && !_userDedicatedIpProvider.UserHasDedicatedIpServiceSubscription;
    }

    private void ShowDedicatedIpUpsellInAppNotification()
    {
        // Icon and image both use the theme active at build time. The two custom actions carry app
        // URIs, the close action has an empty label, and the notification expires 72 hours after
        // creation.
        var appNotification = InAppNotificationBuilder.New(NotificationOrigin.App)
            .WithTitle(TranslationKeys.InAppNotification_DedicatedIp_Title.GetEnumValue())
            .WithBody(TranslationKeys.InAppNotification_DedicatedIp_Body.GetEnumValue())
            .OfType(InAppNotificationType.NotificationCenter)
            .WithIcon(GetDedicatedIpUpsellThemedImage())
            .WithImage(GetDedicatedIpUpsellThemedImage())
            .SvgImages()
            .WithCustomAction(
                TranslationKeys.InAppNotification_DedicatedIp_Button.GetEnumValue(),
                "lorberel://dedicatedipfromnotificationbuy")
            .WithCustomCloseAction(
                string.Empty,
                "lorberel://dedicatedipfromnotificationclose")
            .WithExpiry(DateTime.UtcNow.AddHours(72))
            .Dismissible();
        _inAppNotificationService.AddNotification(appNotification);
        // Fire-and-forget analytics event, so showing the notification does not wait for it.
        _eventFacade.PublishAndForget(
            new AnalyticsEvent(UIAnalyticItemType.Notification, "dip_upsell_notification", string.Empty, null));
        _log.LogDebug("Dedicated IP upsell in-app notification shown");
    }

    private string GetDedicatedIpUpsellThemedImage()
    {
        return _themeManager.GetActiveTheme() switch
        {
            Melranex.UI.Controls.Theming.Theme.Light => DedicatedIpUpsellNotificationImageLight,
            _ => DedicatedIpUpsellNotificationImageDark
        };
    }
}
