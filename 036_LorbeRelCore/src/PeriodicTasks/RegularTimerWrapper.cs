/*
 * Adapts System.Timers.Timer to ITimer. Elapsed becomes Tick with empty args, and the millisecond
 * interval is exposed as a TimeSpan.
 */
namespace LorbeRel.Core.PeriodicTasks;

internal class RegularTimerWrapper : ITimer, IDisposable
{
    /// <summary>
    /// Library defaults apply until set: a 100 ms interval and AutoReset on.
    /// </summary>
    private readonly System.Timers.Timer _timer = new();

    public RegularTimerWrapper()
    {
        _timer.Elapsed += HandleTick;
    }

    public event EventHandler? Tick;

    public TimeSpan Interval
    {
        get => TimeSpan.FromMilliseconds(_timer.Interval);
        set => _timer.Interval = value.TotalMilliseconds;
    }

    public bool IsRunning => _timer.Enabled;

    private void HandleTick(object? sender, System.Timers.ElapsedEventArgs e)
    {
        Tick?.Invoke(sender, EventArgs.Empty);
    }

    public void Dispose()
    {
        // Unhooks the handler before disposing so no late tick is forwarded.
        _timer.Elapsed -= HandleTick;
        _timer.Dispose();
    }

    public void Start()
    {
        _timer.Start();
    }

    public void Stop()
    {
        _timer.Stop();
    }
}
