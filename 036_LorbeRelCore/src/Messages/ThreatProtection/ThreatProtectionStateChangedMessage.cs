/*
 * Carries the latest ThreatProtectionState after threat protection changes.
 */
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Core.Messages.ThreatProtection
{
    public struct ThreatProtectionStateChangedMessage
    {
        public ThreatProtectionState State { get; set; }
    }
}
