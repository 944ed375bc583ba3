/*
 * Backs a login troubleshooting modal whose buttons retry the login browser, cancel the no-net
 * recovery wait, start diagnostics, open the support or learn-more page, or close the modal. Every
 * action except retry first records a developer analytics event. The support and learn-more URLs
 * are read from the current remote config at click time, so config updates apply without
 * recreating the view model. An empty URL records a warning event and opens nothing. Callers push
 * the displayed state through SetStatus.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings.Options.Localized;
using FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Application.UIServices.Login;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.TrustPass;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.ViewModels.Login;

public class LoginTroubleshootingModalViewModel : Screen
{
    private readonly IDiagnosticsLauncher _diagnosticsLauncher;
    private readonly IBrowser _browser;
    private readonly IAuthenticationFlowService _authenticationFlowService;
    private readonly INoNetRecoveryWaiter _noNetRecoveryWaiter;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly IOptionsMonitor<RemoteConfigDto> _featureConfig;
    /// <summary>
    /// Backing field for LoginStatus. The setter is private, so SetStatus is the only way to change
    /// it from outside.
    /// </summary>
    private LoginStatus _loginStatus;
    public LoginStatus LoginStatus
    {
        get => _loginStatus;
        private set
        {
            // An unchanged status returns early, so bindings are not refreshed when SetStatus is
            // called again with the same value.
            if (_loginStatus == value)
            {
                return;
            }

            _loginStatus = value;
            NotifyOfPropertyChange();
        }
    }

    public ICommand TryAgainCommand { get; }

    public ICommand CancelNoNetCheckCommand { get; }

    public ICommand OpenDiagnosticsCommand { get; }

    public ICommand OpenLearnMoreCommand { get; }

    public ICommand OpenSupportCommand { get; }

    public ICommand CloseCommand { get; }

    public LoginTroubleshootingModalViewModel(
        IDiagnosticsLauncher diagnosticsLauncher,
        IBrowser browser,
        IAuthenticationFlowService authenticationFlowService,
        INoNetRecoveryWaiter noNetRecoveryWaiter,
        IDeveloperAnalytics developerAnalytics,
        IOptionsMonitor<RemoteConfigDto> featureConfig,
        ITrustPassUrlProvider trustPassUrlProvider)
    {
        _diagnosticsLauncher = diagnosticsLauncher;
        _browser = browser;
        _authenticationFlowService = authenticationFlowService;
        _noNetRecoveryWaiter = noNetRecoveryWaiter;
        _developerAnalytics = developerAnalytics;
        _featureConfig = featureConfig;
        _trustPassUrlProvider = trustPassUrlProvider;

        // Commands are built once here, and each wraps one private action. By default the
        // toolkit's async command reports it cannot execute while a run is pending, so repeated
        // clicks do not start overlapping calls.
        TryAgainCommand = new AsyncRelayCommand(TryAgain);
        CancelNoNetCheckCommand = new AsyncRelayCommand(CancelNoNetCheck);
        OpenDiagnosticsCommand = new RelayCommand(OpenDiagnostics);
        OpenLearnMoreCommand = new AsyncRelayCommand(OpenLearnMoreLink);
        OpenSupportCommand = new AsyncRelayCommand(OpenSupport);
        CloseCommand = new AsyncRelayCommand(Close);
    }

    public void SetStatus(LoginStatus status)
    {
        LoginStatus = status;
    }

    /// <summary>
    /// Public, so it can be called directly as well as through CloseCommand. Caliburn's
    /// TryCloseAsync asks the screen's conductor to close it, and the analytics event is sent
    /// before that request.
    /// </summary>
    public async Task Close()
    {
        _developerAnalytics.SendDeveloperAnalyticsEvent(name: "troubleshooting_modal_closed_manually");
        await TryCloseAsync();
    }

    private async Task TryAgain()
    {
        // Retry is passed entirely to the authentication flow service; the modal stays open and
        // sends no analytics.
        await _authenticationFlowService.RetryOpenLoginBrowser();
    }

    private async Task CancelNoNetCheck()
    {
        _developerAnalytics.SendDeveloperAnalyticsEvent(name: "no_net_recovery_canceled");
        // The waiter is cancelled before the modal closes, so the recovery wait is stopped even if
        // closing is refused.
        _noNetRecoveryWaiter.Cancel();
        await TryCloseAsync();
    }

    private void OpenDiagnostics()
    {
        _developerAnalytics.SendDeveloperAnalyticsEvent(name: "troubleshooting_modal_run_diagnostics_clicked");
        _diagnosticsLauncher.Start();
    }

    private async Task OpenSupport()
    {
        _developerAnalytics.SendDeveloperAnalyticsEvent(name: "troubleshooting_modal_open_support_clicked");
        // Resolves the localized support URL from the latest remote config value at the moment of
        // the click.
        var url = _featureConfig.CurrentValue.LoginOrRegisterIssuesUrlLocalized.GetCurrent();
        if (string.IsNullOrEmpty(url))
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent(name: "troubleshooting_modal_open_support_empty_url", logLevel: LogLevel.Warning);
            return;
        }
        // Only the support link is passed through the TrustPass provider before opening; the
        // learn-more link opens the configured URL unchanged.
        var urlWithTrustPass = await _trustPassUrlProvider.GetUrlWithTrustPass(url);
        await _browser.Open(urlWithTrustPass.ToString());
    }

    private async Task OpenLearnMoreLink()
    {
        _developerAnalytics.SendDeveloperAnalyticsEvent(name: "troubleshooting_modal_learn_more_clicked");
        var url = _featureConfig.CurrentValue.RestrictedCountryOrNetworkUrlLocalized.GetCurrent();
        if (string.IsNullOrEmpty(url))
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent(name: "troubleshooting_modal_learn_more_empty_url", logLevel: LogLevel.Warning);
            return;
        }
        await _browser.Open(url);
    }
}
