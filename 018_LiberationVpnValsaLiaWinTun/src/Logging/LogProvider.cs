using System;

namespace Liberation.Vpn.ValsaLia.WinTun.Logging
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

    /// <summary>
    /// The message is built lazily through messageFunc.
    /// </summary>
    public delegate bool Logger(LogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);

    internal interface ILog
    {
        bool Log(LogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);
    }

    public interface ILogProvider
    {
        /// <summary>
        /// Returns a logger for the given name, usually a class name.
        /// </summary>
        Logger GetLogger(string name);
        IDisposable OpenNestedContext(string message);
        IDisposable OpenMappedContext(string key, object value, bool destructure = false);
    }
}
