/*
 * Sealed Event carrying a title, an analytics type, and an action name that is an empty string
 * when omitted.
 */
namespace LorbeRel.Core.Models.Notifications.InAppNotifications;

public sealed class InAppNotificationsPreviewAnalyticsNotification(string title, InAppNotificationsAnalyticsType type, string actionName = "") : Event
{
    public string Title { get; } = title;
    public string ActionName { get; } = actionName;
    public InAppNotificationsAnalyticsType Type { get; } = type;
}
