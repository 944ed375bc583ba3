/*
 * Wraps another step executor and logs any exception a step throws, together with the concrete
 * handler type name. It then rethrows, so callers such as Task.WhenAll in the base executor still
 * see the failure.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Parallel;
using LorbeRel.Startup.Executors;

namespace LorbeRel.Startup.Logging
{
    public class ErrorLoggingStepThreadExecutor : IStepThreadExecutor
    {
        private readonly IStepThreadExecutor _decorated;
        private readonly ILogger<ErrorLoggingStepThreadExecutor> _logger;

        public ErrorLoggingStepThreadExecutor(
            IStepThreadExecutor decorated,
            ILogger<ErrorLoggingStepThreadExecutor> logger)
        {
            _decorated = decorated;
            _logger = logger;
        }

        public async Task ExecuteOnThreadPoolThread<T>(T step,
            Func<T, CancellationToken, Task> stepExecutionFunction,
            CancellationToken token)
        {
            try
            {
                // Every exception type is caught here, so cancellation exceptions are also logged
                // as errors.
                await _decorated.ExecuteOnThreadPoolThread(step, stepExecutionFunction, token).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // The null-conditional stops the log call from throwing for a null step, which
                // would hide the original exception.
                _logger.LogError(ex, "Error while executing {Step}", step?.GetType().Name);
                // A bare throw keeps the original stack trace.
                throw;
            }
        }

        public async Task ExecuteOnThread<T>(T step,
            Func<T, CancellationToken, Task> stepExecutionFunction,
            BackgroundThreadType? backgroundThreadType,
            CancellationToken token)
        {
            try
            {
                await _decorated.ExecuteOnThread(step, stepExecutionFunction, backgroundThreadType, token)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Same handling as the thread-pool path; the thread type does not change what is
                // logged.
                _logger.LogError(ex, "Error while executing {Step}", step?.GetType().Name);
                throw;
            }
        }
    }
}
