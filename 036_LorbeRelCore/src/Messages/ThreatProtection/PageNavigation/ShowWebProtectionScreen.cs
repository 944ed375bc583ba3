using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection.PageNavigation
{
    /// <summary>
    /// Opens the Web Protection screen.
    /// </summary>
    public sealed class ShowWebProtectionScreen : IUiEvent, INotification
    {
    }
}
