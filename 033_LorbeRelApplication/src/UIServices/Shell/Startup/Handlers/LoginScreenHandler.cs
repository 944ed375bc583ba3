/*
 * Shows the login screen at startup and blocks until a login completes. A user who is already
 * logged in skips it with true. Otherwise the window is resized and constrained, navigation runs
 * through the dispatcher, and the result comes from LoginScreenStateWaiter, which finishes when a
 * UserLoggedIn event releases it.
 */
using System;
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

internal class LoginScreenHandler : IStartupViewHandler
{
    private readonly ICurrentUser _currentUser;
    private readonly INavigator _navigator;
    private readonly LoginScreenStateWaiter _loginScreenStateWaiter;
    private readonly IShellWindowController _shellWindowController;
    private readonly IDispatcher _dispatcher;
    private readonly ILogger<LoginScreenHandler> _log;

    public LoginScreenHandler(ICurrentUser currentUser,
         INavigator navigator,
         LoginScreenStateWaiter loginScreenStateWaiter,
         IShellWindowController shellWindowController,
        IDispatcher dispatcher,
        ILogger<LoginScreenHandler> log)
    {
        _currentUser = currentUser;
        _navigator = navigator;
        _loginScreenStateWaiter = loginScreenStateWaiter;
        _shellWindowController = shellWindowController;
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

        // The window is reset before navigating, so the login view opens at the default,
        // constrained size.
        _shellWindowController.SetDefaultWindowSize();
        _shellWindowController.ConstrainWindow();

        // Navigation is dispatched and awaited, so the wait below begins only after the navigation
        // call has run.
        await _dispatcher.InvokeAsync(() => _navigator.NavigateToLogin(ref cancellationToken));

        // The waiter returns true once released, and this method has no path of its own that
        // returns false.
        return await _loginScreenStateWaiter
            .Wait(cancellationToken)
            .ConfigureAwait(false);
    }
}
