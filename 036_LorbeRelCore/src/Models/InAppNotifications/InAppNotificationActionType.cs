namespace LorbeRel.Core.Models.InAppNotifications;

public enum InAppNotificationActionType
{
    OpenWebUrl,
    ApplicationAction,
    OpenWebUrlWithoutParams,
    Unknown
}
