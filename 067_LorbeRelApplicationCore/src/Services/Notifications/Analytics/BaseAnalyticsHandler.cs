/*
 * Gates analytics reporting behind an asynchronous predicate supplied by each subclass. Both
 * helpers await that predicate on every call and run the reporting action only when it returns
 * true. A false result drops the event without notice, and any exception from the predicate or the
 * action reaches the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics
{
    public abstract class BaseAnalyticsHandler
    {
        private readonly Func<CancellationToken, Task<bool>> _predicate;

        protected BaseAnalyticsHandler(Func<CancellationToken, Task<bool>> predicate)
        {
            _predicate = predicate;
        }

        protected async Task Handle(Action analyticsAction, CancellationToken ct = default)
        {
            if (await _predicate.Invoke(ct))
            {
                analyticsAction();
            }
        }

        /// <summary>
        /// Unlike Handle, this awaits the action's own task, so its completion and failures flow
        /// back to the caller.
        /// </summary>
        protected async Task HandleAsync(Func<Task> analyticsAction, CancellationToken ct = default)
        {
            if (await _predicate.Invoke(ct))
            {
                await analyticsAction();
            }
        }
    }
}
