namespace LorbeRel.Core.Models.ThreatProtection
{
    // The values follow the service's pipe DTO enums (ThreatProtection.Contracts.Ipc.Models), which
    // are mapped onto these by value.
    public enum ThreatType
    {
        Unknown,
        NotDetected,
        Malwares
    }

    public enum ScanOutcome
    {
        Interrupted,
        Clean,
        Cancelled
    }

    public enum FileAction
    {
        Kept,
        Deleted,
        DeletingFailed
    }

    public enum ScanStatus
    {
        NotDetected,
        OnlyFiletypeIdentified,
        Malware,
        ScanCancelled,
        ScanFail,
        NotSupported,
        InfectionRemoved
    }

    public enum FileActivityType
    {
        ScanStarted,
        ScanCompleted,
        MalwareDetected,
        FileDeleted,
        FileDeleteFailed,
        FileHistoryUpdated
    }

    public enum FilterState
    {
        None,
        Blocked,
        Allowed
    }

    /// <summary>
    /// How a file's history entry is shown.
    /// </summary>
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

    public enum BlockableCategoryArea
    {
        Other,
        Web,
        Files,
        Category,
        Malware,
        Antivirus,
        Mtd
    }

    public enum BlockableCategory
    {
        None,
        Invalid,
        Malware,
        WebMalware,
        Trackers,
        TrackingUrls,
        Ads,
        CookieConsentHider,
        CookiesConsentHider,
        UrlTrimmer,
        TlsWarning,
        PreemptiveScan,
        ScamDetection,
        FilesProtection,
        FilesDeepScan
    }
}
