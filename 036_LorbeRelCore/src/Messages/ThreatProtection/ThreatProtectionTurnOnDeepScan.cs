using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// Turns on deep scan (from the in-app notification).
    /// </summary>
    public sealed class ThreatProtectionTurnOnDeepScan : IUiEvent, INotification
    {
    }
}
