using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// The list of active protection categories changed.
    /// </summary>
    public sealed class ActiveProtectionsListChangedMessage : IUiEvent, INotification
    {
    }
}
