/*
 * Handles each UserLoggedIn event by handing its user to the current-user manager, so later
 * readers of the current user see the newly logged-in account.
 */
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.UserSession;
using BrareVan.LorbeRel.Security.Messages.Login;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.UserSession;

namespace LorbeRel.Application.Commands.Login;

public class NotifyUserLoggedInCommand : IEventHandler<UserLoggedIn>
{
    private readonly ICurrentUserManager _currentUserManager;

    public NotifyUserLoggedInCommand(
        ICurrentUserManager currentUserManager)
    {
        _currentUserManager = currentUserManager;
    }

    public Task Handle(UserLoggedIn message, CancellationToken cancellationToken)
    {
        _currentUserManager.SetUser(message.User);
        // The handler does no asynchronous work, so it returns an already completed task.
        return Task.CompletedTask;
    }
}
