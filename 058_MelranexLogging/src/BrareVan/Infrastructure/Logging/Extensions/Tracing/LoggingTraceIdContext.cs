namespace BrareVan.Infrastructure.Logging.Extensions.Tracing
{
    /// <summary>
    /// The same trace id as Melranex.Logging.Tracing.LoggingTraceIdContext, which the ${traceId}
    /// layout renderer prints.
    /// </summary>
    public static class LoggingTraceIdContext
    {
        public static void ForceSet() => Melranex.Logging.Tracing.LoggingTraceIdContext.ForceSet();

        public static void Clear() => Melranex.Logging.Tracing.LoggingTraceIdContext.Clear();
    }
}
