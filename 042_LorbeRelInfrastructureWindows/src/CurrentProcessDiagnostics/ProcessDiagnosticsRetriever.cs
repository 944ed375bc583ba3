/*
 * Reports CPU usage and private memory for the current process. The CPU percentage comes from a
 * shared "Process" performance counter, which is created once for the process name. The memory
 * figure reads a fresh Process object on each call.
 */
using System;
using System.Diagnostics;
using LorbeRel.Core.Interfaces.CurrentProcessMonitoring;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Infrastructure.Windows.CurrentProcessDiagnostics
{
    public class ProcessDiagnosticsRetriever : IProcessDiagnosticsRetriever
    {
        /// <summary>
        /// The static initializer reads ProcessName while the class is being set up. The
        /// _processName field has no initializer, so that first read takes the name from the
        /// current process.
        /// </summary>
        private static readonly PerformanceCounter _totalCurrentProcessCpuUsage = new PerformanceCounter(
            "Process",
            "% Processor Time",
            ProcessName);
        private static readonly int _coreCount = Environment.ProcessorCount;
        private static string _processName;

        private static string ProcessName
        {
            get
            {
                if (_processName == null)
                {
                    using (var currentProcess = Process.GetCurrentProcess())
                    {
                        _processName = currentProcess.ProcessName;
                    }
                }
                return _processName;
            }
        }

        public int GetCurrentProcessCpuUsagePercentage()
        {
            // The per-process counter adds up time across all cores, so it can go above 100. For
            // example, 200 on 4 cores gives 50. The first NextValue on a new counter returns 0,
            // because it has only one sample.
            return RoundToInteger(_totalCurrentProcessCpuUsage.NextValue() / _coreCount);
        }

        public int GetCurrentProcessPrivateMemoryMB()
        {
            using (var process = Process.GetCurrentProcess())
            {
                // The byte count is divided by 1048576. For example, 157286400 bytes becomes
                // 150.0, which rounds to 150.
                return RoundToInteger(process.PrivateMemorySize64 / (1024.0 * 1024.0)); // MB = MiB                 
            }
        }

        private static int RoundToInteger(double valueInDouble)
        {
            // Math.Round uses banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4.
            return (int)Math.Round(valueInDouble);
        }
    }
}
