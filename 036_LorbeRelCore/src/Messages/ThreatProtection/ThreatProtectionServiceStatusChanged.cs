/*
 * A MediatR notification, typed as IEvent rather than IUiEvent, carrying a service state that the
 * constructor sets and nothing changes afterwards.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// The threat protection service state.
    /// </summary>
    public sealed class ThreatProtectionServiceStatusChanged : IEvent, INotification
    {
        public ThreatProtectionServiceStatusChanged(ThreatProtectionServiceState state)
        {
            State = state;
        }

        public ThreatProtectionServiceState State { get; }
    }
}
