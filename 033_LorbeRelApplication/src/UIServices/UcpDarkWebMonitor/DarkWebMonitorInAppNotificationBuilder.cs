/*
 * Builds the in-app alert for a leaked email account from a notification-center payload. Title and
 * body come from the payload's user notification, and the action button uses the event's
 * call-to-action text with its URL after the TrustPass provider rewrites it. The icon follows the
 * active theme, and the result is stamped with the current UTC time and cannot be dismissed.
 */
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using LorbeRel.Application.Services.InAppNotifications;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.UcpDarkWebMonitor;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using static Melranex.UI.Controls.Theming.Theme;
using LorbeRel.Core.Interfaces.TrustPass;

namespace LorbeRel.Application.UIServices.UcpDarkWebMonitor;

public class DarkWebMonitorInAppNotificationBuilder : IDarkWebMonitorInAppNotificationBuilder
{
    private const string LightIconSource = "/../Views/UcpDarkWebMonitor/Assets/LeakedResourceNotification_light.svg";
    private const string DarkIconSource = "/../Views/UcpDarkWebMonitor/Assets/LeakedResourceNotification_dark.svg";

    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly IThemeManager _themeManager;

    public DarkWebMonitorInAppNotificationBuilder(IThemeManager themeManager, ITrustPassUrlProvider trustPassUrlProvider)
    {
        _trustPassUrlProvider = trustPassUrlProvider;
        _themeManager = themeManager;
    }

    public async Task<InAppNotificationData> CreateLeakedEmailNotification(NotificationCenterPayload payload)
    {
        // The payload must carry both the event attributes and the user notification, because both
        // are dereferenced below without a check.
        var payloadAttributes = payload.Message?.Data?.Event?.Attributes;
        var userNotification = payload.Message?.UserNotification;

        var urlWithTrustPass = await _trustPassUrlProvider.GetUrlWithTrustPass(payloadAttributes.Url);

        var notification = InAppNotificationBuilder
            .New(NotificationOrigin.AlertsCenter)
            .OfType(InAppNotificationType.LeakedAccountInAppNotification)
            .WithWebUrlActions(payloadAttributes.Cta, urlWithTrustPass.AbsoluteUri)
            .WithTitle(userNotification.Title)
            .WithBody(userNotification.Body)
            .WithIcon(GetThemedIcon())
            .SvgImages();

        // Set after SvgImages() returns, so it overrides whatever the builder chose for
        // dismissibility.
        notification.AppNotification.Dismissible = false;
        notification.Created = DateTime.UtcNow;

        return notification;
    }

    /// <summary>
    /// Any theme other than Light gets the dark icon.
    /// </summary>
    private string GetThemedIcon() => _themeManager.GetActiveTheme() == Light ? LightIconSource : DarkIconSource;
}
