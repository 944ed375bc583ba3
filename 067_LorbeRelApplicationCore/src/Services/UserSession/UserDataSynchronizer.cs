/*
 * Periodically re-authenticates the current user and announces the result. The constructor builds
 * a persisted periodic task keyed by a fixed job id, with a dispatcher timer checking every hour
 * and a 24-hour synchronization period. OnAfterStartup starts the task, and each run calls
 * TryAuthenticate. A successful authentication raises UserChanged, which CurrentUserMonitor
 * forwards to the current user manager.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.Deprecation;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.PeriodicTasks;

namespace LorbeRel.Application.Core.Services.UserSession
{
    public sealed class UserDataSynchronizer : IAfterStartup, IAppEvent, IDisposable
    {
        private readonly IAppDeprecationService _appDeprecationService;
        private readonly IAuthenticator _authenticator;
        private readonly IPeriodicTask _periodicTask;
        /// <summary>
        /// This is the fixed key the persisted task is created under.
        /// </summary>
        private readonly Guid _jobId = new Guid("2713CB49-75D8-40BA-BFD6-FE6F0EFF79EF");

        public UserDataSynchronizer(IAuthenticator authenticator, IPeriodicTaskFactory periodicTaskFactory, IAppDeprecationService appDeprecationService)
        {
            _authenticator = authenticator;
            _periodicTask = periodicTaskFactory.CreatePersistedPeriodicTask(_jobId,
                new DispatcherTimerPeriodicTask(UserSynchronizationCheckPeriod()),
                UserSynchronizationPeriod());
            _appDeprecationService = appDeprecationService;
        }

        public event EventHandler<UserEventArgs> UserChanged;

        public async Task OnAfterStartup()
        {
            _periodicTask.Start(async () =>
            {
                await TryAuthenticate();
            }, true);

            await Task.CompletedTask;
        }

        /// <summary>
        /// Runs the deprecation check first unless told not to, then asks the authenticator for the
        /// current user. UserChanged is raised only on success, and the same success flag is
        /// returned, so callers and listeners see the same outcome.
        /// </summary>
        public async Task<bool> TryAuthenticate(bool checkDeprecation = true)
        {
            if (checkDeprecation)
            {
                await _appDeprecationService.DeprecationCheck();
            }

            var authenticationResult = await _authenticator.GetCurrentUser();

            if (authenticationResult.Success)
            {
                UserChanged?.Invoke(this, new UserEventArgs(authenticationResult.User));
            }

            return authenticationResult.Success;
        }

        private TimeSpan UserSynchronizationCheckPeriod()
        {
            return TimeSpan.FromHours(1);
        }

        private TimeSpan UserSynchronizationPeriod()
        {
            return TimeSpan.FromHours(24);
        }

        public void Dispose()
        {
            _periodicTask?.Dispose();
        }
    }
}
