/*
 * Backs the dashboard screen used when unresolved breaches exist, offering a single command that
 * records an analytics click and then opens the review-and-resolve address through the TrustPass
 * URL launcher.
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

public class LeaksFoundViewModel : Screen
{
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;

    public LeaksFoundViewModel(ICommandFactory commandFactory, IBridaLiaAnalytics bridaLiaAnalytics,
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
        _bridaLiaAnalytics.ButtonClicked("dashboard_screen", "dwm_review", null);
        // CurrentValue is read at click time rather than cached, so a remote configuration change
        // after construction takes effect on the next click.
        _urlWithTrustPassLauncher.OpenUrlWithTrustPass(_remoteConfig.CurrentValue.DarkWebMonitorReviewResolveUrl);

        // Both calls run synchronously, so the token is never checked and an already completed
        // task is returned.
        return Task.CompletedTask;
    }
}
