namespace LorbeRel.Core.Models.Notifications.Popups;
/// <summary>
/// Implicit values start at zero, so Popup is the default.
/// </summary>
public enum ChangeServerNotificationOrigin
{
    Popup,
    Tray,

    // Members the application's callers use
    App,
    Console,
    Notification,
    PreConnectView,
    ServerOffline,
    ServerUnderMaintenance
}
