/*
 * Notifies every IOnUserStatusChange handler by calling OnUserStatusChanged with the same User and
 * the cancellation token. Sequential handlers run first by descending weight, then the rest run
 * concurrently.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;

namespace LorbeRel.Startup.Executors.UserSession
{
    public class OnUserStatusChangedExecutor : StepExecutor<IOnUserStatusChange, User>
    {
        public OnUserStatusChangedExecutor(IEnumerable<IOnUserStatusChange> handlers,
            IStepThreadExecutor stepThreadExecutor,
            ILogger<OnUserStatusChangedExecutor> logger)
            : base(handlers, stepThreadExecutor, logger)
        {
        }

        protected override Task ExecuteStep(IOnUserStatusChange step, User user, CancellationToken token)
        {
            return step.OnUserStatusChanged(user, token);
        }
    }
}
