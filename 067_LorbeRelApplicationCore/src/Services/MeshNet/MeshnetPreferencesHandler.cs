/*
 * Keeps the Meshnet state in line with the login state by calling
 * IMeshnetStateController.Synchronize with whether the current user is logged in. It synchronizes
 * after startup, on each user change, when the backend service becomes Up, and every five minutes
 * through a periodic task that the first user change starts. Every path goes through
 * SynchronizeState, which does nothing unless the last seen service status is Up. Triggers
 * arriving before that status is reported are therefore skipped, not queued.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Core.Contracts.Models.Resiliency;
using ServiceStatus = LorbeRel.Core.Contracts.Models.Resiliency.ServiceStatus;

namespace LorbeRel.Application.Core.Services.MeshNet
{
    public sealed class MeshnetPreferencesHandler : IAfterStartup, IOnUserChange, IOnServiceStatusChange
    {
        private readonly CurrentUser _user;
        private readonly IMeshnetStateController _meshnetStateController;
        private readonly IPeriodicTask _periodicTask;
        private bool _taskStarted;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        /// <summary>
        /// Starts as Initializing, so no synchronization runs until an Up status has been reported.
        /// </summary>
        private ServiceStatus _lastServiceStatus = ServiceStatus.Initializing;
        private static readonly TimeSpan _periodicTaskInterval = GetInterval();

        public MeshnetPreferencesHandler(CurrentUser user,
            IMeshnetStateController meshnetStateController,
            IPeriodicTaskFactory periodicTaskFactory)
        {
            _user = user;
            _meshnetStateController = meshnetStateController;
            _periodicTask = periodicTaskFactory.Create(_periodicTaskInterval);
        }

        public async Task OnServiceStatusChanged(ServiceStatusChangedArguments e, CancellationToken cancellationToken)
        {
            // Only a transition into Up synchronizes. Initializing to Up syncs, Up to Up does not,
            // and Up to Down to Up syncs again.
            if (e.Status == ServiceStatus.Up && _lastServiceStatus != ServiceStatus.Up)
            {
                _log.Info($"Service status was changed from {_lastServiceStatus} to {e.Status} , checking if Meshnet needs to turned on or refreshed");
                // Stored before SynchronizeState runs, because it returns early unless it reads
                // Up.
                _lastServiceStatus = e.Status;
                await SynchronizeState();
            }

            _lastServiceStatus = e.Status;
        }

        public async Task OnUserChanged(LorbeRel.Core.Models.Authentication.User user, CancellationToken token)
        {
            // The periodic task is started only once per instance, on the first user change, and
            // keeps using SynchronizeState for each tick.
            if (!_taskStarted)
            {
                _taskStarted = true;
                _periodicTask.Start(SynchronizeState);
            }

            await SynchronizeState();
        }

        public async Task OnAfterStartup()
        {
            await SynchronizeState();
        }

        public int Weight => 2;

        private async Task SynchronizeState()
        {
            if (_lastServiceStatus != ServiceStatus.Up)
            {
                return;
            }

            // The controller decides what to do; this class only passes the current login state.
            await _meshnetStateController.Synchronize(_user.User().IsLoggedIn());
        }

        private static TimeSpan GetInterval()
        {
            return TimeSpan.FromMinutes(5);
        }
    }
}
