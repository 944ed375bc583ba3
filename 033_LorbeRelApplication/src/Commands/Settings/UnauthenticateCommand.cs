/*
 * Handles a LogoutTriggered UI event by clearing the current user, calling the authenticator's
 * unauthenticate step and removing the stored token info. Each step is awaited in turn, so the
 * next one starts only after the previous one completes.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.UserSession;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.UserSession;

namespace LorbeRel.Application.Commands.Settings
{
    public class UnauthenticateCommand : IUiEventHandler<LogoutTriggered>
    {
        private readonly ICurrentUserManager _currentUserManager;
        private readonly IAuthenticator _authenticator;
        private readonly IUserTokenProvider _userTokenProvider;

        public UnauthenticateCommand(ICurrentUserManager currentUserManager,
            IAuthenticator authenticator,
            IUserTokenProvider userTokenProvider)
        {
            _currentUserManager = currentUserManager;
            _authenticator = authenticator;
            _userTokenProvider = userTokenProvider;
        }

        public async Task Handle(LogoutTriggered message, CancellationToken cancellationToken)
        {
            await _currentUserManager.Clear();
            await _authenticator.UnAuthenticate();
            // Only this last await uses ConfigureAwait(false), so the two earlier steps resume on
            // the captured context.
            await _userTokenProvider.RemoveTokenInfoAsync().ConfigureAwait(false);
        }
    }
}
