/*
 * Lists file status outcomes; None is zero, so a default value reads as None.
 */
namespace LorbeRel.Core.Models.ThreatProtection
{
    public enum FileStatusType
    {
        None,
        Protected,
        Skipped,
        Cancelled,
        Stopped,
        CouldNotScan,
        Unscannable,
        Deleted,
        FileDeleted,
        InfectionDeleted,
        DeletionFailed,
        FailedToDelete
    }
}
