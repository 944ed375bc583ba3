namespace LorbeRel.Core.Models.ThreatProtection
{
    public enum FileActivityType
    {
        ScanStarted,
        ScanCompleted,
        MalwareDetected,
        FileDeleted,
        FileDeleteFailed,
        FileHistoryUpdated
    }
}
