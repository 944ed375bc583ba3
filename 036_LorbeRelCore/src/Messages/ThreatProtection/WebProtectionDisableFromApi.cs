using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// Turns Web Protection off at an API request.
    /// </summary>
    public sealed class WebProtectionDisableFromApi : IEvent, INotification
    {
    }
}
