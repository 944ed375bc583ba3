/*
 * Checks a notification's icon and replaces it in place with a theme-specific fallback SVG when
 * the icon cannot be found among local resources. Only notifications from the server that have a
 * non-null icon are checked. The replacement changes both the icon path and the SVG flag on the
 * notification.
 */
using LorbeRel.Application.Core.Services.Resources;
using LorbeRel.Core.Common;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.InAppNotifications;
using Melranex.UI.Controls.Theming;

namespace LorbeRel.Application.Core.ViewModels.InAppNotifications;

public class InAppNotificationImageFallbackProvider : IInAppNotificationImageFallbackProvider
{
    private readonly IResourceFinder _resourceFinder;

    public InAppNotificationImageFallbackProvider(IResourceFinder resourceFinder)
    {
        _resourceFinder = resourceFinder;
    }

    public void ReplaceIconWithFallbackIfMissing(InAppNotificationData notificationData)
    {
        if (IsMissingIcon(notificationData))
        {
            ReplaceIconWithFallback(notificationData.AppNotification);
        }
    }

    /// <summary>
    /// Check if the icon provided by the server exists locally in the client.
    /// </summary>
    private bool IsMissingIcon(InAppNotificationData notificationData)
    {
        if (notificationData.Origin != NotificationOrigin.Server)
        {
            return false;
        }

        string? icon = notificationData.AppNotification?.Icon;
        if (icon is null)
        {
            return false;
        }

        // Leading dots and forward slashes are stripped before the lookup. For example,
        // "../Assets/a.png" becomes "Assets/a.png". Backslashes are not stripped.
        string iconPath = icon.TrimStart('.', '/');
        return !_resourceFinder.ResourceExists(iconPath);
    }

    private void ReplaceIconWithFallback(AppNotification? notificationData)
    {
        if (notificationData is null)
        {
            return;
        }

        // The file name follows the current theme. For example, a theme that renders as "Dark"
        // gives "FallbackNotificationImageDark.svg".
        var fallbackIconImage = "FallbackNotificationImage" + ThemesController.CurrentTheme + ".svg";

        // The flag is set together with the path, so views treat the fallback as SVG even when the
        // server icon was not SVG.
        notificationData.IsImageSvg = true;
        notificationData.Icon = @"\..\Resources\Assets\Visuals\" + fallbackIconImage;
    }
}
