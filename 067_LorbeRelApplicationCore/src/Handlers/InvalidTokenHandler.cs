/*
 * Reacts to a bus event saying the user's token is no longer valid. It first asks the event store
 * whether a notification-center logout message was recorded for the same session. If none was
 * recorded and the VPN is active, nothing happens. Otherwise, a logged-in user is disconnected
 * from the VPN, unauthenticated, cleared, shown the login screen with a token-invalid message, and
 * announced as logged out on the messaging bus. If no user is logged in, only a meshnet key
 * cleanup is requested.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Interfaces.UserSession;
using LorbeRel.Core.Messages.Login;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.Notifications.Meshnet;
using LorbeRel.Core.Models.Users;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.Handlers
{
    public class InvalidTokenHandler : IHandleMessage<UserTokenInvalidMessagingBusEvent>
    {
        private readonly IAuthenticator _authenticator;
        private readonly CurrentUser _currentUser;
        private readonly IEventFacade _eventFacade;
        private readonly IEventStoreRepository _eventStoreRepository;
        private readonly IMessagingBus _messagingBus;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly ICurrentUserManager _currentUserManager;

        public InvalidTokenHandler(IUiVpnConnection uiVpnConnection, IEventFacade eventFacade,
            IAuthenticator authenticator, CurrentUser currentUser, IMessagingBus messagingBus,
            IEventStoreRepository eventStoreRepository, ICurrentUserManager currentUserManager)
        {
            _uiVpnConnection = uiVpnConnection;
            _eventFacade = eventFacade;
            _authenticator = authenticator;
            _currentUser = currentUser;
            _messagingBus = messagingBus;
            _eventStoreRepository = eventStoreRepository;
            _currentUserManager = currentUserManager;
        }

        public async Task Handle(UserTokenInvalidMessagingBusEvent message)
        {
            // A null result means no logout message was stored for this session.
            var logoutMessageReceived = await _eventStoreRepository.Get<LogoutFromNotificationCenterReceivedMessagingBusEvent>(message.SessionId);
            var vpnIsConnected = _uiVpnConnection.IsActive();

            // For example, no stored logout with the VPN connected returns early. A stored logout,
            // or a VPN that is down, continues to the logout or cleanup path.
            if (logoutMessageReceived == null && vpnIsConnected)
            {
                _log.Info("Logout skipped because nc message not received and vpn connection is active");
                return;
            }
            
            if (_currentUser.User().IsLoggedIn())
            {
                // The VPN state is queried again here: when a stored logout let execution through,
                // the VPN may still be active, and it is disconnected before the session is
                // dropped.
                if (_uiVpnConnection.IsActive())
                {
                    await _uiVpnConnection.Disconnect();
                }
                
                // Unauthenticating and clearing the user are awaited before the login screen is
                // published, so the screen appears only after the session is gone.
                await _authenticator.UnAuthenticate();
                await _currentUserManager.Clear();
                await _eventFacade.PublishOnUIThreadAsync(new ShowLoginScreenMessage(
                    TranslationKeys.AppMessagePopupMessageTokenInvalidTitle.GetValue(),
                    TranslationKeys.AppMessagePopupMessageTokenInvalidDescription.GetValue()));
                
                // The logout-attempt notification is raised before the completed logout, and both
                // are tagged with token expiry as their source.
                await _messagingBus.RaiseEvent(new LogoutAttemptNotification(LogoutSource.TokenExpired));
                await _messagingBus.RaiseEvent(new LogoutNotification(LogoutSource.TokenExpired));

            }
            else
            {
                // With no logged-in user there is nothing to log out, so only a meshnet key
                // cleanup event is published.
                await _eventFacade.Publish(new MeshnetCleanupKeysNeeded());
            }
        }
    }
}
