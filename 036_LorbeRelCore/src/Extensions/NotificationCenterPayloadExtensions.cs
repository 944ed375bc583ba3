using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Core.Extensions;

public static class NotificationCenterPayloadExtensions
{
    /// <summary>
    /// True when the payload's event has the given type; a payload without an event is of no type.
    /// </summary>
    public static bool IsOfType(this NotificationCenterPayload? payload, InAppNotificationEventType type)
        => payload?.Message?.Data?.Event is { } notificationEvent && notificationEvent.Type == type;

    /// <summary>
    /// A dark web monitor alert needs its event attributes with the alert URL, which gets the
    /// trust pass, and the user notification whose title and body are shown.
    /// </summary>
    public static bool IsInvalidUcpDarkWebMonitorPayload(this NotificationCenterPayload? payload)
        => payload?.Message?.Data?.Event?.Attributes is not { } attributes
           || string.IsNullOrWhiteSpace(attributes.Url)
           || payload.Message.UserNotification is null;
}
