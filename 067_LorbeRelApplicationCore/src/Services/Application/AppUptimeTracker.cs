/*
 * Reports that the application started and that it keeps running. At startup an ApplicationStarted
 * event is published. A persisted periodic task wraps a dispatcher timer with a 30-minute check
 * period and is given a 24-hour reporting period. Each run publishes ApplicationIsRunning unless
 * the last power mode seen was Suspend, and every power mode change restarts the task.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Models.Application;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Application.Core.Services.Application
{
    /// <summary>
    /// This service tracks app uptime:
    /// - Sends message periodically while app is running
    /// - Sends message on app start
    /// </summary>
    public class AppUptimeTracker : IAfterStartup, IDisposable
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly IEventFacade _eventFacade;
        private readonly IPeriodicTask _periodicTask;
        /// <summary>
        /// Fixed identifier passed to the factory when creating the persisted periodic task.
        /// </summary>
        private readonly Guid _jobId = Guid.Parse("e7f708e9-3e19-43ad-93a1-9fc1ced6ec19");
        /// <summary>
        /// Starts as Resume, so reports are sent until a power mode event says otherwise.
        /// </summary>
        private SystemPowerModes _currentPowerMode = SystemPowerModes.Resume;

        public AppUptimeTracker(IEventFacade eventFacade, IPeriodicTaskFactory periodicTaskFactory, ISystemEventBus systemEvents)
        {
            _eventFacade = eventFacade;
            _periodicTask = periodicTaskFactory.CreatePersistedPeriodicTask(_jobId, new DispatcherTimerPeriodicTask(AppRunningCheckPeriod()), AppRunningReportingPeriod());

            systemEvents.PowerModeChanged += SystemEventsOnPowerModeChanged;

            // Started in the constructor, so the task runs from the moment the tracker is created,
            // before OnAfterStartup is called.
            _periodicTask.Start(HookReportStillAwake, false);
        }

        public async Task OnAfterStartup()
        {
            ReportAppStart();
            await Task.CompletedTask;
        }

        public void Dispose()
        {
            _periodicTask.Dispose();
        }

        private void SystemEventsOnPowerModeChanged(object? sender, SystemPowerModes newMode)
        {
            _currentPowerMode = newMode;
            // Every power change, whether resume or suspend, restarts the task's countdown from
            // the moment of the change.
            _periodicTask.ResetTask();
        }

        private void ReportAppStart()
        {
            _log.Info("Application is starting.");
            // Publishing is not awaited, so OnAfterStartup returns without waiting for event
            // handlers.
            BrareVan.LorbeRel.Common.Extensions.TaskExtensions.SafeIgnore(_eventFacade.Publish(new ApplicationStarted()));
        }

        private async Task HookReportStillAwake()
        {
            // Runs during Suspend publish nothing and are skipped rather than queued.
            if (_currentPowerMode != SystemPowerModes.Suspend)
            {
                _log.Info("Application is still running.");
                BrareVan.LorbeRel.Common.Extensions.TaskExtensions.SafeIgnore(_eventFacade.Publish(new ApplicationIsRunning()));
            }

            await Task.CompletedTask;
        }

        private TimeSpan AppRunningCheckPeriod()
        {
            return TimeSpan.FromMinutes(30);
        }

        private TimeSpan AppRunningReportingPeriod()
        {
            return TimeSpan.FromHours(24);
        }
    }
}
