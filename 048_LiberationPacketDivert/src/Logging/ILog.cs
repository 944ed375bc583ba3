using System;

namespace Liberation.PacketDivert.Logging
{
    /// <summary>
    /// Levels rise with severity, so numeric comparison orders them.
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

    public interface ILog
    {
        /// <summary>
        /// The message comes through a delegate, so it is only built when it is used.
        /// </summary>
        bool Log(LogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);
    }

    /// <summary>
    /// Same signature as ILog.Log, so a provider's logger can back an ILog.
    /// </summary>
    public delegate bool Logger(LogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);

    public interface ILogProvider
    {
        Logger GetLogger(string name);
    }
}
