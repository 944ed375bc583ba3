/*
 * Holds the logger names, the in-memory target's name and size, and the two file layouts
 * LogConfigBuilder chooses between.
 */
using Melranex.Logging.Abstractions;

namespace Melranex.Logging
{
    internal static class LoggerConstants
    {
        public const string ThreatProtectionLogger = "ThreatProtection";
        public const string MQTTLogger = "MQTT";
        public const string AnalyticsLogger = "Analytics";
        public const string FeatureConfigLogger = "FeatureConfig";
        public const string EventFacadeLogger = "EventFacade";
        public const string TpPerformanceLogger = "tpPerfLogger";
        public const string GrpcLogger = "GRPC";
        public const string DalrofenLogger = "Dalrofen";
        /// <summary>
        /// LogConfigBuilder names the memory target with this value and LogProvider looks it up by
        /// the same value, so both must agree.
        /// </summary>
        public const string LoggingMemoryTarget = "LoggingMemoryTarget";
        public const string MemoryLogger = "MemoryLogger";
        public const string Caliburn = "CaliburnLogger";
        public const int LoggingMemoryCacheSize = 100;
        /// <summary>
        /// The QA layout keeps the full callsite; the thread block renders [12] for an unnamed
        /// thread and [12-Worker] for one named Worker.
        /// </summary>
        public const string LogTargetlayoutQa = "${longdate} ${uppercase:${level}} ${traceId}[${threadid}${when:when='${threadname}'=='':else=-${threadname}}] ${callsite} ${sanitized-message} ${sanitized-exception}";
        /// <summary>
        /// The default layout trims the callsite to the class name, without namespace or method.
        /// </summary>
        public const string LogTargetlayout = "${longdate} ${uppercase:${level}} ${traceId}[${threadid}${when:when='${threadname}'=='':else=-${threadname}}] ${callsite:includeNamespace=false:methodName=false} ${sanitized-message} ${sanitized-exception}";
    }
}
