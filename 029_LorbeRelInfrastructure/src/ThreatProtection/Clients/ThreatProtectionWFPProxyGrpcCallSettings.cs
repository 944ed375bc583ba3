namespace LorbeRel.Infrastructure.ThreatProtection.Clients
{
    /// <summary>
    /// Retries of the WFP rule calls: each delay is BaseRetryTimeoutSeconds raised to the attempt.
    /// </summary>
    public class ThreatProtectionWFPProxyGrpcCallSettings
    {
        public int RetryCount { get; set; }
        public int BaseRetryTimeoutSeconds { get; set; }
    }
}
