using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// Shows the files tab of Threat Protection.
    /// </summary>
    public sealed class DisplayThreatProtectionFilesTab : IUiEvent, INotification
    {
    }
}
