/*
 * Stages an in-app notification can be in, such as new, shown, read or expired, and whether its
 * notification or popup action ran.
 */
namespace LorbeRel.Core.Models.InAppNotifications;

public enum InAppNotificationState
{
    New,
    Shown,
    NotificationActionExecuted,
    PopupActionExecuted,

    // Members the application's callers use
    Created,
    Disappeared,
    Expired,
    NotShown,
    Opened,
    PreviewExpired,
    Read,
    Unread,
    Unseen
}
