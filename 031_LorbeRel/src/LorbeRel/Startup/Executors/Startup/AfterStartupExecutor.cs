/*
 * Runs each registered IAfterStartup handler by calling OnAfterStartup, with ordering and
 * threading from the base executor; the token drives cancellation checks between steps but is not
 * passed to the handler.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace LorbeRel.Startup.Executors.Startup
{
    public class AfterStartupExecutor : StepExecutor<IAfterStartup>
    {
        public AfterStartupExecutor(IEnumerable<IAfterStartup> afterStartupHandlers,
            IStepThreadExecutor stepThreadExecutor,
            ILogger<AfterStartupExecutor> logger)
            : base(afterStartupHandlers, stepThreadExecutor, logger)
        {
        }

        protected override Task ExecuteStep(IAfterStartup step, CancellationToken token)
        {
            return step.OnAfterStartup();
        }
    }
}
