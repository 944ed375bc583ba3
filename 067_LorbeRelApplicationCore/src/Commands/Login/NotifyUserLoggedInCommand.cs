/*
 * Handles a UserLoggedInMessage by passing the message's user to the current-user manager and
 * awaiting that call, so the handler finishes only after SetUser completes. The cancellation token
 * is accepted but not used.
 */
using Caliburn.Micro;
using LorbeRel.Core.Interfaces.UserSession;
using LorbeRel.Core.Messages.Login;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Commands.Login
{
    public class NotifyUserLoggedInCommand : IHandle<UserLoggedInMessage>
    {
        private readonly ICurrentUserManager _currentUserManager;

        public NotifyUserLoggedInCommand(ICurrentUserManager currentUserManager)
        {
            _currentUserManager = currentUserManager;
        }

        public async Task HandleAsync(UserLoggedInMessage message, CancellationToken cancellationToken)
        {
            await _currentUserManager.SetUser(message.User);
        }
    }
}
