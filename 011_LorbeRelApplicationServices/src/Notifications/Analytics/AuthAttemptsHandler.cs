/*
 * Records login, sign-up and token-renewal-start events as pending auth attempts in a shared
 * repository, which LoginAnalyticsHandler reads to time how long each attempt took to resolve.
 * LoginAttempted and SignUpAttempted arrive as event handlers, while TokenRenewalInitiated arrives
 * through a subscription made in the constructor.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using BrareVan.Communication.InProcess;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Events;

namespace LorbeRel.Application.Services.Notifications.Analytics;

public class AuthAttemptsHandler : IEventHandler<LoginAttempted>, IEventHandler<SignUpAttempted>
{
    private readonly IAuthAttemptRepository _authAttemptRepository;

    public AuthAttemptsHandler(
        IEventTarget events,
        IAuthAttemptRepository authAttemptRepository)
    {
        // The subscription is registered as soon as the handler is constructed, so renewal starts
        // are recorded only once an instance exists.
        events.Subscribe<TokenRenewalInitiated>(Handle);
        _authAttemptRepository = authAttemptRepository;
    }
    

    public async Task Handle(LoginAttempted notification, CancellationToken token)
    {
        _authAttemptRepository.Clear();
        _authAttemptRepository.AddAttempt(notification);
        await Task.CompletedTask;
    }

    public async Task Handle(SignUpAttempted notification, CancellationToken token)
    {
        _authAttemptRepository.Clear();
        _authAttemptRepository.AddAttempt(notification);
        await Task.CompletedTask;
    }

    private async Task Handle(TokenRenewalInitiated notification)
    {
        _authAttemptRepository.Clear();
        _authAttemptRepository.AddAttempt(notification);
        await Task.CompletedTask;
    }
}
