/*
 * Lets a startup handler block until a user logs in. Wait suspends on the shared completion waiter
 * under a fixed id, and handling a UserLoggedIn event releases that same id.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.UserSession;
using BrareVan.LorbeRel.Security.Messages.Login;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using IHandlerCompletionWaiter = BrareVan.LorbeRel.Security.Contracts.UserSession.IHandlerCompletionWaiter;

namespace LorbeRel.Application.UIServices.Shell.Startup.Handlers;

/// <summary>
/// Class used for waiting until the UX state is reached
/// </summary>
internal class LoginScreenStateWaiter : IEventHandler<UserLoggedIn>
{
    /// <summary>
    /// The id is static, so a release from any instance targets the same id that every instance's
    /// Wait uses.
    /// </summary>
    private static readonly Guid _waitId = Guid.NewGuid();
    
    private readonly IHandlerCompletionWaiter _completionWaiter;
    private readonly ILogger<LoginScreenStateWaiter> _log;
    
    public LoginScreenStateWaiter(IHandlerCompletionWaiter completionWaiter, ILogger<LoginScreenStateWaiter> log)
    {
        _completionWaiter = completionWaiter;
        _log = log;
    }

    public async Task<bool> Wait(CancellationToken ct)
    {
        await _completionWaiter.Wait(_waitId, ct).ConfigureAwait(false);
        // Reaching this line means the waiter was released, so the result is always true.
        return true;
    }

    public Task Handle(UserLoggedIn notification, CancellationToken cancellationToken)
    {
        // Releasing before logging ends the pending Wait as soon as the login event is handled.
        _completionWaiter.Release(_waitId);
        _log.LogInformation("Finishing Execution of {name} due to user logged in notification", GetType().Name);
        return Task.CompletedTask;
    }
}
