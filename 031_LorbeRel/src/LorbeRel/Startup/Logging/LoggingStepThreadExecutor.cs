/*
 * Wraps another step executor with debug logging. Each step runs inside a logging scope that holds
 * the handler type name and the UTC start time. One debug line is written before the step starts,
 * and a second one, with the elapsed milliseconds, after it finishes.
 */
using System.Diagnostics;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Models.Parallel;
using LorbeRel.Startup.Executors;

namespace LorbeRel.Startup.Logging
{
    public class LoggingStepThreadExecutor : IStepThreadExecutor
    {
        private readonly IStepThreadExecutor _decorated;
        private readonly ILogger<LoggingStepThreadExecutor> _logger;

        public LoggingStepThreadExecutor(IStepThreadExecutor decorated, ILogger<LoggingStepThreadExecutor> logger)
        {
            _decorated = decorated;
            _logger = logger;
        }

        public async Task ExecuteOnThreadPoolThread<T>(T step,
            Func<T, CancellationToken, Task> stepExecutionFunction,
            CancellationToken token)
        {
            // The scope is held until the method completes, including the awaited step, and is
            // disposed even if the step throws.
            using var _ = BeginLoggingScope(step);

            // step must be non-null, since GetType is called on it here and in the scope.
            _logger.LogDebug("Executing {StepType}.{StepName}", typeof(T).Name, step.GetType().Name);

            var st = Stopwatch.StartNew();

            await _decorated.ExecuteOnThreadPoolThread(step, stepExecutionFunction, token)
                .ConfigureAwait(false);

            // A throwing step skips this line, so only completed steps get a Finished line.
            st.Stop();
            _logger.LogDebug("Finished {StepType}.{StepName}. Took {Ms}ms",
                typeof(T).Name, step.GetType().Name, st.ElapsedMilliseconds);
        }

        public async Task ExecuteOnThread<T>(T step,
            Func<T, CancellationToken, Task> stepExecutionFunction,
            BackgroundThreadType? backgroundThreadType,
            CancellationToken token)
        {
            using var _ = BeginLoggingScope(step);

            _logger.LogDebug("Executing {StepType}.{StepName}", typeof(T).Name, step.GetType().Name);

            var st = Stopwatch.StartNew();

            await _decorated.ExecuteOnThread(step, stepExecutionFunction, backgroundThreadType, token)
                .ConfigureAwait(false);

            st.Stop();
            _logger.LogDebug("Finished {StepType}.{StepName}. Took {Ms}ms",
                typeof(T).Name, step.GetType().Name, st.ElapsedMilliseconds);
        }

        private IDisposable BeginLoggingScope<T>(T step)
        {
            // The start time records when this decorator was entered, which can come before the
            // step actually starts on its thread.
            var scope = new Dictionary<string, object>
            {
                { "StartupStep.Handler", step.GetType().Name },
                { "StartupStep.HandlerStartTime", DateTimeOffset.UtcNow },
            };

            return _logger.BeginScope(scope);
        }
    }
}
