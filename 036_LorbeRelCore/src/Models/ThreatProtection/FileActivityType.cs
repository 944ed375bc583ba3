/*
 * Lists file activity kinds; implicit values follow declaration order, so inserting a member
 * renumbers the ones after it.
 */
namespace LorbeRel.Core.Models.ThreatProtection
{
    public enum FileActivityType
    {
        ScanStarted,
        ScanCompleted,
        MalwareDetected,
        FileDeleted,
        FileDeleteFailed,
        FileHistoryUpdated,

        // Members the application's callers use
        Clean,
        Created,
        Infected,
        Modified
    }
}
