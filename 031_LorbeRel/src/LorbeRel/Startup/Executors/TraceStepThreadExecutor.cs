/*
 * Decorates another IStepThreadExecutor by calling LoggingTraceIdContext.ForceSet on the calling
 * thread and then delegating unchanged, so the call happens before the step is handed to another
 * thread.
 */
using LorbeRel.Core.Contracts.Models.Parallel;
using BrareVan.Infrastructure.Logging.Extensions.Tracing;

namespace LorbeRel.Startup.Executors
{
    public class TraceStepThreadExecutor : IStepThreadExecutor
    {
        private readonly IStepThreadExecutor _decorated;

        public TraceStepThreadExecutor(IStepThreadExecutor decorated)
        {
            _decorated = decorated;
        }

        public Task ExecuteOnThreadPoolThread<T>(T step,
            Func<T, CancellationToken, Task> stepExecutionFunction,
            CancellationToken token)
        {
            // Runs synchronously ahead of scheduling; the returned task is the decorated one and
            // is not awaited here.
            LoggingTraceIdContext.ForceSet();

            return _decorated.ExecuteOnThreadPoolThread(step, stepExecutionFunction, token);
        }

        public Task ExecuteOnThread<T>(T step,
            Func<T, CancellationToken, Task> stepExecutionFunction,
            BackgroundThreadType? backgroundThreadType,
            CancellationToken token)
        {
            // Same order as the thread-pool path, whatever the thread type.
            LoggingTraceIdContext.ForceSet();

            return _decorated.ExecuteOnThread(step, stepExecutionFunction, backgroundThreadType, token);
        }
    }
}
