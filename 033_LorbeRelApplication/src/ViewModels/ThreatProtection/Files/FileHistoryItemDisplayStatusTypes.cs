namespace LorbeRel.Application.ViewModels.ThreatProtection.Files
{
    /// <summary>
    /// The one status a file history row shows, from ThreatProtectionHelper.GetDisplayStatus.
    /// </summary>
    public enum FileHistoryItemDisplayStatusTypes
    {
        UnknownAction = -1,
        Clean,
        MalwareDeleted,
        MalwareDeletionFailed,
        Failed,
        DoubleExtension
    }
}
