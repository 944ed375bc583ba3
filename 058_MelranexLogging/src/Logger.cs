/*
 * Implements ILog by forwarding each call to an NLog logger created lazily. That logger is either
 * a given instance or one looked up by calling class on first use. Overloads that take a level
 * translate it through MapLogLevel, which LogConfigBuilder also uses for rule thresholds.
 * Overloads that take an exception pass it first, in NLog's argument order, and keep the message
 * as a format template.
 */
using System;
using Melranex.Logging.Abstractions;
using NLog;
using LogLevel = Melranex.Logging.Abstractions.LogLevel;
using NLogLevel = NLog.LogLevel;

namespace Melranex.Logging
{
    /// <summary>
    /// Provides convenient methods to log in the application.
    /// Uses NLog as the underlying implementation.
    /// </summary>
    public class Logger : ILog
    {
        /// <summary>
        /// Lazy defers the stack-based lookup until the first log call or level check, creates the
        /// logger once even under concurrent first use, and caches it for the instance's lifetime.
        /// </summary>
        private readonly Lazy<ILogger> _logger;

        public Logger(ILogger logger)
        {
            // The given logger is captured as is and no lookup happens.
            _logger = new Lazy<ILogger>(() => logger);
        }

        public Logger()
        {
            // The lookup runs inside the Lazy factory, so GetNlog sees the stack of the first
            // logging call, not of this constructor.
            _logger = new Lazy<ILogger>(LogProvider.GetNlog);
        }

        public void Log(LogLevel level, string message)
        {
            // An unmapped level throws ArgumentOutOfRangeException here, before anything is
            // logged.
            _logger.Value.Log(MapLogLevel(level), message);
        }

        public void Log(LogLevel level, string message, params object[] args)
        {
            // The args fill the template's placeholders; for example, "Item {0} saved" with 5
            // gives "Item 5 saved".
            _logger.Value.Log(MapLogLevel(level), message, args);
        }

        public void Log<T1>(LogLevel level, string message, T1 arg1)
        {
            // The generic overloads pass typed arguments on to NLog's matching generic overloads
            // instead of building a params array.
            _logger.Value.Log(MapLogLevel(level), message, arg1);
        }

        public void Log<T1, T2>(LogLevel level, string message, T1 arg1, T2 arg2)
        {
            _logger.Value.Log(MapLogLevel(level), message, arg1, arg2);
        }

        public void Log<T1, T2, T3>(LogLevel level, string message, T1 arg1, T2 arg2, T3 arg3)
        {
            _logger.Value.Log(MapLogLevel(level), message, arg1, arg2, arg3);
        }

        public void Info(string message)
        {
            // Info, Warn, Trace and Debug follow the same overload pattern and write at a fixed
            // level without any mapping.
            _logger.Value.Info(message);
        }

        public void Info(string message, params object[] args)
        {
            _logger.Value.Info(message, args);
        }

        public void Info<T1>(string message, T1 arg1)
        {
            _logger.Value.Info(message, arg1);
        }

        public void Info<T1, T2>(string message, T1 arg1, T2 arg2)
        {
            _logger.Value.Info(message, arg1, arg2);
        }

        public void Info<T1, T2, T3>(string message, T1 arg1, T2 arg2, T3 arg3)
        {
            _logger.Value.Info(message, arg1, arg2, arg3);
        }

        public void Warn(string message)
        {
            _logger.Value.Warn(message);
        }

        public void Warn(string message, params object[] args)
        {
            _logger.Value.Warn(message, args);
        }

        public void Warn<T1>(string message, T1 arg1)
        {
            _logger.Value.Warn(message, arg1);
        }

        public void Warn<T1, T2>(string message, T1 arg1, T2 arg2)
        {
            _logger.Value.Warn(message, arg1, arg2);
        }

        public void Warn<T1, T2, T3>(string message, T1 arg1, T2 arg2, T3 arg3)
        {
            _logger.Value.Warn(message, arg1, arg2, arg3);
        }

        public void Warn(string message, Exception exception)
        {
            // The message and exception are swapped into NLog's exception-first order.
            _logger.Value.Warn(exception, message);
        }

        public void Warn(string message, Exception exception, params object[] args)
        {
            // The args format the message, and the exception is attached to the event separately.
            _logger.Value.Warn(exception, message, args);
        }

