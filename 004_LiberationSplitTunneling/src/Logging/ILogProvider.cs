/*
 * Provides logging severities, a logger delegate with the same shape as the internal log method,
 * and a provider of named loggers and disposable contexts.
 */
using System;

namespace Liberation.SplitTunneling.Logging
{
    /// <summary>
    /// Severity rises with the numeric value, from Trace at 0 to Fatal at 5.
    /// </summary>
    public enum LogLevel
    {
        Trace = 0,
        Debug = 1,
        Info = 2,
        Warn = 3,
        Error = 4,
        Fatal = 5
    }

    public delegate bool Logger(LogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);

    public interface ILogProvider
    {
        Logger GetLogger(string name);
        IDisposable OpenNestedContext(string message);
        IDisposable OpenMappedContext(string key, object value, bool destructure = false);
    }
}
