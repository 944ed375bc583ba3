/*
 * Tracks which restart an installed update still needs and publishes a matching reminder once a
 * day until that need is cleared. The three event handlers write the restart kind into the shared
 * IRestartStateProvider: a system reboot (with or without a successful install), an app restart,
 * or a clear. After startup, a periodic task created in the constructor reads that state on each
 * tick and publishes the reminder event for it, so the handlers and the timer only talk through
 * the provider's State.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Interfaces.Updates.Models;
using LorbeRel.Core.Models.Updates;
using LorbeRel.Core.PeriodicTasks;

namespace LorbeRel.Application.Core.Services.Updates.Handlers.Notifications
{
    public class BackgroundUpdateReminder :
        IEventHandler<SystemRebootRequiredByUpdater>,
        IEventHandler<UpdateInstalled>,
        IEventHandler<AppLaunchedAfterUpdate>,
        IAfterStartup
    {
        private readonly IPeriodicTask _periodicTask;
        private readonly IRestartStateProvider _restartStateProvider;
        private readonly IEventFacade _eventFacade;

        public BackgroundUpdateReminder(
            IPeriodicTaskFactory periodicTaskFactory,
            IRestartStateProvider restartStateProvider,
            IEventFacade eventFacade)
        {
            _restartStateProvider = restartStateProvider;
            _eventFacade = eventFacade;

            _periodicTask = CreatePeriodicTask(periodicTaskFactory);
        }

        public Task Handle(SystemRebootRequiredByUpdater message, CancellationToken token)
        {
            // The flags cross over: a successful install sets SystemRestart, which CheckState
            // publishes with false; a failed install sets SystemRestartBeforeContinuing, which it
            // publishes with true.
            if (message.InstallSuccess)
            {
                _restartStateProvider.SetSystemRestart();
            }
            else
            {
                _restartStateProvider.SetSystemRestartBeforeContinuing();
            }
            return Task.CompletedTask;
        }

        public Task Handle(AppLaunchedAfterUpdate message, CancellationToken token)
        {
            // CheckState publishes only for its four listed states, so whatever state Clear leaves
            // produces no reminder on later ticks.
            _restartStateProvider.Clear();
            return Task.CompletedTask;
        }

        public Task Handle(UpdateInstalled message, CancellationToken token)
        {
            _restartStateProvider.SetAppRestart();
            return Task.CompletedTask;
        }

        public Task OnAfterStartup()
        {
            // do not start reminding immediately when user did not click yet
            _periodicTask.Start(CheckState, true);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs on each periodic tick; the switch has no default, so any unlisted state publishes
        /// nothing and the tick does nothing.
        /// </summary>
        private async Task CheckState()
        {
            switch (_restartStateProvider.State)
            {
                case RestartState.AppRestart:
                    await _eventFacade.Publish(new UpdateInstalledReminder());
                    break;
                case RestartState.SystemRestartBeforeContinuing:
                    await _eventFacade.Publish(new SystemRebootRequiredByUpdaterReminder(true));
                    break;
                case RestartState.SystemRestart:
                    await _eventFacade.Publish(new SystemRebootRequiredByUpdaterReminder(false));
                    break;
                case RestartState.Relaunch:
                    // This class also handles AppLaunchedAfterUpdate by calling Clear, so the
                    // Relaunch state publishes the event that would end further reminders.
                    await _eventFacade.Publish(new AppLaunchedAfterUpdate());
                    break;
            }
        }

        private static IPeriodicTask CreatePeriodicTask(IPeriodicTaskFactory periodicTaskFactory)
        {
            // One tick per day, so a pending restart is re-announced at most daily.
            var time = TimeSpan.FromDays(1);
            return periodicTaskFactory.Create(time);
        }
    }
}
