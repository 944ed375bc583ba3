/*
 * Notifies every IOnUserChange handler of a user change by calling OnUserChanged with the same
 * User and the cancellation token. Sequential handlers run first by descending weight, then the
 * rest run concurrently.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Core.Interfaces.Startup;

namespace LorbeRel.Startup.Executors.UserSession
{
    public class OnUserChangedExecutor : StepExecutor<IOnUserChange, User>
    {
        public OnUserChangedExecutor(IEnumerable<IOnUserChange> handlers,
            IStepThreadExecutor stepThreadExecutor,
            ILogger<OnUserChangedExecutor> logger)
            : base(handlers, stepThreadExecutor, logger)
        {
        }

        protected override Task ExecuteStep(IOnUserChange step, User user, CancellationToken token)
        {
            return step.OnUserChanged(user, token);
        }
    }
}
