/*
 * Wraps another step executor, times each step, and logs a report warning when a step runs at or
 * past a threshold. The threshold is chosen by the generic type argument, which is the handler
 * interface the step executor was built for; any interface not listed gets 500 ms.
 */
using System.Diagnostics;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Parallel;
using LorbeRel.Startup.Executors;
using IOnUserChange = LorbeRel.Core.Interfaces.Startup.IOnUserChange;

namespace LorbeRel.Startup.Logging
{
    public class AbnormalTimeLoggingStepThreadExecutor : IStepThreadExecutor
    {
        private static readonly double _defaultLoggingThreshold = TimeSpan.FromMilliseconds(500).TotalMilliseconds;

        /// <summary>
        /// Longer limits for phases that are allowed to be slow: 1 s for IAfterStartup, 10 s for
        /// user and user-status changes, and 5 s for IOnServiceStatusChange.
        /// </summary>
        private static readonly IDictionary<Type, double> _thresholdsByType = new Dictionary<Type, double>
        {
            { typeof(IAfterStartup), TimeSpan.FromSeconds(1).TotalMilliseconds },
            { typeof(IOnUserChange), TimeSpan.FromSeconds(10).TotalMilliseconds },
            { typeof(IOnUserStatusChange), TimeSpan.FromSeconds(10).TotalMilliseconds },
            { typeof(IOnServiceStatusChange), TimeSpan.FromSeconds(5).TotalMilliseconds },
        };

        private readonly IStepThreadExecutor _decorated;
        private readonly ILogger<AbnormalTimeLoggingStepThreadExecutor> _logger;

        public AbnormalTimeLoggingStepThreadExecutor(
            IStepThreadExecutor decorated,
            ILogger<AbnormalTimeLoggingStepThreadExecutor> logger)
        {
            _decorated = decorated;
            _logger = logger;
        }

        public async Task ExecuteOnThreadPoolThread<T>(
            T step,
            Func<T, CancellationToken, Task> stepExecutionFunction,
            CancellationToken token)
        {
            var stopwatch = Stopwatch.StartNew();

            // If the step throws, the exception leaves here, so failed steps are never checked
            // against the threshold.
            await _decorated.ExecuteOnThreadPoolThread(step, stepExecutionFunction, token)
                .ConfigureAwait(false);

            stopwatch.Stop();

            LogIfTimeExceeded(step, stopwatch);
        }

        public async Task ExecuteOnThread<T>(
            T step,
            Func<T, CancellationToken, Task> stepExecutionFunction,
            BackgroundThreadType? backgroundThreadType,
            CancellationToken token)
        {
            var stopwatch = Stopwatch.StartNew();

            await _decorated
                .ExecuteOnThread(step, stepExecutionFunction, backgroundThreadType, token)
                .ConfigureAwait(false);

            stopwatch.Stop();

            LogIfTimeExceeded(step, stopwatch);
        }

        private void LogIfTimeExceeded<T>(T step, Stopwatch stopwatch)
        {
            // Looked up by typeof(T), not the concrete handler type: an IOnUserChange step taking
            // 7000 ms stays under its 10000 ms limit, while an IAfterStartup step taking 1200 ms
            // exceeds 1000 ms and is logged.
            var serviceType = typeof(T);

            var timeThreshold = _defaultLoggingThreshold;
            if (_thresholdsByType.TryGetValue(serviceType, out var threshold))
            {
                timeThreshold = threshold;
            }

            // The comparison is >=, so a step taking exactly its threshold, for example 500 ms by
            // default, is logged.
            if (stopwatch.ElapsedMilliseconds >= timeThreshold)
            {
                _logger.LogWarningForReport("Execution of {Step}.{StepName} took longer than expected; Exact time {Time}ms",
                    typeof(T).Name, step.GetType().Name, stopwatch.ElapsedMilliseconds);
            }
        }
    }
}
