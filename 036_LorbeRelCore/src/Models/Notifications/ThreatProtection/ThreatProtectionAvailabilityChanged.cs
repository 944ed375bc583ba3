using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.ThreatProtection
{
    /// <summary>
    /// Published when Threat Protection becomes available or unavailable to the user; handlers ask
    /// the availability check for the new answer.
    /// </summary>
    public sealed class ThreatProtectionAvailabilityChanged : IEvent, INotification
    {
        public bool Available { get; init; }
    }
}
