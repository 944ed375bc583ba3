/*
 * Reports a referrer filter's new allowed state, identified by its integer Id.
 */
namespace LorbeRel.Core.Messages.ThreatProtection
{
    public struct ThreatProtectionReferrerFilterStateChangedFromMainList
    {
        public int Id { get; set; }
        public bool Allowed { get; set; }
    }
}
