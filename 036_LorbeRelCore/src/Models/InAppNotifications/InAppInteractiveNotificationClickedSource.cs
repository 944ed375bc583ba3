namespace LorbeRel.Core.Models.InAppNotifications;

public enum InAppInteractiveNotificationClickedSource
{
    Preview,
    List,
    Details,
    PushNotification
}
