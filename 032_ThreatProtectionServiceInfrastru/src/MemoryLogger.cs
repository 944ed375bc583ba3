/*
 * Reads the current process's private memory in bytes through the injected retriever, converts it
 * to whole megabytes, and reports it to the analytics logger as "RAM MB". If the read throws, the
 * error goes to the NLog logger and crash reporting instead, and no analytics value is sent for
 * that call.
 */
using System;
using FendaTo.ThreatProtectionApp.Interfaces;
using NLog;
using ThreatProtectionService.Core.Interfaces.CrashReporting;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure
{
    public class MemoryLogger : IMemoryLogger
    {
        private readonly ICurrentProcessMemoryRetriever _memoryRetriever;
        private readonly ILogger _logger;
        private readonly ICrashReporting _crashReporting;
        private readonly IAnalyticsLogger _analyticsLogger;

        public MemoryLogger(ICurrentProcessMemoryRetriever memoryRetriever, ILogger logger, ICrashReporting crashReporting, 
                            IAnalyticsLogger analyticsLogger)
        {
            _memoryRetriever = memoryRetriever;
            _logger = logger;
            _crashReporting = crashReporting;
            _analyticsLogger = analyticsLogger;
        }

        public void LogMemory()
        {
            long memoryBytes;
            try
            {
                memoryBytes = _memoryRetriever.GetProcessPrivateMemorySize();
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Failed to retrieve Threat Protection process memory");
                // Crash reporting may be null; the null-conditional call then skips sending, and
                // the error is still logged.
                _crashReporting?.SendException(exception);
                // Returning here means a failed read records nothing in analytics, rather than a
                // zero.
                return;
            }

            _analyticsLogger.LogIntegerValueWithMessage(ConvertToMB(memoryBytes), "RAM MB");
        }

        private static int ConvertToMB(long valueInBytes)
        {
            // Divides by 1024×1024 and rounds to the nearest megabyte, with midpoints going to
            // even; for example, 157,286,400 bytes gives 150.
            return (int) Math.Round(valueInBytes / 1048576.0);
        }
    }
}
