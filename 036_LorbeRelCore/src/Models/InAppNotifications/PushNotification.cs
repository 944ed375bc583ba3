/*
 * Plain data for a push notification: title, body and actions, each with a name, URL and slug.
 */
namespace LorbeRel.Core.Models.InAppNotifications;

public class PushNotification
{
    public string Title { get; set; }

    public string Body { get; set; }

    public PushNotificationAction[] Actions { get; set; }
}

public class PushNotificationAction
{
    public string Name { get; set; }

    public string Url { get; set; }

    public string Slug { get; set; }
}
