/*
 * Display states of the notification button, including an open panel and a transfer in progress.
 */
namespace LorbeRel.Application.ViewModels.Shell.Enums;

public enum NotificationButtonState
{
    NoNewNotifications,
    NewNotificationsAvailable,
    NotificationsPanelOpen,
    TransferInProgress
}
