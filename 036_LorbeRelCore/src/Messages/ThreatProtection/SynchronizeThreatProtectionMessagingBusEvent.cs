/*
 * Payload-free MediatR notification whose concrete type alone identifies it to handlers.
 */
using MediatR;

namespace LorbeRel.Core.Messages.ThreatProtection;

public sealed class SynchronizeThreatProtectionMessagingBusEvent : INotification
{
}
