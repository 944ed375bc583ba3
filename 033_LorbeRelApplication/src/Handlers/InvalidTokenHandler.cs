/*
 * Reacts to TokenInvalidated messages by logging out a logged-in user or, when no user is logged
 * in, asking meshnet to clean up its keys. OnAfterInit registers HandleLogout with the subscriber,
 * so no message is handled before that startup hook runs. The logout first looks in the event
 * store for a logout-from-notification-center event tied to the current session. When that event
 * is missing and the VPN is active, it logs and returns, leaving the session, token and connection
 * untouched. Otherwise a logged-in user's session and token are cleared, an active VPN is
 * disconnected, and UI and bus notifications are fired without awaiting.
 */
using Microsoft.Extensions.Logging;
using Melranex.Communication.Ipc.Discovery.PubSub;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Events;
using BrareVan.LorbeRel.Security.Contracts.UserSession;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Session;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Errors;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.Notifications.Meshnet;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Resources;
using LorbeRel.Shared;
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.UserSession;

namespace LorbeRel.Application.Handlers
{
    public class InvalidTokenHandler : IAfterInit
    {
        private readonly ICurrentUser _currentUser;
        private readonly IEventFacade _eventFacade;
        private readonly IEventStoreRepository _eventStoreRepository;
        private readonly ILogger<InvalidTokenHandler> _log;
        private readonly IMessagingBus _messagingBus;
        private readonly IVpnConnectionController _vpnConnectionController;
        private readonly ICurrentUserManager _currentUserManager;
        private readonly IVpnConnectionStateService _vpnConnectionStateService;
        private readonly IUserTokenProvider _userTokenProvider;
        private readonly ISubscriber _subscriber;
        private readonly ISessionManagerClient _sessionClient;

        public InvalidTokenHandler(
            IVpnConnectionController vpnConnectionController,
            IEventFacade eventFacade,
            ICurrentUser currentUser,
            IMessagingBus messagingBus,
            IEventStoreRepository eventStoreRepository,
            ICurrentUserManager currentUserManager,
            IVpnConnectionStateService vpnConnectionStateService,
            IUserTokenProvider userTokenProvider,
            ILogger<InvalidTokenHandler> log,
            ISubscriber subscriber,
            ISessionManagerClient sessionClient)
        {
            _vpnConnectionController = vpnConnectionController;
            _eventFacade = eventFacade;
            _currentUser = currentUser;
            _messagingBus = messagingBus;
            _eventStoreRepository = eventStoreRepository;
            _currentUserManager = currentUserManager;
            _vpnConnectionStateService = vpnConnectionStateService;
            _userTokenProvider = userTokenProvider;
            _log = log;
            _subscriber = subscriber;
            _sessionClient = sessionClient;
        }

        public Task OnAfterInit()
        {
            // Only TokenInvalidated messages reach HandleLogout; until this subscription is made,
            // token invalidations are not handled here.
            _subscriber.Subscribe<TokenInvalidated>(HandleLogout);
            return Task.CompletedTask;
        }

        public async Task HandleLogout(TokenInvalidated message)
        {
            await PerformUserLogout(message);
        }

        private async Task PerformUserLogout(TokenInvalidated message)
        {
            // The session is fetched first so the event lookup is scoped to it. A stored event
            // lets logout proceed even with an active VPN. A missing event blocks logout only
            // while the VPN is active. Example: no event and VPN inactive, so the code falls
            // through to the logged-in check.
            if (await _eventStoreRepository.Get<LogoutFromNotificationCenterReceivedMessagingBusEvent>(await _sessionClient.GetSession()) is null &&
                _vpnConnectionStateService.IsActive)
            {
                _log.LogInformation($"Logout skipped because nc message not received and vpn connection is active");
                return;
            }
            if (_currentUser.IsLoggedIn())
            {
                // User data is cleared before the token info is removed, and both happen before
                // any VPN disconnect or UI notification.
                await _currentUserManager.Clear();
                await _userTokenProvider.RemoveTokenInfoAsync().ConfigureAwait(false);
                if (_vpnConnectionStateService.IsActive)
                {
                    // The disconnect is tagged with the LogoutTokenExpired origin in its analytics
                    // data.
                    await _vpnConnectionController.Disconnect(new DisconnectAnalyticsData
                    {
                        Origin = DisconnectOrigin.LogoutTokenExpired
                    });
                }

                // From here on, each returned task is passed to SafeIgnore instead of being
                // awaited, so PerformUserLogout can finish before these publishes and events
                // complete.
                _eventFacade.PublishOnUIThreadAsync(new UserUnauthenthicated())
                    .SafeIgnore();

                // The login screen error carries the translated session-expired title and the
                // re-login message.
                _eventFacade.PublishOnUIThreadAsync(new LoginScreenError(
                        TranslationKeys.SessionExpired.GetValue(), TranslationKeys.RelogInToLorbeRel.GetValue()))
                    .SafeIgnore();

                // The logout attempt notification is raised before the logout notification, and
                // both use LogoutReceived as their source.
                _messagingBus.RaiseEvent(new LogoutAttemptNotification(LogoutSource.LogoutReceived))
                    .SafeIgnore();

                _messagingBus.RaiseEvent(new LogoutNotification(LogoutSource.LogoutReceived))
                    .SafeIgnore();
            }
            else
            {
                // Tell meshnet to disable itself and wait until event is received.
                await _eventFacade.PublishAsync(new MeshnetCleanupKeysNeeded());
                // In this branch the token removal runs only after the meshnet cleanup publish has
                // completed, and it has no ConfigureAwait(false).
                await _userTokenProvider.RemoveTokenInfoAsync();
            }
        }
    }
}
