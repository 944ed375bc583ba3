/*
 * Notification actions reported to analytics, numbered 0 (Shown) to 6 (ProceedLater).
 */
namespace LorbeRel.Core.Models.Notifications.InAppNotifications;
public enum InAppNotificationsAnalyticsType
{
    Shown,
    Closed,
    Opened,
    Minimized,
    Restored,
    Proceed,
    ProceedLater
}
