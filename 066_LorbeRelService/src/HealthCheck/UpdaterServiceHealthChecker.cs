/*
 * After startup, checks the updater service hourly. If the service is missing, it publishes a
 * notice and installs it. It then reads the status and publishes a state-change event when the
 * status differs from the last one seen. Finally it starts the service if it is stopped. The last
 * status lives in a field that starts as Uninitialized, so the first check publishes unless the
 * service itself reports Uninitialized. Errors from starting the service are logged and swallowed,
 * while errors from the other steps leave CheckServiceStatus.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Models.Updates;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Service.Updater;

namespace LorbeRel.Service.HealthCheck
{
    public class UpdaterServiceHealthChecker : IAfterStartup
    {
        private readonly ILogger _log;
        private readonly IEventFacade _eventFacade;
        private readonly IPeriodicTask _periodicTask;
        private readonly IServiceInformationProvider _serviceInformationProvider;

        /// <summary>
        /// Holds the last status that was published. Comparing against it means
        /// UpdaterServiceStateChanged is raised only on changes.
        /// </summary>
        private ServiceStatus _lastServiceStatus = ServiceStatus.Uninitialized;
        private readonly IServiceInstaller _serviceInstaller;
        private readonly IUpdaterServiceInstaller _updaterServiceInstaller;

        public UpdaterServiceHealthChecker(
            IServiceInformationProvider serviceInformationProvider,
            IEventFacade eventFacade,
            IPeriodicTaskFactory periodicTaskFactory,
            IServiceInstaller serviceInstaller,
            IUpdaterServiceInstaller updaterServiceInstaller,
            ILogger<UpdaterServiceHealthChecker> logger)
        {
            _eventFacade = eventFacade;
            _serviceInformationProvider = serviceInformationProvider;

            _periodicTask = periodicTaskFactory.Create(TimeSpan.FromMinutes(60));
            _serviceInstaller = serviceInstaller;
            _updaterServiceInstaller = updaterServiceInstaller;
            _log = logger;
        }

        private bool IsUpdaterServiceInstalled()
        {
            return _serviceInformationProvider.IsServiceInstalled("PelmeVikService");
        }

        private ServiceStatus GetUpdaterServiceStatus()
        {
            return _serviceInformationProvider.GetServiceStatus("PelmeVikService");
        }

        private async Task CheckServiceStatus()
        {
            if (!IsUpdaterServiceInstalled())
            {
                // The cast selects the in-process facade's Publish for this notice.
                await ((BrareVan.Communication.InProcess.IEventFacade)_eventFacade).Publish(new UpdaterServiceNotInstalled());

                // The status is read in the same pass after installing, so a fresh install is
                // reported and started without waiting another hour.
                await _updaterServiceInstaller.Install();
            }

            var newStatus = GetUpdaterServiceStatus();
            await UpdateUpdaterServiceStatus(newStatus);

            // Uses the status read above. StartServiceIfStopped checks installation again, so if
            // the install did not take effect the start is skipped.
            StartServiceIfStopped(newStatus);
        }

        private async Task UpdateUpdaterServiceStatus(ServiceStatus newStatus)
        {
            if (newStatus != _lastServiceStatus)
            {
                _lastServiceStatus = newStatus;
                await _eventFacade.Publish(new UpdaterServiceStateChanged(_lastServiceStatus.ToString()));
            }
        }

        private void StartServiceIfStopped(ServiceStatus status)
        {
            if (
                    IsUpdaterServiceInstalled()
                    && status == ServiceStatus.Stopped
                )
            {
                try
                {
                    _serviceInstaller.StartService("PelmeVikService");
                }
                catch (Exception ex)
                {
                    // Logged rather than rethrown, so this check finishes normally and the next
                    // run tries again.
                    _log.LogError(ex, "Error starting updater service");
                }
            }
        }

        public Task OnAfterStartup()
        {
            // Schedules CheckServiceStatus on the one-hour task created in the constructor.
            // OnAfterStartup returns without waiting for any check.
            _periodicTask.Start(
                CheckServiceStatus,
                true);
            return Task.CompletedTask;
        }
    }
}
