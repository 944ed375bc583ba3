/*
 * Runs each registered IBeforeDisplayRootView handler by calling OnBeforeDisplayRootView, with
 * ordering and threading from the base executor; the token drives cancellation checks between
 * steps but is not passed to the handler.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace LorbeRel.Startup.Executors.Startup
{
    public class BeforeDisplayRootViewExecutor : StepExecutor<IBeforeDisplayRootView>
    {
        public BeforeDisplayRootViewExecutor(IEnumerable<IBeforeDisplayRootView> handlers,
            IStepThreadExecutor stepThreadExecutor,
            ILogger<BeforeDisplayRootViewExecutor> logger)
            : base(handlers, stepThreadExecutor, logger)
        {
        }

        protected override Task ExecuteStep(IBeforeDisplayRootView step, CancellationToken token)
        {
            return step.OnBeforeDisplayRootView();
        }
    }
}
