namespace LorbeRel.Core.Models.ThreatProtection
{
    public enum FileAction
    {
        Kept,
        Deleted,
        DeletingFailed,

        // Members the application's callers use
        Erase,
        FailedToErase,
        Unknown
    }
}
