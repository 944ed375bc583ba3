namespace Liberation.Diagnostics.Logging
{
    /// <summary>
    /// Ordered from least to most severe.
    /// </summary>
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }
}
