namespace LorbeRel.Core.Models.ThreatProtection
{
    public enum ScanOutcome
    {
        Interrupted,
        Clean,
        Cancelled
    }
}
