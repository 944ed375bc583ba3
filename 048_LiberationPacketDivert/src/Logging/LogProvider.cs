using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Liberation.PacketDivert.Logging
{
    /// <summary>
    /// Hands out loggers that write through the provider set by the host; until one is set (or
    /// when it is cleared) every message is dropped.
    /// </summary>
    public static class LogProvider
    {
        private static ILogProvider _currentLogProvider;

        public static void SetCurrentLogProvider(ILogProvider logProvider) => _currentLogProvider = logProvider;

        /// <summary>
        /// Names the logger after the class that calls this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ILog GetCurrentClassLogger()
        {
            var declaringType = new StackFrame(1, false).GetMethod()?.DeclaringType;
            return GetLogger(declaringType?.FullName ?? nameof(LogProvider));
        }

        public static ILog GetLogger(string name) => new ProviderLog(name);

        /// <summary>
        /// Looks the provider up on every call, so loggers made before the host sets it still
        /// write once it is set.
        /// </summary>
        private sealed class ProviderLog : ILog
        {
            private readonly string _name;

            public ProviderLog(string name) => _name = name;

            public bool Log(LogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters)
            {
                var provider = _currentLogProvider;
                return provider != null && provider.GetLogger(_name)(logLevel, messageFunc, exception, formatParameters);
            }
        }
    }

    public static class LogExtensions
    {
        public static void Debug(this ILog logger, string message) => logger.Log(LogLevel.Debug, () => message);

        public static void Info(this ILog logger, string message) => logger.Log(LogLevel.Info, () => message);

        public static void ErrorException(this ILog logger, string message, Exception exception) => logger.Log(LogLevel.Error, () => message, exception);
    }
}
