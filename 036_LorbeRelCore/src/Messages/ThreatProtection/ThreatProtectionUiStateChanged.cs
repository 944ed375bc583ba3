using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// The overall protection state the UI shows.
    /// </summary>
    public sealed class ThreatProtectionUiStateChanged : IUiEvent, INotification
    {
        public ThreatProtectionUiState State { get; init; }
    }
}
