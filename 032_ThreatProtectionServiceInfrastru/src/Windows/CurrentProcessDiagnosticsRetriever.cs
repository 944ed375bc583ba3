/*
 * Reads CPU and memory figures for the current process. CPU comes from a "% Processor Time"
 * performance counter created on first use and kept in a static field shared by all instances. The
 * counter's value is divided by the core count to give a 0–100 style percentage. If reading the
 * counter fails, it is disposed and rebuilt on the next call, and -1 is returned. Memory is the
 * process's private bytes in megabytes.
 */
using System.Diagnostics;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.Windows;

public class CurrentProcessDiagnosticsRetriever : ICurrentProcessDiagnosticsRetriever
{
    /// <summary>
    /// The counter reports usage summed over cores, so it is divided by this to scale into a single
    /// percentage.
    /// </summary>
    private static readonly int _coreCount = Environment.ProcessorCount;
    private static PerformanceCounter? _totalCurrentProcessCpuUsage;
    /// <summary>
    /// Cached after the first lookup, because the counter instance is identified by process name.
    /// </summary>
    private static string? _processName;

    private static string ProcessName
    {
        get
        {
            if (_processName is not null)
            {
                return _processName;
            }

            using var process = Process.GetCurrentProcess();
            _processName = process.ProcessName;
            return _processName;
        }
    }

    public int GetCpuUsagePercentage()
    {
        try
        {
            _totalCurrentProcessCpuUsage ??= new PerformanceCounter(
                "Process",
                "% Processor Time",
                ProcessName);
            // Example: a reading of 200 on 8 cores gives 200 / 8 = 25. A newly created counter's
            // first NextValue returns 0, so the first call after creation reports 0.
            return RoundToInteger(_totalCurrentProcessCpuUsage.NextValue() / _coreCount);
        }
        catch (Exception)
        {
            if (_totalCurrentProcessCpuUsage is not null)
            {
                DisposeCurrentProcessCpuUsage();
            }
        }

        // -1 marks a failed reading; callers treat values of zero or below as no data.
        return -1;
    }

    public int GetPrivateMemorySize()
    {
        using var process = Process.GetCurrentProcess();
        // Example: 157,286,400 bytes / 1,048,576 = 150 MB.
        return RoundToInteger(process.PrivateMemorySize64 / (double)(1024 * 1024));
    }

    private static int RoundToInteger(double valueInDouble) =>
        (int)Math.Round(valueInDouble);

    /// <summary>
    /// Nulling the field lets the next GetCpuUsagePercentage call create a fresh counter.
    /// </summary>
    private static void DisposeCurrentProcessCpuUsage()
    {
        _totalCurrentProcessCpuUsage?.Close();
        _totalCurrentProcessCpuUsage?.Dispose();
        _totalCurrentProcessCpuUsage = null;
    }
}
