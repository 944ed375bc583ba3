using System.Collections.Concurrent;
using System.Collections.Generic;
using LorbeRel.Core.Interfaces;

namespace LorbeRel.Service.Logging;

/// <summary>
/// The service's most recent events for crash reports, the oldest dropped past the limit.
/// </summary>
public class ServiceRecentInteractionsProvider : IRecentInteractionsProvider
{
    private const int TrackerLimit = 20;
    private readonly ConcurrentQueue<string> _recentInteractions = new();

    public void TryAddNewEvent(string newEvent)
    {
        _recentInteractions.Enqueue(newEvent);
        if (_recentInteractions.Count > TrackerLimit)
        {
            _recentInteractions.TryDequeue(out _);
        }
    }

    public IEnumerable<string> GetRecentInteractions() => _recentInteractions.ToArray();
}
