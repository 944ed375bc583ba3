/*
 * Payload-free sealed Event; its concrete type is the entire message.
 */
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Messages.SecurityScore;

public sealed class FeatureScoreChangedMessagingBusEvent : Event
{
}
