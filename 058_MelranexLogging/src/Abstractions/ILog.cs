/*
 * Declares the logging calls classes make against a logger, grouped by level. Each level offers a
 * plain message, a message with a params array, and generic overloads taking one to three typed
 * arguments, so up to three values pass without building an array or boxing value types at the
 * call site. Warn, Trace, Debug and Error also take an exception; Info does not. The Is…Enabled
 * queries let a caller skip building costly arguments when that level is off.
 */
using System;

namespace Melranex.Logging.Abstractions
{
    /// <summary>
    /// The logging calls the product's classes make; Logger implements them over NLog.
    /// </summary>
    public interface ILog
    {
        /// <summary>
        /// Takes the level as a value, for callers that choose it at run time instead of calling
        /// one of the per-level methods below.
        /// </summary>
        void Log(LogLevel level, string message);
        void Log(LogLevel level, string message, params object[] args);
        void Log<T1>(LogLevel level, string message, T1 arg1);
        void Log<T1, T2>(LogLevel level, string message, T1 arg1, T2 arg2);
        void Log<T1, T2, T3>(LogLevel level, string message, T1 arg1, T2 arg2, T3 arg3);
        void Info(string message);
        void Info(string message, params object[] args);
        void Info<T1>(string message, T1 arg1);
        void Info<T1, T2>(string message, T1 arg1, T2 arg2);
        void Info<T1, T2, T3>(string message, T1 arg1, T2 arg2, T3 arg3);
        void Warn(string message);
        void Warn(string message, params object[] args);
        void Warn<T1>(string message, T1 arg1);
        void Warn<T1, T2>(string message, T1 arg1, T2 arg2);
        void Warn<T1, T2, T3>(string message, T1 arg1, T2 arg2, T3 arg3);
        void Warn(string message, Exception exception);
        void Warn(string message, Exception exception, params object[] args);
        void Trace(string message);
        void Trace(string message, params object[] args);
        void Trace<T1>(string message, T1 arg1);
        void Trace<T1, T2>(string message, T1 arg1, T2 arg2);
        void Trace<T1, T2, T3>(string message, T1 arg1, T2 arg2, T3 arg3);
        void Trace(string message, Exception exception);
        void Trace(string message, Exception exception, params object[] args);
        void Debug(string message);
        void Debug(string message, params object[] args);
        void Debug<T1>(string message, T1 arg1);
        void Debug<T1, T2>(string message, T1 arg1, T2 arg2);
        void Debug<T1, T2, T3>(string message, T1 arg1, T2 arg2, T3 arg3);
        void Debug(string message, Exception exception);
        void Debug(string message, Exception exception, params object[] args);
        void Error(string message);
        void Error(string message, params object[] args);
        void Error(string message, Exception exception);
        void Error(string message, Exception exception, params object[] args);
        /// <summary>
        /// Logs an exception with no message text of its own.
        /// </summary>
        void Error(Exception exception);
        void Fatal(string message);
        void Fatal(string message, params object[] args);
        /// <summary>
        /// Unlike the other exception overloads, the exception comes before the message here.
        /// </summary>
        void Fatal(Exception exception, string message, params object[] args);
        bool IsTraceEnabled();
        bool IsDebugEnabled();
        bool IsInfoEnabled();
        bool IsWarnEnabled();
        bool IsErrorEnabled();
        bool IsFatalEnabled();
    }
}
