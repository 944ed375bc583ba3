using LorbeRel.Core.Interfaces.Parallel;
using LorbeRel.Core.Interfaces.Startup;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Startup.Executors.Startup
{
    /// <summary>
    /// Handles every IBeforeInit registered in the container.
    /// </summary>
    public class BeforeInitExecutor
        : StepExecutor<IBeforeInit>
    {
        public BeforeInitExecutor(IEnumerable<IBeforeInit> beforeInitHandlers, ITaskFactory taskFactory)
            : base(beforeInitHandlers, taskFactory)
        {
        }

        /// <summary>
        /// Runs one IBeforeInit handler; ordering, concurrency and failure handling of the steps
        /// come from the StepExecutor base.
        /// </summary>
        protected override Task ExecuteStep(IBeforeInit step)
        {
            return step.OnBeforeInit();
        }
    }
}
