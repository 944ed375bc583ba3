/*
 * Payload-free MediatR notification; its concrete type is the entire signal to handlers.
 */
using MediatR;

namespace LorbeRel.Core.Messages.ThreatProtection;

public sealed class PauseThreatProtectionSynchronizationMessagingBusEvent : INotification
{
}
