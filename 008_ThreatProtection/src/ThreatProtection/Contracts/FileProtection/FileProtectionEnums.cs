namespace ThreatProtection.Contracts.FileProtection
{
    /// <summary>
    /// Unknown, not None, is 0, so an unset value stays apart from "no threat found".
    /// </summary>
    public enum ThreatType
    {
        Unknown,
        None,
        Malware
    }

    /// <summary>
    /// Skipped: the file was not scanned at all; such records are dropped from the history.
    /// </summary>
    public enum ScanOutcome
    {
        UnableToScan,
        Scanned,
        Cancelled,
        Skipped
    }

    public enum FileAction
    {
        Kept,
        Deleted,
        FailedToDelete,
        Quarantined
    }

    /// <summary>
    /// Result of one scanner on one file; only Success and Threat results are kept in the history.
    /// </summary>
    public enum ScanStatus
    {
        Success,
        Threat,
        Skipped
    }
}
