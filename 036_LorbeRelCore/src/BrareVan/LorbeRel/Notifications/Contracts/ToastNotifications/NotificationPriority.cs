namespace BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;

/// <summary>
/// How a toast competes for the user's attention.
/// </summary>
public enum NotificationPriority
{
    /// <summary>
    /// Shown and left to the action center in the usual way.
    /// </summary>
    Default,

    /// <summary>
    /// Stays on screen until the user acts on it or dismisses it.
    /// </summary>
    Reminder
}
