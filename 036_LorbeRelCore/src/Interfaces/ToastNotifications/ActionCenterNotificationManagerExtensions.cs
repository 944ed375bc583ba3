using System.Threading.Tasks;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Core.Models.ToastNotifications.Notifications;

namespace LorbeRel.Core.Interfaces.ToastNotifications;

/// <summary>
/// The short forms of the action center calls: a toast shown by priority kind, and one removed
/// from the group toasts without a group of their own go to.
/// </summary>
public static class ActionCenterNotificationManagerExtensions
{
    /// <summary>
    /// The dispatcher priority the presenters show toasts with.
    /// </summary>
    public const int ToastDispatcherPriority = 3;

    /// <summary>
    /// The group the action center files a toast under when the toast names none.
    /// </summary>
    public const string DefaultGroup = "LorbeRel";

    /// <summary>
    /// A Reminder toast is kept on screen; every toast goes out with the presenters' priority.
    /// </summary>
    public static Task ShowNotificationAsync(
        this IActionCenterNotificationManager manager,
        Notification notification,
        NotificationPriority priority = NotificationPriority.Default)
    {
        if (priority == NotificationPriority.Reminder)
        {
            notification.KeepOnScreen = true;
        }

        return manager.ShowNotificationAsync(notification, ToastDispatcherPriority);
    }

    public static void RemoveNotification(this IActionCenterNotificationManager manager, string messageId)
        => manager.RemoveNotification(messageId, DefaultGroup);
}
