using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection.InteractionEvents
{
    /// <summary>
    /// Shows the web tab of Threat Protection.
    /// </summary>
    public sealed class DisplayThreatProtectionWebTab : IUiEvent, INotification
    {
    }
}
