using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// Turns Web Protection off from the connection flow; it is marked to come back on later.
    /// </summary>
    public sealed class WebProtectionDisableFromConnectionFlow : IEvent, INotification
    {
    }
}
