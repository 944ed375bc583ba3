/*
 * Uses the short base constructor and adds two optional analytics events, set only in the object
 * initializer.
 */
using LorbeRel.Core.Common;

namespace LorbeRel.Core.Models.Notifications.Popups;

public sealed class NotificationCenterNotificationShown : BaseNotificationCenterNotification
{
    public NotificationCenterNotificationShown(string notificationTitle, NotificationOrigin origin)
        : base(notificationTitle, origin)
    {
    }

    public AnalyticsEvent AnalyticsEvent { get; init; }

    public AnalyticsEvent InteractionAnalytics { get; init; }
}
