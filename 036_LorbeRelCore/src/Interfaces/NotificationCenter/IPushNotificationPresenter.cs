/*
 * Extends the payload presenter with an overload that also takes optional show and interaction
 * analytics events; either may be null.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Core.Interfaces.NotificationCenter
{
    public interface IPushNotificationPresenter : INotificationPresenter
    {
        Task ProcessNotification(
            NotificationCenterPayload payload,
            NotificationAnalyticsEvent? showAnalytics,
            NotificationAnalyticsEvent? interactionAnalytics);
    }
}
