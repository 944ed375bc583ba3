using System.Diagnostics;

namespace Liberation.Vpn.OpenVpn.Logging
{
    internal interface ILog
    {
        void Info(string message);
        void Trace(string message);
        bool IsTraceEnabled();
    }

    /// <summary>
    /// Loggers over NLog, named after the class that asks for them; the host's NLog setup decides
    /// where the lines go.
    /// </summary>
    internal static class LogProvider
    {
        public static ILog GetCurrentClassLogger()
        {
            var caller = new StackFrame(1, false).GetMethod()?.DeclaringType;
            return new NLogLog(NLog.LogManager.GetLogger(caller?.FullName ?? "Liberation.Vpn.OpenVpn"));
        }

        private sealed class NLogLog : ILog
        {
            private readonly NLog.Logger _logger;

            public NLogLog(NLog.Logger logger) => _logger = logger;

            public void Info(string message) => _logger.Info(message);

            public void Trace(string message) => _logger.Trace(message);

            public bool IsTraceEnabled() => _logger.IsTraceEnabled;
        }
    }
}