        public void Trace(string message)
        {
            _logger.Value.Trace(message);
        }

        public void Trace(string message, params object[] args)
        {
            _logger.Value.Trace(message, args);
        }

        public void Trace<T1>(string message, T1 arg1)
        {
            _logger.Value.Trace(message, arg1);
        }

        public void Trace<T1, T2>(string message, T1 arg1, T2 arg2)
        {
            _logger.Value.Trace(message, arg1, arg2);
        }

        public void Trace<T1, T2, T3>(string message, T1 arg1, T2 arg2, T3 arg3)
        {
            _logger.Value.Trace(message, arg1, arg2, arg3);
        }

        public void Trace(string message, Exception exception)
        {
            // In the layouts LogConfigBuilder uses, the exception is rendered by
            // ${sanitized-exception}, with account names masked.
            _logger.Value.Trace(exception, message);
        }

        public void Trace(string message, Exception exception, params object[] args)
        {
            _logger.Value.Trace(exception, message, args);
        }


        public void Debug(string message)
        {
            _logger.Value.Debug(message);
        }

        public void Debug(string message, params object[] args)
        {
            _logger.Value.Debug(message, args);
        }

        public void Debug<T1>(string message, T1 arg1)
        {
            _logger.Value.Debug(message, arg1);
        }

        public void Debug<T1, T2>(string message, T1 arg1, T2 arg2)
        {
            _logger.Value.Debug(message, arg1, arg2);
        }

        public void Debug<T1, T2, T3>(string message, T1 arg1, T2 arg2, T3 arg3)
        {
            _logger.Value.Debug(message, arg1, arg2, arg3);
        }

        public void Debug(string message, Exception exception)
        {
            _logger.Value.Debug(exception, message);
        }

        public void Debug(string message, Exception exception, params object[] args)
        {
            _logger.Value.Debug(exception, message, args);
        }

        public void Error(string message)
        {
            // Error has no generic overloads, so a single argument goes through the params array.
            _logger.Value.Error(message);
        }

        public void Error(string message, params object[] args)
        {
            _logger.Value.Error(message, args);
        }

        public void Error(string message, Exception exception)
        {
            // Same swap as Warn; the exception is attached to the event, not formatted into the
            // message.
            _logger.Value.Error(exception, message);
        }

        public void Error(string message, Exception exception, params object[] args)
        {
            _logger.Value.Error(exception, message, args);
        }

        public void Error(Exception exception)
        {
            // Logs the exception with no message text.
            _logger.Value.Error(exception);
        }

        public void Fatal(string message)
        {
            _logger.Value.Fatal(message);
        }

        public void Fatal(string message, params object[] args)
        {
            _logger.Value.Fatal(message, args);
        }

        public void Fatal(Exception exception, string message, params object[] args)
        {
            // Unlike the other levels, Fatal takes the exception before the message.
            _logger.Value.Fatal(exception, message, args);
        }

        /// <summary>
        /// Each check forces the lazy lookup if no log call has happened yet.
        /// </summary>
        public bool IsTraceEnabled() => _logger.Value.IsTraceEnabled;
        public bool IsDebugEnabled() => _logger.Value.IsDebugEnabled;
        public bool IsInfoEnabled() => _logger.Value.IsInfoEnabled;
        public bool IsWarnEnabled() => _logger.Value.IsWarnEnabled;
        public bool IsErrorEnabled() => _logger.Value.IsErrorEnabled;
        public bool IsFatalEnabled() => _logger.Value.IsFatalEnabled;

        /// <summary>
        /// Verbose is the only level with a different name, mapping to NLog Trace; a rule set to
        /// Verbose therefore passes Trace and everything above it.
        /// </summary>
        internal static NLogLevel MapLogLevel(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.Debug:
                    return NLogLevel.Debug;
                case LogLevel.Verbose:
                    return NLogLevel.Trace;
                case LogLevel.Info:
                    return NLogLevel.Info;
                case LogLevel.Warn:
                    return NLogLevel.Warn;
                case LogLevel.Error:
                    return NLogLevel.Error;
                case LogLevel.Fatal:
                    return NLogLevel.Fatal;
                default:
                    // Any value outside the six cases, such as a cast integer, throws instead of
                    // falling back to a default.
                    throw new ArgumentOutOfRangeException(nameof(level), level, null);
            }
        }
    }
}
