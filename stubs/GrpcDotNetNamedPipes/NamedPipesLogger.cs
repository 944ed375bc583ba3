// Stand-in for the logging hook of the named-pipe gRPC transport (GrpcDotNetNamedPipes is not
// served by NuGet): messages at or above the set level go to the callback.
using System;

namespace Melranex.Grpc.NamedPipes.Logging
{
    public enum LogLevel
    {
        Trace,
        Debug,
        Information,
        Warning,
        Error,
        Critical
    }

    public static class NamedPipesLogger
    {
        private static Action<string, LogLevel, Exception> _callback;
        private static LogLevel _level = LogLevel.Warning;

        public static void Setup(Action<string, LogLevel, Exception> callback, LogLevel level)
        {
            _callback = callback;
            _level = level;
        }

        internal static void Log(LogLevel level, string message, Exception exception = null)
        {
            if (level >= _level)
            {
                _callback?.Invoke(message, level, exception);
            }
        }
    }
}
