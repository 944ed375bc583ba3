using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// Whether starting all features is still in progress.
    /// </summary>
    public sealed class ThreatProtectionStartAllFeaturesStatus : IUiEvent, INotification
    {
        public bool IsPending { get; init; }
    }
}
