namespace FendaTo.ThreatProtectionApp.Enums
{
    /// <summary>
    /// Result codes of the native analytics library, as BridaLiaAnalyticsResult has them for the
    /// app's library; the top two values are this side's own.
    /// </summary>
    public enum ThreatProtectionAppAnalyticsResult
    {
        Success = 0,
        NotInitiated = 2,
        AlreadyInitiated = 3,
        ContextRetrievalError = 4,
        SQLiteConnectionError = 5,
        SendError = 8,
        InputError = 11,
        VersionsIncompatible = 12,
        CommandHandlerError = 13,
        WrapperCaughtException = int.MaxValue - 1,
        Unknown = int.MaxValue
    }
}
