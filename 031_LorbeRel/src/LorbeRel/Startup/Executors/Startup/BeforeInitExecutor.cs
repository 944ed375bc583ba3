/*
 * Adapts IBeforeInit handlers to the StepExecutor base, which receives the handler list, thread
 * executor and logger; the work of each step is the task returned by its OnBeforeInit.
 */
using LorbeRel.Core.Interfaces.Parallel;
using LorbeRel.Core.Interfaces.Startup;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Startup.Executors.Startup
{
    public class BeforeInitExecutor
        : StepExecutor<IBeforeInit>
    {
        public BeforeInitExecutor(IEnumerable<IBeforeInit> beforeInitHandlers, IStepThreadExecutor stepThreadExecutor, Microsoft.Extensions.Logging.ILogger<BeforeInitExecutor> logger)
            : base(beforeInitHandlers, stepThreadExecutor, logger)
        {
        }

        protected override Task ExecuteStep(IBeforeInit step, System.Threading.CancellationToken token)
        {
            // The cancellation token is not forwarded, so the task depends only on the handler's
            // own OnBeforeInit.
            return step.OnBeforeInit();
        }
    }
}
