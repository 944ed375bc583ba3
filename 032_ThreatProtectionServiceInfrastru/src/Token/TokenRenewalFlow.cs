namespace ThreatProtectionService.Infrastructure.Token;

// Captures the facts of one renewal-flow invocation. Populated by RunRenewalFlow regardless of how the flow
// exits (success or failure), so the caller can always still report what happened.
internal sealed class TokenRenewalFlow
{
    /// <summary>
    /// Last step entered: 1 app query, 2 WCM fallback, 3 no token, 4 forced renewal, 5 token set.
    /// </summary>
    public int StepReached { get; internal set; }
    /// <summary>
    /// Null when the flow threw before the query returned.
    /// </summary>
    public AppTokenQueryResult? AppQuery { get; internal set; }
    public AppTokenQueryResult? ForceAppQuery { get; internal set; }
    public bool WcmFallbackUsed { get; internal set; }
    public bool WcmHadToken { get; internal set; }
    public bool TokensSame { get; internal set; }
}
