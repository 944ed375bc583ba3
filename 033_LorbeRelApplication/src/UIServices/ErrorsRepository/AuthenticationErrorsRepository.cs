/*
 * Collects authentication failures that arrive as UI events and holds them until the UI reads
 * them. Each of the four handlers turns its event into an AuthenticationError, queues it and then
 * publishes a payload-free AuthenticationErrorOccurred. Listeners then call DequeueLastError to
 * get the details. Clear discards everything still queued.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Security.Messages.Login;
using LorbeRel.Core.Models.Errors;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.UIServices.ErrorsRepository;

public class AuthenticationErrorsRepository : IAuthenticationErrorsRepository,
    IUiEventHandler<DeepLinkLoginErrorOccurred>,
    IUiEventHandler<LoginError>,
    IUiEventHandler<UserRegisterError>,
    IUiEventHandler<LoginScreenError>
{
    /// <summary>
    /// Not readonly, because Clear replaces it with a new empty queue instead of draining it.
    /// </summary>
    private ConcurrentQueue<AuthenticationError> _errorsQueue;
    private readonly ILogger _logger;
    private readonly IEventFacade _eventFacade;
    private readonly IDeveloperAnalytics _developerAnalytics;

    public AuthenticationErrorsRepository(ILogger<AuthenticationErrorsRepository> logger, IEventFacade eventFacade, IDeveloperAnalytics developerAnalytics)
    {
        _errorsQueue = new ConcurrentQueue<AuthenticationError>();
        _logger = logger;
        _eventFacade = eventFacade;
        _developerAnalytics = developerAnalytics;
    }

    public async Task Handle(LoginError notification, CancellationToken cancellationToken)
    {
        var authenticationError = new AuthenticationError()
        {
            ErrorType = AuthenticationErrorType.LoginError,
            ApiResult = notification.ResultType
        };

        await FireNewAuthenticationErrorEvent(authenticationError);
    }

    public async Task Handle(UserRegisterError notification, CancellationToken cancellationToken)
    {
        var authenticationError = new AuthenticationError()
        {
            ErrorType = AuthenticationErrorType.RegisterError,
            ApiResult = notification.ResultType
        };

        await FireNewAuthenticationErrorEvent(authenticationError);
    }

    /// <summary>
    /// Deep-link and login-screen errors carry no API result, so ApiResult keeps the default value
    /// of its enum.
    /// </summary>
    public async Task Handle(DeepLinkLoginErrorOccurred deepLinkError, CancellationToken cancellationToken)
    {
        var authenticationError = new AuthenticationError()
        {
            ErrorType = AuthenticationErrorType.DeepLinkLoginError,
        };

        await FireNewAuthenticationErrorEvent(authenticationError);
    }

    public async Task Handle(LoginScreenError notification, CancellationToken cancellationToken)
    {
        var authenticationError = new AuthenticationError()
        {
            ErrorType = AuthenticationErrorType.LoginScreenError,
        };

        await FireNewAuthenticationErrorEvent(authenticationError);
    }

    /// <summary>
    /// TryDequeue takes the oldest queued error, not the newest. On an empty queue it returns null
    /// through the out variable, and a caught exception also ends in null.
    /// </summary>
    public AuthenticationError? DequeueLastError()
    {
        try
        {
            _errorsQueue.TryDequeue(out var result);
            return result;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Try dequeue last authentication error failed.");
        }
        return null;
    }

    public void Clear()
    {
        _errorsQueue = new ConcurrentQueue<AuthenticationError>();
    }

    /// <summary>
    /// The error is queued before the event is published, so a handler that reacts at once finds it
    /// in the queue. The publish is not tied to the incoming handler's cancellation token.
    /// </summary>
    private async Task FireNewAuthenticationErrorEvent(AuthenticationError authenticationError)
    {
        _errorsQueue.Enqueue(authenticationError);
        await _eventFacade.PublishAsync(new AuthenticationErrorOccurred(), CancellationToken.None);
    }
}
