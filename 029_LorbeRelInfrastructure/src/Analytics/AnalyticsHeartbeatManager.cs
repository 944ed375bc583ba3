/*
 * Ties the analytics heartbeat to application and power events. Either successful-start
 * notification, signed in or signed out, asks the runner to start the heartbeat. A system suspend
 * stops it and a resume restarts it. The power-mode subscription is made in the constructor and
 * removed only in Dispose, so the manager keeps reacting to bus events until it is disposed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Models.Application;
using LorbeRel.Core.Models.Notifications.Other;

namespace LorbeRel.Infrastructure.Analytics;

/// <summary>
/// Runs the analytics heartbeat while the app is up: starts it once the app has started (signed in
/// or not), stops it when the system suspends and restarts it on resume.
/// </summary>
public class AnalyticsHeartbeatManager :
    IEventHandler<ApplicationSuccessfullyStartedWithUserLoggedIn>,
    IEventHandler<ApplicationSuccessfulyStartedWithUserLoggedOut>,
    IDisposable
{
    private readonly IAnalyticsHeartbeatRunner _heartbeatRunner;
    private readonly ISystemEventBus _systemEventBus;

    public AnalyticsHeartbeatManager(IAnalyticsHeartbeatRunner heartbeatRunner, ISystemEventBus systemEventBus)
    {
        _heartbeatRunner = heartbeatRunner;
        _systemEventBus = systemEventBus;
        _systemEventBus.PowerModeChanged += OnPowerModeChanged;
    }

    /// <summary>
    /// The runner ignores a start while a heartbeat is already pending or running, so receiving
    /// both start notifications sends no extra heartbeat.
    /// </summary>
    public Task Handle(ApplicationSuccessfullyStartedWithUserLoggedIn @event, CancellationToken cancellationToken)
    {
        _heartbeatRunner.StartHeartbeatPeriodicTask();
        return Task.CompletedTask;
    }

    public Task Handle(ApplicationSuccessfulyStartedWithUserLoggedOut @event, CancellationToken cancellationToken)
    {
        _heartbeatRunner.StartHeartbeatPeriodicTask();
        return Task.CompletedTask;
    }

    public void Dispose() => _systemEventBus.PowerModeChanged -= OnPowerModeChanged;

    private void OnPowerModeChanged(object? sender, SystemPowerModes mode)
    {
        // Power modes other than Suspend and Resume fall through the switch and change nothing.
        switch (mode)
        {
            case SystemPowerModes.Suspend:
                _heartbeatRunner.StopHeartbeatPeriodicTask();
                break;
            case SystemPowerModes.Resume:
                // Restart stops first, so a first-delay wait or periodic task left over from
                // before the suspend is cancelled before a fresh start.
                _heartbeatRunner.RestartHeartbeatPeriodicTask();
                break;
        }
    }
}
