/*
 * Counts down a connection pause on the WPF dispatcher and publishes the remaining time as
 * ConnectionPausedTimeSpan every 15 seconds until it reaches zero. TimerStart sets both the
 * remaining and the initial durations and attaches the tick handler. TimerStop detaches it, and it
 * is also reached through a PauseTimerStopRequested event.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.Connection;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Messages.Connection;

namespace LorbeRel.Application.UIServices.Connection;

public class ConnectionPauseTimerService : IConnectionPauseTimerService, IEventHandler<PauseTimerStopRequested>
{
    private readonly TimeSpan _refreshInterval = TimeSpan.FromSeconds(15);
    private readonly IEventFacade _eventFacade;
    /// <summary>
    /// The remaining and initial durations are static, so they are shared by every instance of this
    /// class.
    /// </summary>
    private static TimeSpan _duration;
    private static TimeSpan _initialDuration;
    private DispatcherTimer _timer;

    public ConnectionPauseTimerService(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
        _timer = new DispatcherTimer(DispatcherPriority.Background, System.Windows.Application.Current.Dispatcher);
    }

    public Task TimerStart(TimeSpan duration)
    {
        _duration = _initialDuration = duration;
        _timer.Interval = _refreshInterval;
        // Removing the handler before adding it keeps exactly one CountdownTask subscription when
        // TimerStart is called again.
        _timer.Tick -= CountdownTask;
        _timer.Tick += CountdownTask;
        _timer.Start();

        return Task.CompletedTask;
    }

    public Task TimerStop()
    {
        _timer.Stop();
        _timer.Tick -= CountdownTask;
        return Task.CompletedTask;
    }

    public TimeSpan GetInitialDuration()
    {
        return _initialDuration;
    }

    public TimeSpan GetDuration()
    {
        // Returns elapsed time, not remaining time: with 5 minutes initial and two ticks, the
        // remaining time is 4:30 and this returns 0:30.
        return _initialDuration - _duration;
    }

    private void CountdownTask(object sender, EventArgs e)
    {
        _duration = _duration.Subtract(_refreshInterval);
        _eventFacade.PublishAndForget(new ConnectionPausedTimeSpan(_duration));

        // The remaining time can go below zero: starting at 20 seconds, the ticks publish 5 s and
        // then -10 s before the timer stops.
        if (_duration <= TimeSpan.Zero)
        {
            _timer.Stop();
        }
    }

    public Task Handle(PauseTimerStopRequested notification, CancellationToken cancellationToken)
    {
        return TimerStop();
    }
}
