/*
 * Notification button state: nothing new, new notifications available, or panel open.
 */
namespace LorbeRel.Application.Core.ViewModels.Shell.Enums;

public enum NotificationButtonState
{
    NoNewNotifications,
    NewNotificationsAvailable,
    NotificationsPanelOpen
}
