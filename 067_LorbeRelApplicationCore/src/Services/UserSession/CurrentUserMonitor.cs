/*
 * Keeps the current user manager in step with user changes. OnBeforeStartup attaches one handler
 * to the UserChanged events of Onboarding and UserDataSynchronizer. The handler passes each
 * event's user to SetUser.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.Shell;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Interfaces.UserSession;
using LorbeRel.Core.Models.Users;

namespace LorbeRel.Application.Core.Services.UserSession
{
    public class CurrentUserMonitor : LorbeRel.Core.Contracts.Interfaces.Startup.IBeforeStartup, IAppEvent
    {
        private readonly ICurrentUserManager _currentUserManager;
        private readonly Onboarding _onboarding;
        private readonly UserDataSynchronizer _userDataSynchronizer;

        public CurrentUserMonitor(ICurrentUserManager currentUserManager, Onboarding onboarding, UserDataSynchronizer userDataSynchronizer)
        {
            _currentUserManager = currentUserManager;
            _onboarding = onboarding;
            _userDataSynchronizer = userDataSynchronizer;
        }

        public Task OnBeforeStartup()
        {
            // Handlers are never detached, so the manager follows both sources for the rest of the
            // process.
            _onboarding.UserChanged += OnUserChanged;
            _userDataSynchronizer.UserChanged += OnUserChanged;
            return Task.CompletedTask;
        }

        private void OnUserChanged(object sender, UserEventArgs e)
        {
            _currentUserManager.SetUser(e.User);
        }
    }
}
