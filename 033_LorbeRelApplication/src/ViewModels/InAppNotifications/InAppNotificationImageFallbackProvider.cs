/*
 * Swaps the icon of a backend notification for a bundled fallback SVG when its icon path is not
 * found as a resource. The check and the replacement work on the same AppNotification object,
 * which is changed in place.
 */
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.InAppNotifications;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Application.Core.Services.Resources;
using LorbeRel.Application.Core.ViewModels.InAppNotifications;

namespace LorbeRel.Application.ViewModels.InAppNotifications;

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

    private bool IsMissingIcon(InAppNotificationData notificationData)
    {
        // Only backend notifications are checked; notifications of any other origin keep their
        // icon.
        if (notificationData.Origin != NotificationOrigin.Backend)
        {
            return false;
        }

        string? notificationIcon = notificationData.AppNotification?.Icon;
        
        // A notification without an icon gets no fallback.
        if (notificationIcon == null)
        {
            return false;
        }
        // Leading dots and slashes are stripped before the lookup; for example,
        // "./Assets/icon.png" becomes "Assets/icon.png".
        string processedNotificationIcon = notificationIcon.TrimStart('.', '/');
        return !_resourceFinder.ResourceExists(processedNotificationIcon);
    }

    private void ReplaceIconWithFallback(AppNotification? notificationData)
    {
        if (notificationData == null)
        {
            return;
        }

        // Set because the fallback asset is an SVG, whatever format the replaced icon had.
        notificationData.IsImageSvg = true;
        notificationData.Icon = @"\..\Views\InAppNotifications\Assets\FallbackNotificationIcon.svg";
    }
}
