/*
 * Runs one startup phase over all injected handlers: those implementing ISequentialAppEvent run
 * one at a time on a Startup background thread, then all others run concurrently on the thread
 * pool. StepExecutor subclasses supply the function applied to each handler, and every call goes
 * through the shared IStepThreadExecutor.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Parallel;

namespace LorbeRel.Startup.Executors
{
    public abstract class BaseStepExecutor<T>
        where T : class
    {
        private readonly IEnumerable<T> _handlers;
        private readonly IStepThreadExecutor _stepThreadExecutor;

        private readonly ILogger _logger;

        protected BaseStepExecutor(
            IEnumerable<T> handlers,
            IStepThreadExecutor stepThreadExecutor,
            ILogger logger)
        {
            _handlers = handlers;
            _stepThreadExecutor = stepThreadExecutor;
            _logger = logger;
        }

        protected async Task Execute(Func<T, CancellationToken, Task> stepExecutionFunction, CancellationToken token)
        {
            // Keyed by Weight, so two sequential handlers with the same Weight make Add throw
            // ArgumentException.
            var syncedHandlers = new SortedList<int, T>();

            var asyncHandlers = new List<T>();

            foreach (var handler in _handlers)
            {
                if (handler is ISequentialAppEvent eventWhichNeedsToRunSequentially)
                {
                    syncedHandlers.Add(eventWhichNeedsToRunSequentially.Weight, handler);
                    continue;
                }

                asyncHandlers.Add(handler);
            }

            token.ThrowIfCancellationRequested();

            // Reverse yields the highest Weight first: weights 1, 5, 3 run as 5, 3, 1, each
            // waiting for the previous one to finish.
            foreach (var handler in syncedHandlers.Values.Reverse())
            {
                await _stepThreadExecutor
                    .ExecuteOnThread(handler, stepExecutionFunction, backgroundThreadType: BackgroundThreadType.Startup, token)
                    .ConfigureAwait(false);

                token.ThrowIfCancellationRequested();
            }

            // Concurrent handlers start only after every sequential one has finished; WhenAll
            // waits for all of them even when some fail.
            await Task.WhenAll(
                asyncHandlers.Select(handler =>
                    _stepThreadExecutor.ExecuteOnThreadPoolThread(handler, stepExecutionFunction, token)
                    )).ConfigureAwait(false);
        }
    }
}
