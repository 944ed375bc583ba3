/*
 * Handles two event-aggregator messages, a successful password change request and a password found
 * expired at login. In both cases it forwards the message's user to the shared
 * UserChangedEventsSink so the sink's subscribers learn of the user change.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Services.UserSession;
using LorbeRel.Core.Messages.Login;
using LorbeRel.Core.Messages.PasswordChange;

namespace LorbeRel.Application.Core.Commands.PasswordChange
{
    public class NotifyUserLoggedInOnPasswordChangeCommand :
        IHandle<PasswordChangeRequestSuccessfulMessage>,
        IHandle<PasswordExpiredOnLoginMessage>
    {
        private readonly UserChangedEventsSink _eventsSink;

        public NotifyUserLoggedInOnPasswordChangeCommand(UserChangedEventsSink eventsSink)
        {
            _eventsSink = eventsSink;
        }

        /// <summary>
        /// The cancellation token is not handed on to the sink.
        /// </summary>
        public async Task HandleAsync(PasswordChangeRequestSuccessfulMessage message, CancellationToken cancellationToken)
        {
            await _eventsSink.NotifyAllAsync(message.User);
        }

        public async Task HandleAsync(PasswordExpiredOnLoginMessage message, CancellationToken cancellationToken)
        {
            await _eventsSink.NotifyAllAsync(message.User);
        }
    }
}
