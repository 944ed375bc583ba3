/*
 * Decides when Meshnet state is synchronized and whether that synchronization must force Meshnet
 * to stop. Four triggers lead to the private SynchronizeState: a periodic task, service status
 * changes, user changes and the reconnect event. SynchronizeState may publish a state-refresh
 * event, then publishes file-sharing availability, then calls the state controller with the
 * forceStop flag. The periodic task is created at construction but does nothing until
 * OnAfterStartup starts it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Messages.Meshnet;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.PeriodicTasks;

namespace LorbeRel.Application.Services.Meshnet
{
    public sealed class MeshnetPreferencesHandler
        : IAfterStartup,
          IMeshnetPreferencesHandler,
          IEventHandler<MeshnetSensReconnectEvent>
    {
        private readonly ILogger _logger;
        private readonly IMeshnetStateController _meshnetStateController;
        private readonly IMeshnetAvailabilityChecker _availabilityChecker;
        private readonly IPeriodicTask _periodicTask;
        private readonly IEventFacade _eventFacade;
        private readonly ICurrentUser _currentUser;
        private readonly IServiceHealthChecker _serviceHealthChecker;
        /// <summary>
        /// Read only once, in the constructor, to create the periodic task, so the interval is
        /// fixed for the object's lifetime.
        /// </summary>
        private readonly TimeSpan _taskInterval = TimeSpan.FromMinutes(5);

        public MeshnetPreferencesHandler(
            IMeshnetStateController meshnetStateController,
            IPeriodicTaskFactory periodicTaskFactory,
            IMeshnetAvailabilityChecker availabilityChecker,
            IEventFacade eventFacade,
            ILoggerFactory loggerFactory,
            IServiceHealthChecker serviceHealthChecker,
            ICurrentUser currentUser)
        {
            _meshnetStateController = meshnetStateController;
            _availabilityChecker = availabilityChecker;
            _periodicTask = periodicTaskFactory.Create(_taskInterval);
            _eventFacade = eventFacade;
            _serviceHealthChecker = serviceHealthChecker;
            _currentUser = currentUser;
            _logger = loggerFactory.CreateLogger<MeshnetPreferencesHandler>();
        }

        public Task OnAfterStartup()
        {
            // Each tick re-evaluates all three conditions, and short-circuiting means availability
            // is awaited only when the service is ready and the user is logged in. Example:
            // service ready, user logged in and availability false give forceStop true, so the
            // tick stops Meshnet instead of skipping the sync.
            _periodicTask.Start(async _ =>
            {
                bool forceStop = !_serviceHealthChecker.IsServiceReady 
                    || !_currentUser.IsLoggedIn()
                    || !await _availabilityChecker.IsAvailable();

                await SynchronizeState(forceStop);
            });
            
            // The tick callback is handed to the periodic task and is not awaited here, so startup
            // continues immediately.
            return Task.CompletedTask;
        }

        public async Task OnServiceStatusChanged(ServiceStatusChangedArguments e, CancellationToken cancellationToken)
        {
            // Terminated is the only status that triggers neither a stop nor a synchronize.
            if (e.Status == ServiceStatus.Terminated)
            {
                _logger.LogInformation(
                    "Service status changed to {status}. Skipping Meshnet synchronization", e.Status);
                return;
            }

            _logger.LogInformation(
                "Service status changed to {status}. Triggering Meshnet synchronize", e.Status);
            
            if (e.Status != ServiceStatus.Connected)
            {
                // in case of running, notRunning statuses we should automatically
                // stop connection if available. Meshnet server can't create peers without
                // Meshnet service running in background.
                await SynchronizeState(forceStop: true);
                return;
            }

            // When the status is Connected but the user is logged out or Meshnet is unavailable,
            // the method returns without synchronizing and without forcing a stop.
            bool isLoggedIn = _currentUser.IsLoggedIn() 
                && await _availabilityChecker.IsAvailable();
            
            if (isLoggedIn)
            {
                await SynchronizeState(forceStop: false);
            }
        }
        
        public async Task OnUserChanged(User user, bool isServiceReady, CancellationToken token)
        {
            _logger.LogInformation(
                "Meshnet OnUser changed. UserLoggedIn: {isLoggedIn} ServiceReady: {isServiceReady}",
                user.IsLoggedIn(),
                isServiceReady);

            // A logged-out user or an unavailable Meshnet forces a stop regardless of
            // isServiceReady, and availability is queried only for a logged-in user.
            if (!user.IsLoggedIn() || !await _availabilityChecker.IsAvailable())
            {
                await SynchronizeState(forceStop: true);
                return;
            }

            // A logged-in user with Meshnet available but the service not ready gets no sync until
            // a later trigger.
            if (isServiceReady)
            {
                await SynchronizeState(forceStop: false);
            }
        }

        public async Task Handle(MeshnetSensReconnectEvent notification, CancellationToken ct)
        {
            _logger.LogInformation("Meshnet sens reconnect event handling");

            // Synchronizes without checking login, readiness or availability, and the multi-user
            // pop-up check runs only after that sync completes.
            await SynchronizeState(forceStop: false);
            await _meshnetStateController.ShowMultiWindowsUsersPopUpIfNeeded();
        }

        private async Task SynchronizeState(bool forceStop = false)
        {
            if (!forceStop)
            {
                // The state-refresh event is skipped on a forced stop; when it is sent, it goes
                // out before the controller sync and is not awaited.
                _eventFacade.PublishAndForget(new GetAndNotifyMeshnetStateEvent());
            }

            _logger.LogInformation("Meshnet synchronize executing. ForceStop: {forceStop}", forceStop);
            // File-sharing availability is published and awaited on every sync, forced stops
            // included, before the controller is asked to synchronize.
            await _eventFacade.PublishAsync(new FileSharingEnabledChanged(_availabilityChecker.IsFileSharingAvailable()));
            await _meshnetStateController.Synchronize(forceStop);
        }
    }
}
