namespace FendaTo.Core.Enums;

/// <summary>
/// Result of an analytics call as the app sees it. The codes are the native library's, as
/// FendaTo.BridaLia.Enums.BridaLiaAnalyticsResult has them; the top two values are this side's own.
/// GenericError, StorageCreationFailed and ReportingDisabled are not in that list: their codes are
/// chosen to clash with no other member (ReportingDisabled takes the code FlushChangesResult names
/// TracerIsDisabled).
/// </summary>
public enum BridaLiaAnalyticsResult
{
    Success = 0,
    GenericError = 1,
    NotInitiated = 2,
    AlreadyInitiated = 3,
    ContextRetrievalError = 4,
    SQLiteConnectionError = 5,
    StorageCreationFailed = 6,
    SendError = 8,
    InputError = 11,
    VersionsIncompatible = 12,
    CommandHandlerError = 13,
    ReportingDisabled = 0x11,
    SuccessButDatabaseDeleted = 101,
    SuccessButContextDeleted = 102,
    SuccessButCurrentTrackerContextDeleted = 103,
    DebugModeForcedResponse = 104,
    WrapperCaughtException = int.MaxValue - 1,
    Unknown = int.MaxValue
}
