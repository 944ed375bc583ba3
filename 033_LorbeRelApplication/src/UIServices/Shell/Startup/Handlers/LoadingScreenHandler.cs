/*
 * Startup view handler that navigates to the loading view and reports true once the dispatcher
 * call completes.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;

namespace LorbeRel.Application.UIServices.Shell.Startup.Handlers;

internal class LoadingScreenHandler(
    INavigator navigator,
    IDispatcher dispatcher,
    ILogger<LoadingScreenHandler> log)
    : IStartupViewHandler
{
    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        log.LogInformation("Starting Executing {name}", GetType().Name);
        // Navigation runs through the dispatcher rather than directly on the calling thread. The
        // handler's cancellation token is passed on to the navigation call.
        await dispatcher.InvokeAsync(() => navigator.NavigateToLoading(cancellationToken));
        log.LogInformation("Finished Executing {name}", GetType().Name);

        return true;
    }
}
