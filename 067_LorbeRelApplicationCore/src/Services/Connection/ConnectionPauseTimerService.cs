/*
 * Counts down a connection pause on a WPF DispatcherTimer, publishing the remaining time as a
 * ConnectionPausedTimeSpan on each tick and stopping once it reaches zero. TimerStart sets the
 * duration and the tick interval. TimerStop, or a MediatR PauseTimerStopRequested notification,
 * halts the timer, and GetDuration reports the elapsed time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Messages.Connection;
using System.Windows.Threading;
using PauseTimerStopRequested = BrareVan.LorbeRel.Vpn.Contracts.Notifications.PauseTimerStopRequested;

#nullable enable

namespace LorbeRel.Application.Core.Services.Connection;

public class ConnectionPauseTimerService : IConnectionPauseTimerService, INotificationHandler<PauseTimerStopRequested>
{
    private const int ShortRefreshInterval = 1;
    private const int LongRefreshInterval = 15;

    private readonly IEventFacade _eventFacade;

    /// <summary>
    /// Static, so every instance of the service shares these durations.
    /// </summary>
    private static TimeSpan _duration;
    private static TimeSpan _initialDuration;
    private int _refreshIntervalInSeconds;
    private DispatcherTimer? _timer;

    public ConnectionPauseTimerService(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
        _timer = new DispatcherTimer();
    }

    public Task TimerStart(TimeSpan duration, bool useShortInterval = false)
    {
        _duration = _initialDuration = duration;
        _refreshIntervalInSeconds = LongRefreshInterval;

        if (useShortInterval)
        {
            _refreshIntervalInSeconds = ShortRefreshInterval;
        }

        _timer!.Interval = TimeSpan.FromSeconds(_refreshIntervalInSeconds);

        // Removing the handler before adding it keeps a single subscription when TimerStart is
        // called again on a running timer.
        _timer.Tick -= CountdownTask;
        _timer.Tick += CountdownTask;
        _timer.Start();

        return Task.CompletedTask;
    }

    public Task TimerStop()
    {
        _timer!.Stop();
        _timer.Tick -= CountdownTask;

        return Task.CompletedTask;
    }

    public TimeSpan GetInitialDuration()
    {
        return _initialDuration;
    }

    public TimeSpan GetDuration()
    {
        // Returns elapsed time. Example: with a 5 minute start and 15-second ticks, after 4 ticks
        // _duration is 4:00 and this returns 1:00.
        return _initialDuration - _duration;
    }

    private void CountdownTask(object? sender, EventArgs e)
    {
        // Subtracts a whole interval on each tick, so the value can drop below zero. Example: 20
        // seconds with 15-second ticks gives 5 and then -10 seconds, and the negative value is
        // still published before the timer stops.
        _duration = _duration.Add(TimeSpan.FromSeconds(-_refreshIntervalInSeconds));

        _eventFacade.PublishOnUIThreadAsync(new ConnectionPausedTimeSpan(_duration));

        if (_duration <= TimeSpan.Zero)
        {
            _timer!.Stop();
        }
    }
    public Task Handle(PauseTimerStopRequested notification, CancellationToken cancellationToken)
    {
        return TimerStop();
    }
}
