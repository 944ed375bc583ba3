namespace Melranex.Logging.Abstractions
{
    /// <summary>
    /// The product's log levels; Logger.MapLogLevel translates them to NLog. Trace is another
    /// name for Verbose (some callers use one name, some the other).
    /// </summary>
    public enum LogLevel
    {
        Verbose = 0,
        Trace = Verbose,
        Debug = 1,
        Info = 2,
        Warn = 3,
        Error = 4,
        Fatal = 5
    }
}
