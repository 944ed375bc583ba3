/*
 * Gates analytics work behind an asynchronous predicate supplied by the subclass, re-evaluated on
 * every call so a toggle change takes effect on the next event.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;

namespace LorbeRel.Application.Services.Notifications.Analytics;

public abstract class BaseAnalyticsHandler
{
    private Func<CancellationToken, Task<bool>> _predicate;

    protected BaseAnalyticsHandler(Func<CancellationToken, Task<bool>> predicate)
        => _predicate = predicate;

    protected async Task Handle(Action analyticsAction, CancellationToken ct = default)
    {
        // The token goes only to the predicate; the action itself runs without it.
        if (await _predicate(ct))
        {
            analyticsAction();
        }
    }
    
    protected async Task HandleAsync(Func<Task> analyticsAction, CancellationToken ct = default)
    {
        if (await _predicate(ct))
        {
            await analyticsAction();
        }
    }
}
