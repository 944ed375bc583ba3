/*
 * Keeps the updater product registered in the Windows registry: every hour it checks the
 * registration and, if it is missing, adds it with the URL from IUpdateUrlResolver. Checking
 * starts in the constructor, so creating an instance is enough to begin it.
 */
using System;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Interfaces.WindowsRegistry;
using LorbeRel.Core.PeriodicTasks;
using System.Threading.Tasks;

namespace LorbeRel.Service.HealthCheck
{
    public class UpdaterServiceRegistrationChecker
    {
        /// <summary>
        /// Static and computed once, so every instance uses the same one-hour interval.
        /// </summary>
        private static readonly TimeSpan _checkInterval = GetInterval();

        private readonly IRegistryFacade _registryFacade;
        private readonly IUpdateUrlResolver _updateUrlResolver;
        private readonly IPeriodicTask _periodicTask;

        public UpdaterServiceRegistrationChecker(
            IPeriodicTaskFactory periodicTaskFactory,
            IRegistryFacade registryFacade,
            IUpdateUrlResolver updateUrlResolver)
        {
            _registryFacade = registryFacade;
            _updateUrlResolver = updateUrlResolver;
            _periodicTask = periodicTaskFactory.Create(_checkInterval);
            _periodicTask.Start(RunCheck, true);
        }

        private async Task RunCheck()
        {
            if (!_registryFacade.IsUpdaterProductRegistered())
            {
                // The URL is resolved only when a registration has to be written.
                _registryFacade.AddUpdaterProduct("LorbeRel", _updateUrlResolver.Resolve());
            }

            // Lets the synchronous check fit the Task-returning callback that the periodic task
            // expects.
            await Task.CompletedTask;
        }

        private static TimeSpan GetInterval()
        {
            return TimeSpan.FromHours(1);
        }
    }
}
