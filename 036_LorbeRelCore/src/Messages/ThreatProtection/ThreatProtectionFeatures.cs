namespace LorbeRel.Core.Messages.ThreatProtection
{
    /// <summary>
    /// The protection feature a navigation request is for.
    /// </summary>
    public enum ThreatProtectionFeatures
    {
        WebProtection,
        FileProtection,
        VulnerabilityDetection
    }
}
