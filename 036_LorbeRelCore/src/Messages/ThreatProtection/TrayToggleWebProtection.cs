using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// Web Protection toggled from the tray menu.
    /// </summary>
    public sealed class TrayToggleWebProtection : IUiEvent, INotification
    {
    }
}
