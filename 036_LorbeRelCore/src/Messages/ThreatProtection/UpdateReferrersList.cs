using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// The referrer lists reload from the service.
    /// </summary>
    public sealed class UpdateReferrersList : IUiEvent, INotification
    {
    }
}
