/*
 * Title, body and action text strings for a notification.
 */
namespace LorbeRel.Core.Models.ToastNotifications.Notifications;

public class NotificationAppliedLanguage
{
    public string Title { get; set; }

    public string Body { get; set; }

    public string ActionText { get; set; }
}
