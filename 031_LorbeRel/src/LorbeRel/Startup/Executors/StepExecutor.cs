/*
 * Gives the base executor a public Execute entry point: subclasses implement ExecuteStep for one
 * handler, either with no argument or with a single argument that is handed to every handler.
 */
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Startup.Executors
{
    public abstract class StepExecutor<T> : BaseStepExecutor<T>
        where T : class
    {
        protected StepExecutor(
            IEnumerable<T> handlers,
            IStepThreadExecutor stepThreadExecutor,
            ILogger logger)
            : base(handlers, stepThreadExecutor, logger)
        {
        }

        public Task Execute(CancellationToken token = default)
        {
            // ExecuteStep is passed as the per-handler function, so ordering and threading come
            // from the base class.
            return Execute(ExecuteStep, token);
        }

        protected abstract Task ExecuteStep(T step, CancellationToken token);
    }

    public abstract class StepExecutor<T, TArg> : BaseStepExecutor<T>
        where T : class
    {
        protected StepExecutor(
            IEnumerable<T> handlers,
            IStepThreadExecutor stepThreadExecutor,
            ILogger logger)
            : base(handlers, stepThreadExecutor, logger)
        {
        }

        public Task Execute(TArg argument, CancellationToken token = default)
        {
            // The lambda captures the argument, so the same value reaches each handler, whether it
            // runs sequentially or concurrently.
            return Execute((step, ct) => ExecuteStep(step, argument, ct), token);
        }

        protected abstract Task ExecuteStep(T step, TArg arg, CancellationToken token);
    }
}
