/*
 * Schedules one step's async function and awaits its completion: with no thread type it runs on
 * the thread pool, otherwise ITaskFactory.Run receives the requested BackgroundThreadType.
 */
using LorbeRel.Core.Contracts.Interfaces.Parallel;
using LorbeRel.Core.Contracts.Models.Parallel;

namespace LorbeRel.Startup.Executors
{
    public class StepThreadExecutor : IStepThreadExecutor
    {
        private readonly ITaskFactory _taskFactory;

        public StepThreadExecutor(ITaskFactory taskFactory)
        {
            _taskFactory = taskFactory;
        }

        public Task ExecuteOnThreadPoolThread<T>(T step,
            Func<T, CancellationToken, Task> stepExecutionFunction,
            CancellationToken token)
            => ExecuteOnThread(step, stepExecutionFunction, backgroundThreadType: null, token);

        public async Task ExecuteOnThread<T>(T step,
            Func<T, CancellationToken, Task> stepExecutionFunction,
            BackgroundThreadType? backgroundThreadType,
            CancellationToken token)
        {
            // An already cancelled token throws here, before any work is scheduled.
            token.ThrowIfCancellationRequested();

            if (backgroundThreadType is null)
            {
                // Task.Run with a Task-returning delegate unwraps it, so the await ends when the
                // step's own task finishes, not when it starts.
                await Task.Run(() => stepExecutionFunction(step, token), token).ConfigureAwait(false);
            }
            else
            {
                await _taskFactory
                    .Run(() => stepExecutionFunction(step, token), backgroundThreadType.Value, token)
                    .ConfigureAwait(false);
            }
        }
    }
}
