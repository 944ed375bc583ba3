namespace ThreatProtection.Contracts.FileProtection
{
    /// <summary>
    /// Same values as the gRPC enums of the same names.
    /// </summary>
    public enum ThreatType
    {
        Unknown,
        None,
        Malware
    }

    public enum ScanOutcome
    {
        UnableToScan,
        Scanned,
        Cancelled
    }

    public enum FileAction
    {
        Kept,
        Deleted,
        FailedToDelete
    }

    public enum ScanStatus
    {
        Clean,
        QuickScanned,
        MalwareInfected,
        ScanCancelled,
        Error,
        NotSupported
    }
}
