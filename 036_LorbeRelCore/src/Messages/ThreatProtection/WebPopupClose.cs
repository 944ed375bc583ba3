using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// Closes the referrer details popup of the given referrer id.
    /// </summary>
    public sealed class WebPopupClose : IUiEvent, INotification
    {
        public int Id { get; init; }
    }
}
