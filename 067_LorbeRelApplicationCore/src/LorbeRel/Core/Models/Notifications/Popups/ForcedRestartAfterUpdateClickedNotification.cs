using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Models.Notifications.Popups;

/// <summary>
/// Messaging-bus event with no payload; its type is the whole signal.
/// </summary>
public sealed class ForcedRestartAfterUpdateClickedNotification : Event
{
}
