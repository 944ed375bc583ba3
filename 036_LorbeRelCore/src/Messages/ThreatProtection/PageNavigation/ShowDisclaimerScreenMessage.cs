using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection.PageNavigation
{
    /// <summary>
    /// Opens the threat protection disclaimer screen.
    /// </summary>
    public sealed class ShowDisclaimerScreenMessage : IUiEvent, INotification
    {
    }
}
