namespace LorbeRel.Core.Models.InAppNotifications;

/// <summary>
/// Numeric values are explicit, so existing numbers must not be renumbered.
/// </summary>
public enum InAppNotificationType
{
    // Popup
    Details = 0,

    // Popup
    Action = 1,

    // both
    Unknown = 2,

    // Notification Center
    Content = 3,

    // Notification Center
    Offer = 4,

    // Notification Center
    NcDetails = 5,

    // Notification Center
    NcAction = 6,

    // Logout popup
    UserLogout = 7,

    // Meshnet Invitation popup
    MeshnetInvitation = 8,

    /// <summary>
    /// Network update popup for meshnet.
    /// </summary>
    MeshnetNetworkUpdate = 9,

    // Popups from dark web
    DarkWebMonitor = 10,

    // Members the application's callers use
    AppNotification,
    Banner,
    Commercial,
    DismissGroup,
    ExMessenger,
    HasTimeline,
    InlineAndToast,
    LeakedAccountInAppNotification,
    LorbeRel,
    LorbeRelUpdates,
    Meta,
    Notification,
    NotificationCenter,
    NotificationCenterMain,
    Operational,
    Precedence,
    ProductNews,
    System,
    Tip,
    ToastOnly
}
