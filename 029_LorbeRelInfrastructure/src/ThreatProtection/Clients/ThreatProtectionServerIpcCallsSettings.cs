using System;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients
{
    /// <summary>
    /// Retries and timeouts of the calls to the threat protection service over its pipes.
    /// </summary>
    public class ThreatProtectionServerIpcCallsSettings
    {
        public int RetryCount { get; set; }
        public int BaseRetryTimeoutSeconds { get; set; }
        public TimeSpan RetrySleep { get; set; }
        public TimeSpan Timeout { get; set; }
        public int VulnerabilityRetrievalRetryCount { get; set; }
        public int VulnerabilityRetrievalIntervalSeconds { get; set; }
    }
}
