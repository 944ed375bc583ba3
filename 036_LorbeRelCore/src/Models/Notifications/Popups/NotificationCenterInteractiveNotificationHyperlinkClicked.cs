/*
 * Event holding only an analytics key, fixed at construction and readable by handlers.
 */
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Popups;

public class NotificationCenterInteractiveNotificationHyperlinkClicked : IEvent
{
    public string AnalyticsKey { get; }

    public NotificationCenterInteractiveNotificationHyperlinkClicked(string analyticsKey)
    {
        AnalyticsKey = analyticsKey;
    }
}
