using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces;

namespace LorbeRel.Infrastructure.CrashReporting;

/// <summary>
/// Handles every in-process event of type T and adds a timestamped line with the event's name to
/// the recent interactions list that crash reports carry.
/// </summary>
public class RecentInteractionsTracker<T> : IEventHandler<T>
{
    private readonly IRecentInteractionsProvider _recentInteractionsProvider;

    public RecentInteractionsTracker(IRecentInteractionsProvider recentInteractionsProvider)
    {
        _recentInteractionsProvider = recentInteractionsProvider;
    }

    public Task Handle(T @event, CancellationToken cancellationToken)
    {
        // Same line form as RecentInteractionsTrackerV2: "<local time> - EventName".
        _recentInteractionsProvider.TryAddNewEvent($"{DateTimeOffset.Now.DateTime} - {@event?.GetType().Name ?? typeof(T).Name}");
        return Task.CompletedTask;
    }
}
