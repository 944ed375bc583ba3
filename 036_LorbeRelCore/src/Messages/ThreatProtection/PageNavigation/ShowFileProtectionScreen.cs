using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection.PageNavigation
{
    /// <summary>
    /// Opens the File Protection screen.
    /// </summary>
    public sealed class ShowFileProtectionScreen : IUiEvent, INotification
    {
    }
}
