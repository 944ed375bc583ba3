/*
 * Turns user-journey interaction events from the pub/sub event target into text entries in the
 * recent-interactions provider. It subscribes after init and unsubscribes on dispose, passing the
 * same handler method both times so the unsubscribe matches the subscription.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Audit.Events;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces;

namespace LorbeRel.Infrastructure.CrashReporting;

public class RecentInteractionsTrackerV2 : IAfterInit, IDisposable
{
    private readonly IRecentInteractionsProvider _recentInteractionsProvider;
    private readonly IEventTarget _eventTarget;

    public RecentInteractionsTrackerV2(IRecentInteractionsProvider recentInteractionsProvider, IEventTarget eventTarget)
    {
        _recentInteractionsProvider = recentInteractionsProvider;
        _eventTarget = eventTarget;
    }

    public Task OnAfterInit()
    {
        _eventTarget.Subscribe<UserJourneyInteractionGenerated>(Handler);
        return Task.CompletedTask;
    }

    private Task Handler(UserJourneyInteractionGenerated arg, CancellationToken ct)
    {
        // Each entry is the timestamp's DateTime text, a dash and the event name.
        string message = $"{arg.Timestamp.DateTime} - {arg.EventName}";
        // Whether the entry is kept depends on the provider's limit, which is zero until the
        // provider has finished its startup step.
        _recentInteractionsProvider.TryAddNewEvent(message);
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        _eventTarget.Unsubscribe<UserJourneyInteractionGenerated>(Handler);
    }
}
