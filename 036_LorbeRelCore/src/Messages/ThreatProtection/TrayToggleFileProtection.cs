using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// File Protection toggled from the tray menu.
    /// </summary>
    public sealed class TrayToggleFileProtection : IUiEvent, INotification
    {
    }
}
