using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// Deep scan was turned on.
    /// </summary>
    public sealed class ThreatProtectionDeepScanEnabled : IUiEvent, INotification
    {
    }
}
