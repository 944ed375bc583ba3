namespace LorbeRel.Core.Models.ThreatProtection
{
    public enum ScanOutcome
    {
        Interrupted,
        Clean,
        Cancelled,

        // Members the application's callers use
        Deferred,
        Ok
    }
}
