/*
 * Runs each registered IAfterInit handler by calling OnAfterInit, with ordering and threading from
 * the base executor; the token drives cancellation checks between steps but is not passed to the
 * handler.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace LorbeRel.Startup.Executors.Startup
{
    public class AfterInitExecutor : StepExecutor<IAfterInit>
    {
        public AfterInitExecutor(IEnumerable<IAfterInit> afterInitHandlers,
            IStepThreadExecutor stepThreadExecutor,
            ILogger<AfterInitExecutor> logger)
            : base(afterInitHandlers, stepThreadExecutor, logger)
        {
        }

        protected override Task ExecuteStep(IAfterInit step, CancellationToken token)
        {
            return step.OnAfterInit();
        }
    }
}
