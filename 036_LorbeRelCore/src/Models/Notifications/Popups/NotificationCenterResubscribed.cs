/*
 * Marker event with no members; only its type conveys meaning.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Popups;

public sealed class NotificationCenterResubscribed : IEvent
{
}
