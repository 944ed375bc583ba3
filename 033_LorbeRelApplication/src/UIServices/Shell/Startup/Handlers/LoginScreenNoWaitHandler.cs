/*
 * Navigates to the login screen at startup without waiting for a login. A user who is already
 * logged in skips navigation. Otherwise navigation is dispatched and awaited. Either way it
 * returns true, so startup continues at once, unlike LoginScreenHandler, which blocks until
 * UserLoggedIn.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.UserSession;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;

namespace LorbeRel.Application.UIServices.Shell.Startup.Handlers;

internal class LoginScreenNoWaitHandler : IStartupViewHandler
{
    private readonly ICurrentUser _currentUser;
    private readonly INavigator _navigator;
    private readonly IDispatcher _dispatcher;
    private readonly ILogger<LoginScreenHandler> _log;

    public LoginScreenNoWaitHandler(ICurrentUser currentUser,
         INavigator navigator,
        IDispatcher dispatcher,
        ILogger<LoginScreenHandler> log)
    {
        _currentUser = currentUser;
        _navigator = navigator;
        _dispatcher = dispatcher;
        _log = log;
    }

    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        _log.LogInformation("Starting Executing {name}", GetType().Name);

        if (_currentUser.IsLoggedIn())
        {
            _log.LogInformation("Finished Executing {name} due to user being logged in", GetType().Name);
            return true;
        }

        // Navigation is awaited so it has been dispatched before the handler reports completion.
        await _dispatcher.InvokeAsync(() => _navigator.NavigateToLogin(ref cancellationToken));

        // Returns true even though no login has happened yet, so the following startup steps run
        // with the login screen showing.
        return true;
    }
}
