namespace LorbeRel.Core.Models.ThreatProtection
{
    public enum FilterState
    {
        None,
        Blocked,
        Allowed,

        // Members the application's callers use
        Allowlist
    }
}
