namespace LorbeRel.Core.Models.InAppNotifications;

/// <summary>
/// Kind of action an in-app notification triggers.
/// </summary>
public enum InAppNotificationActionType
{
    OpenWebUrl,
    ApplicationAction,
    OpenWebUrlWithoutParams,
    Unknown,

    // Members the application's callers use
    App,
    DeepLink,
    DeepLinkProtocol,
    Deeplink = DeepLink,
    /// <summary>
    /// Without the explicit 7, this member would follow the alias Deeplink (5) and take 6, which is
    /// DeepLinkProtocol's value.
    /// </summary>
    DynamicNotificationButton = 7,
    InApp,
    Internal,
    InternalEvent,
    Message,
    OpenAppLink,
    OpenAppSettingsDeepLink,
    OpenUrl,
    Primary,
    Question,
    Url,
    WebUrl,
    Webpage
}
