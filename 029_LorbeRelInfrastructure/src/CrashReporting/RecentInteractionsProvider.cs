/*
 * Keeps a thread-safe, bounded queue of recent interaction strings for crash reports. The size
 * limit is read from feature config after startup. Until then the limit is zero and every added
 * event is dropped.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace LorbeRel.Infrastructure.CrashReporting;

public class RecentInteractionsProvider : IRecentInteractionsProvider, IAfterStartup
{
    private readonly IFeatureConfigFacade _featureConfigFacade;
    private readonly ConcurrentQueue<string> _recentInteractions;
    private int _trackerLimit;

    public RecentInteractionsProvider(IFeatureConfigFacade featureConfigFacade)
    {
        _featureConfigFacade = featureConfigFacade;
        _recentInteractions = new ConcurrentQueue<string>();
    }

    public async Task OnAfterStartup()
    {
        int trackerLimit = await _featureConfigFacade.GetRecentInteractionsTrackerLimit().ConfigureAwait(false);
        _trackerLimit = trackerLimit;
    }

    public void TryAddNewEvent(string newEvent)
    {
        // A limit of zero or below disables tracking, and this also applies before OnAfterStartup
        // has run.
        if (_trackerLimit <= 0)
        {
            return;
        }

        _recentInteractions.Enqueue(newEvent);
        // One item is removed per add: with a limit of 3, the fourth add enqueues and then drops
        // the oldest, leaving 3.
        if (_recentInteractions.Count > _trackerLimit)
        {
            _recentInteractions.TryDequeue(out string _);
        }
    }

    public IEnumerable<string> GetRecentInteractions()
    {
        // ToArray returns a snapshot in oldest-first order, so later adds don't change what the
        // caller holds.
        return _recentInteractions.ToArray();
    }
}
