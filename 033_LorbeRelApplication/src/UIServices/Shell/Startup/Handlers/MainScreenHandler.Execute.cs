using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.Extensions;

namespace LorbeRel.Application.UIServices.Shell.Startup.Handlers;

internal partial class MainScreenHandler
{
    /// <summary>
    /// Shows the main screen on the UI thread: the navigation layout when the feature config turns
    /// it on, the tab layout otherwise (the same choice ShellViewModel makes on activation).
    /// </summary>
    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        _log.LogInformation("Starting Executing {name}", GetType().Name);

        if (_featureConfig.CurrentValue.IsMainNavigationViewEnabled)
        {
            await _dispatcher.InvokeAsync(() => _navigationService.NavigateToMainNavigationScreen());
        }
        else
        {
            await _dispatcher.InvokeAsync(() => _navigationService.NavigateTo("MainScreenTabViewModel"));
        }

        _log.LogInformation("Finished Executing {name}", GetType().Name);
        return true;
    }
}
