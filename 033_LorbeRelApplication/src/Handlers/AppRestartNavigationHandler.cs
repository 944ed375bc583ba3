using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using LorbeRel.Core.Messages.Updates;

namespace LorbeRel.Application.Handlers;

/// <summary>
/// Navigation handler for AppRestartClicked that closes the main window.
/// </summary>
public class AppRestartNavigationHandler : IUiEventHandler<AppRestartClicked>
{
    /// <summary>
    /// Closes the main window when the user asks for an update restart, so the window is gone
    /// before the app restarts.
    /// </summary>
    private readonly INavigator _navigator;

    public AppRestartNavigationHandler(INavigator navigator)
    {
        _navigator = navigator;
    }

    /// <summary>
    /// Handles AppRestartClicked by closing the main window.
    /// </summary>
    public async Task Handle(AppRestartClicked message, CancellationToken cancellationToken)
    {
        // The token is passed by reference, so the navigator may replace the caller's token while
        // closing.
        await _navigator.NavigateToClosing(ref cancellationToken);
    }
}
