namespace DraviRel.Telio
{
    /// <summary>
    /// Log levels numbered from 1 for critical up to 6 for trace.
    /// </summary>
    public enum TelioLogLevel
    {
        LogCritical = 1,
        LogError,
        LogWarning,
        LogInfo,
        LogDebug,
        LogTrace
    }
}
