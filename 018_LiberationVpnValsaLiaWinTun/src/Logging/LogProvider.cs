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

namespace Liberation.Vpn.ValsaLia.WinTun.Logging
{
    using System.Diagnostics;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Hands out loggers that write through the provider the host sets; until one is set,
    /// messages are dropped.
    /// </summary>
    public static class LogProvider
    {
        private static ILogProvider _currentLogProvider;

        public static void SetCurrentLogProvider(ILogProvider logProvider)
        {
            _currentLogProvider = logProvider;
        }

        /// <summary>
        /// Names the logger after the class whose code calls this, e.g. from a field initializer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ILog GetCurrentClassLogger()
        {
            var declaringType = new StackFrame(1, false).GetMethod()?.DeclaringType;
            return GetLogger(declaringType?.FullName ?? nameof(LogProvider));
        }

        internal static ILog GetLogger(string name) => new LoggerExecutionWrapper(name);

        /// <summary>
        /// Looks the provider up on every call, so loggers made before it was set still reach it.
        /// </summary>
        private sealed class LoggerExecutionWrapper : ILog
        {
            private readonly string _name;

            public LoggerExecutionWrapper(string name)
            {
                _name = name;
            }

            public bool Log(LogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters)
            {
                var logger = _currentLogProvider?.GetLogger(_name);
                return logger != null && logger(logLevel, messageFunc, exception, formatParameters);
            }
        }
    }

    internal static class LogExtensions
    {
        public static void Info(this ILog logger, string message) => logger.Log(LogLevel.Info, () => message);

        public static void Error(this ILog logger, string message) => logger.Log(LogLevel.Error, () => message);

        public static void ErrorException(this ILog logger, string message, Exception exception) =>
            logger.Log(LogLevel.Error, () => message, exception);
    }
}
