namespace LorbeRel.Core.Models.ThreatProtection
{
    public enum FilterState
    {
        None,
        Blocked,
        Allowed
    }
}
