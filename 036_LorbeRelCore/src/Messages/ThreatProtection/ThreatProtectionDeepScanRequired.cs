using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// A scan needs deep scan; the in-app notification offers to turn it on.
    /// </summary>
    public sealed class ThreatProtectionDeepScanRequired : IUiEvent, INotification
    {
    }
}
