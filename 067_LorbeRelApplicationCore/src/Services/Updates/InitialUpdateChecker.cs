/*
 * Schedules one automatic update check after startup. OnAfterStartup starts a one-time task
 * created with a one-minute interval. When that task fires, it publishes a CheckForUpdatesMessage
 * built with no channel argument, which follows the same route as a check the user asks for.
 */
using System;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.PeriodicTasks;

namespace LorbeRel.Application.Core.Services.Updates
{
    public class InitialUpdateChecker : IAfterStartup, IAppEvent
    {
        private readonly IEventFacade _eventFacade;
        /// <summary>
        /// This is the delay given to the one-time task factory. Because it is static, every
        /// instance shares it.
        /// </summary>
        private static readonly TimeSpan _checkInterval = TimeSpan.FromMinutes(1);
        private readonly IPeriodicTask _periodicTask;

        public InitialUpdateChecker(IPeriodicTaskFactory periodicTaskFactory, IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
            _periodicTask = periodicTaskFactory.CreateOneTime(_checkInterval);
        }

        private async Task PerformInitialUpdateCheck()
        {
            await _eventFacade.PublishOnUIThreadAsync(new CheckForUpdatesMessage());
        }

        public async Task OnAfterStartup()
        {
            _periodicTask.Start(PerformInitialUpdateCheck, false);

            await Task.CompletedTask;
        }
    }
}
