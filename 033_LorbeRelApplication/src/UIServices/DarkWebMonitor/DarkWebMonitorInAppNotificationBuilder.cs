/*
 * Builds the in-app notification for an email found in a breach. It is a timeline-type
 * notification that the user cannot dismiss. Its button, title and body text come from translation
 * keys, and the body is filled in with the email. The button deep-links to the breaches view for
 * that email. The icon is chosen from the theme active at the moment each notification is built.
 */
using LorbeRel.Application.Services.InAppNotifications;
using LorbeRel.Core.Common;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.DarkWebMonitor;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Resources;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;
using System;

namespace LorbeRel.Application.UIServices.DarkWebMonitor;

public class DarkWebMonitorInAppNotificationBuilder : IDarkWebMonitorInAppNotificationBuilder
{
    private IThemeManager _themeManager;

    public DarkWebMonitorInAppNotificationBuilder(IThemeManager themeManager)
    {
        _themeManager = themeManager;
    }

    public InAppNotificationData CreateLeakedEmailNotification(string email)
    {
        var icon = GetThemedIcon();
        var inAppNotificationData = InAppNotificationBuilder
            .New(NotificationOrigin.AppContent)
            .OfType(InAppNotificationType.HasTimeline)
            .WithCustomAction(
                TranslationKeys.LeakedEmailNotificationButton.GetValue(),
                $"{Consts.DeepLinkProtocol}darkwebmonitorbreaches?email={Uri.EscapeDataString(email)}")
            .WithTitle(TranslationKeys.LeakedEmailNotificationTitle.GetValue())
            .WithBody(TranslationKeys.LeakedEmailNotificationBody.GetValue(email))
            .WithIcon(icon)
            .SvgImages();

        // Set on the built result, so it overrides anything the builder chain may have set.
        // Created is stamped in UTC at build time.
        inAppNotificationData.AppNotification.Dismissible = false;
        inAppNotificationData.Created = DateTime.UtcNow;

        return inAppNotificationData;
    }

    private string GetThemedIcon()
    {
        var icon = LightIconSource;
        // Only the Light theme keeps the light icon. Every other theme value gets the dark icon.
        if (_themeManager.GetActiveTheme() != Melranex.UI.Controls.Theming.Theme.Light)
        {
            icon = DarkIconSource;
        }

        return icon;
    }

    private const string LightIconSource = "/../Views/DarkWebMonitor/Assets/LeakedEmailNotification_light.svg";
    private const string DarkIconSource = "/../Views/DarkWebMonitor/Assets/LeakedEmailNotification_dark.svg";
}
