using System;
using System.IO;
using Melranex.Common.Logging.Interfaces;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace Melranex.Common.Logging
{
    /// <summary>
    /// Writes to files in logPath named by an NLog layout such as "updater-${shortdate}.log", with
    /// its own LogFactory so the process's NLog setup is left alone.
    /// </summary>
    public class LogService : ILogService
    {
        private readonly Logger _logger;

        public LogService(string logPath, string fileNameFormat)
        {
            var config = new LoggingConfiguration();
            var file = new FileTarget("file") { FileName = Path.Combine(logPath, fileNameFormat) };
            config.AddRule(LogLevel.Trace, LogLevel.Fatal, file);
            _logger = new LogFactory { Configuration = config }.GetLogger("Updater");
        }

        public void Fatal(Exception ex, string message = null) => _logger.Fatal(ex, message ?? string.Empty);

        public void Error(string message, Exception ex = null) => _logger.Error(ex, message);

        public void Warning(string message, Exception ex = null) => _logger.Warn(ex, message);

        public void Info(string message) => _logger.Info(message);

        public void Debug(string message) => _logger.Debug(message);

        public void Trace(string message) => _logger.Trace(message);
    }
}
