/*
 * Wraps IOptionsMonitor.OnChange so the callback runs only when a selected part of the options
 * changes. Each new selection is compared with the last one seen, using the given comparer or the
 * default one. The returned IDisposable ends the subscription, and a null subscription is replaced
 * by a no-op disposable.
 */
using Microsoft.Extensions.Options;

namespace ThreatProtectionService.Infrastructure.Extensions;

public static class OptionsMonitorExtensions
{
    public static IDisposable OnChange<TOptions, TValue>(
        this IOptionsMonitor<TOptions> monitor,
        Func<TOptions, TValue> selector,
        Action<TOptions> onChange,
        IEqualityComparer<TValue>? comparer = null)
    {
        ArgumentNullException.ThrowIfNull(monitor);
        ArgumentNullException.ThrowIfNull(selector);
        ArgumentNullException.ThrowIfNull(onChange);

        comparer ??= EqualityComparer<TValue>.Default;

        var gate = new object();
        // The baseline is taken at subscription time, so a reload that leaves the selected value
        // equal to it does not fire.
        var previous = selector(monitor.CurrentValue);

        var subscription = monitor.OnChange(options =>
        {
            var current = selector(options);

            // The lock makes the compare-and-update of previous atomic across concurrent change
            // notifications; onChange itself runs outside the lock.
            lock (gate)
            {
                if (comparer.Equals(previous, current))
                {
                    return;
                }

                previous = current;
            }

            onChange(options);
        });

        return subscription ?? EmptyDisposable.Instance;
    }

    private sealed class EmptyDisposable : IDisposable
    {
        public static readonly EmptyDisposable Instance = new();

        public void Dispose()
        {
        }
    }
}
