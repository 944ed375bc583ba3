/*
 * Logs the user out, either when a LogoutRequested notification arrives or, once OnAfterInit has
 * subscribed, when a TokenInvalidated event is received with the TokenValidator origin. Logout
 * first asks for a VPN disconnect if a connection is active. Then, only if a user is logged in, it
 * publishes LogoutAttempt, clears the current user, starts token removal without awaiting it,
 * publishes UserUnauthenthicated, publishes LoginScreenError for every origin except User, and
 * finally publishes LogoutSuccess. Any exception publishes LogoutError and is logged instead.
 * WaitForFullyLoggedOut hands out the task of the completion source that token removal creates and
 * completes.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Events;
using BrareVan.LorbeRel.Security.Contracts.UserSession;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Errors;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.UserSession;

namespace LorbeRel.Application.Services.Authentication;

/// <summary>
/// Handles logout request.
/// </summary>
public class LogoutHandler : IAfterInit, IEventHandler<LogoutRequested>, INotificationHandler<LogoutRequested>,
    ILogoutHandler
{
    private readonly ICurrentUserManager _currentUserManager;
    private readonly IUserTokenProvider _userTokenProvider;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly IEventFacade _eventFacade;
    private readonly ICurrentUser _currentUser;
    private readonly ILorbeRelAuthorizer _authorizer;
    private readonly IEventTarget _events;
    private readonly ILogger<LogoutHandler> _logger;
    /// <summary>
    /// Stays null until the first token removal starts, and each later removal replaces it.
    /// WaitForFullyLoggedOut therefore tracks only the latest removal.
    /// </summary>
    private TaskCompletionSource? _logoutTaskCompletionSource;

    /// <summary>
    /// Initializes a new instance of the <see cref="LogoutHandler"/> class.
    /// </summary>
    /// <param name="currentUserManager">An instance of <see cref="ICurrentUserManager"/>.</param>
    /// <param name="userTokenProvider">An instance of <see cref="IUserTokenProvider"/>.</param>
    /// <param name="vpnConnectionStateService">An instance of <see cref="IVpnConnectionStateService"/>.</param>
    /// <param name="eventFacade">An instance of <see cref="IEventFacade"/>.</param>
    /// <param name="currentUser">An instance of <see cref="ICurrentUser"/>.</param>
    /// <param name="authorizer">An instance of <see cref="ILorbeRelAuthorizer"/>.</param>
    /// <param name="events">Event publisher.</param>
    /// <param name="logger">Logger instance.</param>
    public LogoutHandler(
        ICurrentUserManager currentUserManager,
        IUserTokenProvider userTokenProvider,
        IVpnConnectionStateService vpnConnectionStateService,
        IEventFacade eventFacade,
        ICurrentUser currentUser,
        ILorbeRelAuthorizer authorizer,
        IEventTarget events,
        ILogger<LogoutHandler> logger)
    {
        _currentUserManager = currentUserManager;
        _userTokenProvider = userTokenProvider;
        _vpnConnectionStateService = vpnConnectionStateService;
        _eventFacade = eventFacade;
        _currentUser = currentUser;
        _authorizer = authorizer;
        _events = events;
        _logger = logger;
    }

    /// <inheritdoc />
    public Task OnAfterInit()
    {
        // Token invalidation goes through the same Logout path as a user request. Nothing reacts
        // to TokenInvalidated until this subscription has been made.
        _events.Subscribe<TokenInvalidated>(HandleTokenInvalidated);

        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public Task Handle(LogoutRequested notification, CancellationToken cancellationToken)
    {
        return Logout(notification.Origin);
    }

    /// <inheritdoc />
    public Task WaitForFullyLoggedOut()
    {
        // Before any logout has reached token removal the field is null, so callers get an already
        // completed task and do not block.
        return _logoutTaskCompletionSource?.Task ?? Task.CompletedTask;
    }

    private Task HandleTokenInvalidated(TokenInvalidated _)
    {
        return Logout(LogoutOrigin.TokenValidator);
    }

    private async Task Logout(LogoutOrigin origin)
    {
        _logger.LogInformation("Handling logout, origin: {origin}", origin);
        try
        {
            // The disconnect comes before the logged-in check, so an active VPN is disconnected
            // even when no user is logged in.
            Disconnect(origin);

            // When nobody is logged in, no LogoutAttempt, UserUnauthenthicated or LogoutSuccess is
            // published. A repeated logout request therefore does nothing beyond the disconnect
            // check.
            if (_currentUser.IsLoggedIn())
            {
                _eventFacade.PublishAndForget(new LogoutAttempt(origin));
                _currentUserManager.Clear();

                // The task is not awaited. An async method runs synchronously up to its first
                // await, so the completion source already exists before UserUnauthenthicated is
                // published, and any waiter gets the new task.
                RemoveTokenAfterUnAuthorize(origin).SafeIgnore(_logger);
                await _eventFacade.PublishAsync(new UserUnauthenthicated()).ConfigureAwait(false);

                await PublishErrors(origin);
                _logger.LogInformation("Handling logout succeeded, origin: {origin}", origin);
                _eventFacade.PublishAndForget(new LogoutSuccess(origin));
            }
        }
        catch (Exception e)
        {
            // Exceptions from the disconnect or from any publish end up here. LogoutSuccess is
            // then not published; LogoutError is published instead.
            HandleException(e, origin);
        }
    }

    private async Task RemoveTokenAfterUnAuthorize(LogoutOrigin origin)
    {
        try
        {
            _logger.LogInformation("Removing token information after unauthorization...");
            _logoutTaskCompletionSource = new TaskCompletionSource();

            // NotificationCenter logouts are requested only after the forced reauthorization has
            // failed, and for them UnAuthorize is not called. The token info is still removed.
            if (origin != LogoutOrigin.NotificationCenter)
            {
                await _authorizer.UnAuthorize().ConfigureAwait(false);
            }

            await _userTokenProvider.RemoveTokenInfoAsync().ConfigureAwait(false);
        }
        catch (Exception e)
        {
            // Because Logout does not await this method, a failure here publishes LogoutError even
            // when Logout goes on to publish LogoutSuccess.
            HandleException(e, origin);
        }
        finally
        {
            // Running in finally releases waiters even when removal fails. TrySetResult does not
            // throw if the source is already completed.
            _logoutTaskCompletionSource?.TrySetResult();
            _logger.LogInformation("Removing token information after unauthorization... DONE!");
        }
    }

    private void HandleException(Exception e, LogoutOrigin origin)
    {
        _eventFacade.PublishAndForget(new LogoutError(origin));
        _logger.LogErrorReport(e, "Handling logout failed, origin: {origin}", origin);
    }

    private void Disconnect(LogoutOrigin origin)
    {
        if (!_vpnConnectionStateService.IsActive)
        {
            return;
        }

        var disconnectAnalyticsData = new DisconnectAnalyticsData
        {
            Origin = DetermineDisconnectOrigin(origin),
        };

        // The request is published fire-and-forget, so logout carries on without waiting for the
        // disconnect to finish.
        _eventFacade.PublishAndForget(new LegacyDisconnectRequested(
            disconnectAnalyticsData));
    }

    private async Task PublishErrors(LogoutOrigin origin)
    {
        // A user-initiated logout shows no login screen error. Token, notification center and any
        // other origin publish LoginScreenError.
        if (origin != LogoutOrigin.User)
        {
            await _eventFacade.PublishAsync(new LoginScreenError());
        }
    }

    private static DisconnectOrigin DetermineDisconnectOrigin(LogoutOrigin logoutOrigin)
    {
        // For example, TokenValidator maps to Automatic and User maps to GrzUi, while
        // StartupFlowRejected falls to the default and maps to Unknown.
        return logoutOrigin switch
        {
            LogoutOrigin.TokenValidator => DisconnectOrigin.Automatic,
            LogoutOrigin.NotificationCenter => DisconnectOrigin.Automatic,
            LogoutOrigin.User => DisconnectOrigin.GrzUi,
            _ => DisconnectOrigin.Unknown,
        };
    }
}
