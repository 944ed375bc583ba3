using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection.Statistics
{
    /// <summary>
    /// Blocked web items, malicious files and vulnerable apps counted so far.
    /// </summary>
    public sealed class ThreatProtectionStatistics : IUiEvent, INotification
    {
        public int WebProtectionCount { get; init; }
        public int FileProtectionCount { get; init; }
        public int VulnerabilityDetectionAppsCount { get; init; }
    }
}
