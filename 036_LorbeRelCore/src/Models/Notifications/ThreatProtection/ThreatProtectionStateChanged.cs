/*
 * Sealed IEvent with no data; receiving it is itself the whole signal.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.ThreatProtection
{
    public sealed class ThreatProtectionStateChanged : IEvent
    {
        public ThreatProtectionStateChanged()
        { }
    }
}
