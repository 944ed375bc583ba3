/*
 * Handles a LogoutClickedMessage by clearing the current user and then asking the authenticator to
 * unauthenticate. The second call starts only after the first has completed, so the two run
 * strictly in sequence.
 */
using Caliburn.Micro;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.UserSession;
using LorbeRel.Core.Messages.Settings;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Commands.Settings
{
    public class UnauthenticateCommand : IHandle<LogoutClickedMessage>
    {
        private readonly ICurrentUserManager _currentUserManager;
        private readonly IAuthenticator _authenticator;

        public UnauthenticateCommand(ICurrentUserManager currentUserManager, IAuthenticator authenticator)
        {
            _currentUserManager = currentUserManager;
            _authenticator = authenticator;
        }

        public async Task HandleAsync(LogoutClickedMessage message, CancellationToken cancellationToken)
        {
            await _currentUserManager.Clear();
            // Runs only if Clear completed without throwing; if Clear throws, this call is
            // skipped.
            await _authenticator.UnAuthenticate();
        }
    }
}
