/*
 * Marks an interactive update as pending when either shutdown-for-update event arrives. It then
 * republishes a reminder every six hours for as long as the shared restart state stays pending.
 * The periodic task starts in the constructor, so ticks begin as soon as an instance exists. Only
 * the non-sandbox event also saves the downloaded version to app settings.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Interfaces.Updates.Models;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Updates;
using LorbeRel.Core.PeriodicTasks;

namespace LorbeRel.Application.Core.Services.Updates.Handlers.Notifications
{
    public class InteractiveUpdateReminder : IEventHandler<AppShutdownRequestedForUpdate>, IEventHandler<AppShutdownRequestedFromSandbox>
    {
        private readonly IPeriodicTask _periodicTask;
        private readonly IRestartStateProvider _restartStateProvider;
        private readonly IEventFacade _eventFacade;
        private readonly IAppSettingsManager _settingsManager;

        public InteractiveUpdateReminder(
            IPeriodicTaskFactory periodicTaskFactory,
            IRestartStateProvider restartStateProvider,
            IEventFacade eventFacade,
            IAppSettingsManager settingsManager)
        {
            _restartStateProvider = restartStateProvider;
            _eventFacade = eventFacade;
            _settingsManager = settingsManager;

            _periodicTask = CreatePeriodicTask(periodicTaskFactory);
            // Starting here means a tick can run before any event is handled, and it then
            // publishes nothing unless the state is already pending.
            _periodicTask.Start(CheckState, false);
        }

        private async Task CheckState()
        {
            // Other handlers set different states on the same provider, and every state except
            // InteractiveUpdatePending is ignored here.
            if (_restartStateProvider.State == RestartState.InteractiveUpdatePending)
            {
                await _eventFacade.Publish(new AppShutdownRequestedForUpdateReminder());
            } 
        }

        private static IPeriodicTask CreatePeriodicTask(IPeriodicTaskFactory periodicTaskFactory)
        {
            // Six-hour period between reminder checks.
            var time = TimeSpan.FromHours(6);
            return periodicTaskFactory.Create(time);
        }

        public Task Handle(AppShutdownRequestedForUpdate message, CancellationToken token)
        {
            // The version is saved before the state changes, so settings already hold it when the
            // next tick reminds.
            _settingsManager.Save(s => s.LatestDownloadedUpdateVersion = message.Version);

            _restartStateProvider.SetInteractiveUpdatePending();
            return Task.CompletedTask;
        }

        public Task Handle(AppShutdownRequestedFromSandbox message, CancellationToken token)
        {
            _restartStateProvider.SetInteractiveUpdatePending();
            return Task.CompletedTask;
        }
    }
}
