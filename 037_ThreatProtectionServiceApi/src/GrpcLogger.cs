/*
 * Routes gRPC's own logging into an NLog logger, so gRPC core messages land in the service's log.
 * Each level forwards to the matching NLog method. The format overloads expand their arguments
 * with string.Format before forwarding.
 */
using System;
using Grpc.Core.Logging;
using NLog;

using ILogger = NLog.ILogger;

namespace ThreatProtectionService.Api
{
    public class GrpcLogger : Grpc.Core.Logging.ILogger
    {
        private readonly ILogger _logger;

        public GrpcLogger(ILogger logger)
        {
            _logger = logger;
        }
        
        /// <summary>
        /// T is ignored and the same instance is returned, so every gRPC component logs through one
        /// NLog logger with no per-type logger name.
        /// </summary>
        public Grpc.Core.Logging.ILogger ForType<T>()
        {
            return this;
        }

        public void Debug(string message)
        {
            _logger.Debug(message);
        }

        public void Debug(string format, params object[] formatArgs)
        {
            _logger.Debug(string.Format(format, formatArgs));
        }

        public void Info(string message)
        {
            // Messages containing either timer source path are dropped. Only this single-string
            // overload filters, so a formatted Info call that produces the same text is still
            // logged.
            if (message.Contains("iomgr\\timer_generic") || message.Contains("iomgr\\timer_manager"))
            {
                return;
            }
            _logger.Info(message);
        }

        public void Info(string format, params object[] formatArgs)
        {
            _logger.Info(string.Format(format, formatArgs));
        }

        public void Warning(string message)
        {
            _logger.Warn(message);
        }

        public void Warning(string format, params object[] formatArgs)
        {
            _logger.Warn(string.Format(format, formatArgs));
        }

        public void Warning(Exception exception, string message)
        {
            _logger.Warn(exception, message);
        }

        public void Error(string message)
        {
            _logger.Error(message);
        }

        public void Error(string format, params object[] formatArgs)
        {
            _logger.Error(string.Format(format, formatArgs));
        }

        public void Error(Exception exception, string message)
        {
            _logger.Error(exception, message);
        }
    }
}
