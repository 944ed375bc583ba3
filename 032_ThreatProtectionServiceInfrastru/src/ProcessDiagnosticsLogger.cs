/*
 * Samples the current process's private memory and CPU usage through the retriever and sends each
 * reading as a developer analytics event. The memory reading is taken first, then the CPU reading,
 * and each is handled independently. A failure in either is logged and skips only that event, so
 * MonitorDiagnostics itself does not throw for retrieval errors.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using FendaTo.Core.Interfaces;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure;

public class ProcessDiagnosticsLogger : IProcessDiagnosticsLogger
{
    private readonly ICurrentProcessDiagnosticsRetriever _diagnosticsRetriever;
    private readonly ILogger<ProcessDiagnosticsLogger> _logger;
    private readonly IDeveloperAnalytics _developerAnalytics;

    public ProcessDiagnosticsLogger(
        ICurrentProcessDiagnosticsRetriever diagnosticsRetriever,
        ILogger<ProcessDiagnosticsLogger> logger,
        IDeveloperAnalytics developerAnalytics)
    {
        _diagnosticsRetriever = diagnosticsRetriever;
        _logger = logger;
        _developerAnalytics = developerAnalytics;
    }

    public void MonitorDiagnostics()
    {
        LogMemory();
        LogCpu();
    }

    private void LogMemory()
    {
        int memorySizeInMb;
        try
        {
            // Value is in whole megabytes, rounded by the retriever.
            memorySizeInMb = _diagnosticsRetriever.GetPrivateMemorySize();
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, "Failed to retrieve Threat Protection process memory");
            return;
        }

        _developerAnalytics.SendDeveloperAnalyticsEvent("tp_memory_mb", LogLevel.Information, memorySizeInMb);
    }

    private void LogCpu()
    {
        int cpuUsagePercentage;
        try
        {
            cpuUsagePercentage = _diagnosticsRetriever.GetCpuUsagePercentage();
        }
        catch (Exception)
        {
            // Unlike the memory path, the exception itself is not passed to the log, so only this
            // message is recorded.
            _logger.LogError("Failed to retrieve Threat Protection process CPU percentage");
            return;
        }

        // CurrentProcessDiagnosticsRetriever returns -1 rather than throwing when its counter
        // fails, so that case and zero readings are dropped here instead of by the catch.
        if (cpuUsagePercentage > 0)
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent(
                "tp_cpu_percentage", LogLevel.Information, cpuUsagePercentage);
        }
    }
}
