using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// Asks for the feature states to be synchronized with the service now.
    /// </summary>
    public sealed class ThreatProtectionSynchronizationRequested : IEvent, INotification
    {
    }
}
