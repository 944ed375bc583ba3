namespace LorbeRel.Core.Models.ThreatProtection
{
    public enum FileAction
    {
        Kept,
        Deleted,
        DeletingFailed
    }
}
