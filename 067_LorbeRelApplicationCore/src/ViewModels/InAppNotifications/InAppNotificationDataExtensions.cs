using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Application.Core.ViewModels.InAppNotifications;

/// <summary>
/// The texts the popup shows for one notification.
/// </summary>
public sealed record InAppNotificationTexts(string Title, string Body, string ActionText);

public static class InAppNotificationDataExtensions
{
    /// <summary>
    /// Picks the popup texts for the notification's type. No type carries texts of its own here,
    /// so every type shows the payload's title and body, as the notification list does; the empty
    /// action text lets the popup item fall back to the first action's name.
    /// </summary>
    public static InAppNotificationTexts ChangeInAppNotificationsDataByNotificationType(this InAppNotificationData notificationData)
        => new(
            notificationData.AppNotification?.Title ?? string.Empty,
            notificationData.AppNotification?.Body ?? string.Empty,
            string.Empty);
}
