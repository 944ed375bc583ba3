using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection.PageNavigation
{
    /// <summary>
    /// Opens the screen telling that threat protection is deprecated.
    /// </summary>
    public sealed class ShowDeprecatedScreenMessage : IUiEvent, INotification
    {
    }
}
