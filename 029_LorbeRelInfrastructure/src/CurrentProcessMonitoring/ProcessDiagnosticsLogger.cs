/*
 * Collects process diagnostics and sends them out. GetLowLevelMemoryUsage gathers the readings and
 * MonitorDiagnostics logs the stats and sends them as an analytics payload. The CPU reading shares
 * state across calls: the constructor records the first baseline and each reading replaces it.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using FendaTo.Core.Interfaces;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces;

namespace LorbeRel.Infrastructure.CurrentProcessMonitoring;

/// <summary>
/// Takes a snapshot of the app process (private memory, CPU since the previous snapshot, GC heap,
/// default native heap and loaded native libraries), logs it and sends it as the
/// app_process_diagnostics developer event. Each part is read on its own, so one failing reading
/// leaves the others in place.
/// </summary>
public class ProcessDiagnosticsLogger : IProcessDiagnosticLogger
{
    /// <summary>
    /// 1024 * 1024 = 1048576 bytes, used to turn private memory bytes into whole megabytes.
    /// </summary>
    private const int BytesInMegabyte = 1024 * 1024;

    private readonly IGcMemoryUsageProvider _gcMemoryUsageProvider;
    private readonly INativeLibrariesCollector _nativeLibrariesCollector;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly ILogger<ProcessDiagnosticsLogger> _logger;
    private readonly object _cpuLock = new();
    private TimeSpan _lastProcessorTime;
    /// <summary>
    /// Baseline for the next CPU reading, always updated together with _lastProcessorTime under
    /// _cpuLock.
    /// </summary>
    private DateTime _lastCpuReadingUtc;

    public ProcessDiagnosticsLogger(
        IGcMemoryUsageProvider gcMemoryUsageProvider,
        INativeLibrariesCollector nativeLibrariesCollector,
        IDeveloperAnalytics developerAnalytics,
        ILogger<ProcessDiagnosticsLogger> logger)
    {
        _gcMemoryUsageProvider = gcMemoryUsageProvider;
        _nativeLibrariesCollector = nativeLibrariesCollector;
        _developerAnalytics = developerAnalytics;
        _logger = logger;

        // The baseline is taken here, so the first reading covers the time since construction.
        using var process = Process.GetCurrentProcess();
        _lastProcessorTime = process.TotalProcessorTime;
        _lastCpuReadingUtc = DateTime.UtcNow;
    }

    public async Task MonitorDiagnostics(CancellationToken ct)
    {
        ct.ThrowIfCancellationRequested();

        var stats = await GetLowLevelMemoryUsage().ConfigureAwait(false);
        // Checked again after collecting, so a cancellation during collection skips both the log
        // entry and the analytics event.
        ct.ThrowIfCancellationRequested();

        _logger.LogInformation(
            "Process diagnostics: private {PrivateMb} MB, CPU {Cpu} %, GC live {GcLiveMb} MB, GC total {GcTotalMb} MB, native heap {NativeHeapKb} KB",
            stats.PrivateMemoryUsageInMb, stats.CpuUsage, stats.GcLiveUsageMb, stats.GcTotalUsageMb, stats.NativeMemoryUsageInKb);

        _developerAnalytics.SendDeveloperAnalyticsEvent(stats.ToPayload(), ProcessMemoryStatsPayload.EventName);
    }

    public async Task<ProcessMemoryStats> GetLowLevelMemoryUsage()
    {
        var privateMemoryMb = Read(() =>
        {
            using var process = Process.GetCurrentProcess();
            // Integer division rounds down, so 1.9 MB reads as 1.
            return (int)(process.PrivateMemorySize64 / BytesInMegabyte);
        }, "private memory");

        // When the tracker returns null the reading becomes 0, not -1; only an exception gives -1.
        var nativeHeapKb = Read(() => (int)((Win32HeapTracker.GetDefaultNativeHeapAllocatedBytes() ?? 0) / 1024), "native heap");

        System.Collections.Generic.SortedDictionary<string, long>? nativeLibraries = null;
        try
        {
            nativeLibraries = await _nativeLibrariesCollector.CollectNativeLibraries().ConfigureAwait(false);
        }
        catch (Exception e) when (e is not OutOfMemoryException)
        {
            _logger.LogWarning(e, "Failed to collect the native libraries");
        }

        return new ProcessMemoryStats(
            privateMemoryMb,
            Read(GetCpuUsageSinceLastReading, "CPU usage"),
            Read(_gcMemoryUsageProvider.GetLiveUsageInMegabytes, "GC live usage"),
            Read(_gcMemoryUsageProvider.GetHeapSizeInMegabytes, "GC heap size"),
            nativeHeapKb,
            nativeLibraries);
    }

    /// <summary>
    /// Share of all cores the process used since the previous reading, 0 to 100.
    /// </summary>
    private int GetCpuUsageSinceLastReading()
    {
        using var process = Process.GetCurrentProcess();
        var processorTime = process.TotalProcessorTime;
        var now = DateTime.UtcNow;

        // The lock keeps the delta computation and the baseline update together, so concurrent
        // readings can't both measure against the same baseline.
        lock (_cpuLock)
        {
            var elapsed = now - _lastCpuReadingUtc;
            var used = processorTime - _lastProcessorTime;
            _lastProcessorTime = processorTime;
            _lastCpuReadingUtc = now;

            // A zero or negative interval, such as two readings at the same clock value or a clock
            // set back, reports 0 to avoid dividing by zero.
            if (elapsed <= TimeSpan.Zero)
            {
                return 0;
            }

            // For example, 1000 ms of CPU time over 2000 ms on 4 cores gives 1000 / (2000 * 4) *
            // 100 = 12.5, reported as 12.
            var percentage = used.TotalMilliseconds / (elapsed.TotalMilliseconds * Environment.ProcessorCount) * 100;
            return (int)Math.Clamp(percentage, 0, 100);
        }
    }

    private int Read(Func<int> reading, string name)
    {
        try
        {
            return reading();
        }
        catch (Exception e) when (e is not OutOfMemoryException)
        {
            _logger.LogWarning(e, "Failed to read the process {Reading}", name);
            // A failed reading shows up as -1 in the stats, so readers of the payload must treat
            // negative values as missing.
            return -1;
        }
    }
}
