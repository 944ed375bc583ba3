/*
 * Keeps the updating screen subscribed to download-failure and install-failure events; either
 * failure resets the update state to not started and navigates back to the main screen.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using LorbeRel.Core.Interfaces.Deprecation;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Updates;

namespace LorbeRel.Application.ViewModels.Updates;

public sealed class UpdatingViewModel(
    IDeprecatedUpdateStateProvider deprecatedUpdateStateProvider,
    IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
    INavigator navigator
) :
    Screen,
    IEventHandler<UpdateFailedToDownload>,
    IEventHandler<UpdateInstallFailed>
{
    private readonly IDeprecatedUpdateStateProvider _deprecatedUpdateStateProvider = deprecatedUpdateStateProvider;
    private readonly INavigator _navigator = navigator;

    private async Task ReturnToMainScreen()
    {
        // The reset comes first, so the state is already not started when navigation to the main
        // screen begins.
        _deprecatedUpdateStateProvider.SetNotStarted();
        await _navigator.NavigateToMain();
    }

    /// <summary>
    /// Both failure handlers share this path and ignore the event's content and token.
    /// </summary>
    public async Task Handle(UpdateFailedToDownload notification, CancellationToken cancellationToken)
    {
        await ReturnToMainScreen();
    }

    public async Task Handle(UpdateInstallFailed notification, CancellationToken cancellationToken)
    {
        await ReturnToMainScreen();
    }
}
