/*
 * Runs each registered IBeforeStartup handler by calling OnBeforeStartup, with ordering and
 * threading from the base executor; the token drives cancellation checks between steps but is not
 * passed to the handler.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace LorbeRel.Startup.Executors.Startup
{
    public class BeforeStartupExecutor : StepExecutor<IBeforeStartup>
    {
        public BeforeStartupExecutor(IEnumerable<IBeforeStartup> beforeStartupHandlers,
            IStepThreadExecutor stepThreadExecutor,
            ILogger<BeforeStartupExecutor> logger)
            : base(beforeStartupHandlers, stepThreadExecutor, logger)
        {
        }

        protected override Task ExecuteStep(IBeforeStartup step, CancellationToken token)
        {
            return step.OnBeforeStartup();
        }
    }
}
