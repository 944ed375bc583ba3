using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// Starts (true) or stops (false) the periodic count of blocked referrers, as web protection
    /// starts or stops.
    /// </summary>
    public sealed record ThreatProtectionToggleReferrersCountTimer(bool Enabled) : IEvent, INotification;
}
