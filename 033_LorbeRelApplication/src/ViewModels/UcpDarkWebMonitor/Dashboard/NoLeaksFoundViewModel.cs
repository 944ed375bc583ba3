/*
 * Backs the dashboard screen used when no unresolved breaches are reported, offering a single
 * command that records an analytics click and then opens the monitor's settings address through
 * the TrustPass URL launcher.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;

namespace LorbeRel.Application.ViewModels.UcpDarkWebMonitor.Dashboard;

public class NoLeaksFoundViewModel : Screen
{
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;

    public NoLeaksFoundViewModel(ICommandFactory commandFactory, IBridaLiaAnalytics bridaLiaAnalytics,
        IOptionsMonitor<RemoteConfigDto> remoteConfig, IUrlWithTrustPassLauncher urlWithTrustPassLauncher)
    {
        _bridaLiaAnalytics = bridaLiaAnalytics;
        _remoteConfig = remoteConfig;
        _urlWithTrustPassLauncher = urlWithTrustPassLauncher;
        // The command is created once here and exposed read-only, so the view binds to the same
        // instance for the screen's lifetime.
        NavigateToDarkWebMonitorCommand = commandFactory.Create("NavigateToDarkWebMonitor", NavigateToDarkWebMonitor);
    }

    public IAsyncRelayCommand NavigateToDarkWebMonitorCommand { get; }

    private Task NavigateToDarkWebMonitor(CancellationToken cancellationToken)
    {
        _bridaLiaAnalytics.ButtonClicked("dashboard_screen", "dwm_manage", null);
        // CurrentValue is read on each click, so an updated settings address from remote
        // configuration is used without recreating this screen.
        _urlWithTrustPassLauncher.OpenUrlWithTrustPass(_remoteConfig.CurrentValue.DarkWebMonitorSettingsUrl);

        // Nothing here awaits, so the cancellation token goes unused and a completed task is
        // returned.
        return Task.CompletedTask;
    }
}
