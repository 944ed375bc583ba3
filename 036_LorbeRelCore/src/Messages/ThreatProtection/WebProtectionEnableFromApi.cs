using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// Turns Web Protection on at an API request.
    /// </summary>
    public sealed class WebProtectionEnableFromApi : IEvent, INotification
    {
    }
}
