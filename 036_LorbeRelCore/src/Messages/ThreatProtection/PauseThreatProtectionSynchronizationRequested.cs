using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// Asks the periodic synchronization to hold off while a feature changes state.
    /// </summary>
    public sealed class PauseThreatProtectionSynchronizationRequested : IEvent, INotification
    {
    }
}
