namespace LorbeRel.Core.Models.InAppNotifications;

public enum InAppNotificationState
{
    New,
    Shown,
    NotificationActionExecuted,
    PopupActionExecuted
}
