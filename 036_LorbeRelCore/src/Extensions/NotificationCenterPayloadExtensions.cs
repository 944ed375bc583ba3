using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Core.Extensions;

public static class NotificationCenterPayloadExtensions
{
    /// <summary>
    /// True when the payload's event has the given type; a payload without an event is of no type.
    /// </summary>
    public static bool IsOfType(this NotificationCenterPayload? payload, InAppNotificationEventType type)
        => payload?.Message?.Data?.Event is { } notificationEvent && notificationEvent.Type == type;
}
