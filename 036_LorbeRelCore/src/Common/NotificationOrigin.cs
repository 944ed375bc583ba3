/*
 * Notification sources with implicit values in declaration order, from App at 0 to Vpn at 23, so
 * the default value is App rather than Unknown.
 */
namespace LorbeRel.Core.Common;

public enum NotificationOrigin
{
    App,
    NotificationCenter,
    Push,
    Local,
    InApp,
    Outside,

    // Members the application's callers use
    ActionCenter,
    AlertsCenter,
    AppContent,
    Backend,
    Braze,
    Browser,
    Core,
    External,
    NcNotification,
    PollService,
    PopupAction,
    PushSdk,
    Recommended,
    Server,
    ServerUnavailable,
    Unknown,
    UpdateCheck,
    Vpn
}
