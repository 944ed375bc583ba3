/*
 * Wraps a System.Timers.Timer behind the service's timer interface. It forwards the timer's
 * Elapsed event and converts Interval between TimeSpan and the milliseconds the timer stores.
 */
using System;
using System.Timers;
using UpdaterWindowsService.Interfaces.Internals;
using ITimer = UpdaterWindowsService.Interfaces.Internals.ITimer;
using Timer = System.Timers.Timer;

namespace UpdaterWindowsService.Internals;

public class TimerAdapter : ITimer, IDisposable
{
    private readonly Timer _timer;

    public TimerAdapter()
    {
        _timer = new Timer();
        // Subscribed once, here; the event is raised only if a handler is attached when the timer
        // fires.
        _timer.Elapsed += (sender, args) => Elapsed?.Invoke(sender, args);
    }

    public TimeSpan Interval
    {
        get => TimeSpan.FromMilliseconds(_timer.Interval);
        // Example: five minutes becomes 300000 ms. The timer rejects zero or negative values.
        set => _timer.Interval = value.TotalMilliseconds;
    }

    public event EventHandler<ElapsedEventArgs>? Elapsed;

    public void Start()
    {
        _timer.Start();
    }

    public void Stop()
    {
        _timer.Stop();
    }

    public void Dispose()
    {
        _timer?.Dispose();
    }
}
