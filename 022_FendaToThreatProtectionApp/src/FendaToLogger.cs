using FendaTo.ThreatProtectionApp.Interfaces;
using NLog;
using NLog.Targets;

namespace FendaTo.ThreatProtectionApp
{
    /// <summary>
    /// NLog target that forwards log entries to the analytics logger: Error and Fatal as errors,
    /// anything lower as warnings.
    /// </summary>
    public sealed class FendaToLogger : TargetWithLayout
    {
        private readonly IAnalyticsLogger _analyticsLogger;

        public FendaToLogger(IAnalyticsLogger analyticsLogger)
        {
            _analyticsLogger = analyticsLogger;
        }

        protected override void Write(LogEventInfo logEvent)
        {
            var message = RenderLogEvent(Layout, logEvent);
            if (logEvent.Level >= LogLevel.Error)
            {
                _analyticsLogger.LogLevelError(0, message);
            }
            else
            {
                _analyticsLogger.LogLevelWarning(0, message);
            }
        }
    }
}
