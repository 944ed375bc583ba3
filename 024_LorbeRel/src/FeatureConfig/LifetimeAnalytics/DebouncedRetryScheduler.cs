/*
 * Adapts the shared Debouncer, created with a fixed delay, to IRetryScheduler. Scheduled actions
 * go through the debouncer instead of running directly. Disposing the scheduler disposes the
 * debouncer.
 */
using System;
using Liberation.OS;
using Debouncer = LorbeRel.Core.Debouncer.Debouncer;

namespace LorbeRel.FeatureConfig.LifetimeAnalytics;

public class DebouncedRetryScheduler : IRetryScheduler, IDisposable
{
    private readonly Debouncer _debouncer;

    public DebouncedRetryScheduler(TimeSpan delay)
    {
        _debouncer = new Debouncer(delay);
    }

    public void Schedule(Action action) => _debouncer.Debounce(action);

    public void Dispose() => _debouncer.Dispose();
}
