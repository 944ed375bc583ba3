using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// Asks for the browser to be restarted once Web Protection is up.
    /// </summary>
    public sealed class RestartFirefox : IEvent, INotification
    {
    }
}
