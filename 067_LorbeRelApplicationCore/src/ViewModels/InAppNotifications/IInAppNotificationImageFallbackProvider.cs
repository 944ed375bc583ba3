/*
 * Swaps a notification's missing icon for a fallback, changing the passed data in place.
 */
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Application.Core.ViewModels.InAppNotifications
{
    public interface IInAppNotificationImageFallbackProvider
    {
        void ReplaceIconWithFallbackIfMissing(InAppNotificationData notificationData);
    }
}
