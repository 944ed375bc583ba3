/*
 * Tracks the login status shown on the login screen and opens a troubleshooting modal when a login
 * takes too long. Attempted and initialized events arm a one-shot dispatcher timer and set
 * Connecting. Success and browser-opened events disarm the timer and close the modal. Error and
 * browser-issue events disarm it and switch an open modal to the failure state. If the timer fires
 * first, the modal opens in the Connecting state, but only when the feature is enabled.
 */
using LorbeRel.Application.ViewModels.Login;
using FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using BrareVan.LorbeRel.Security.Messages.Login;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Threading.Tasks;
using System.Threading;
using System.Windows;
using System;
using System.Windows.Threading;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.UIServices.Login;

public class LoginStateHandler : ILoginStateHandler,
    System.ComponentModel.INotifyPropertyChanged,
    IEventHandler<LoginAttempted>,
    IEventHandler<LoginInitialized>,
    IEventHandler<LoginError>,
    IEventHandler<LoginFlowBrowserIssue>,
    IEventHandler<AuthSuccess>,
    IEventHandler<LoginFlowBrowserOpened>
{
    private readonly ILoginTroubleshootingModalPresenter _loginTroubleshootingModalPresenter;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IOptionsMonitor<LoginFeatureConfig> _featureConfig;
    private readonly ILogger<LoginStateHandler> _logger;
    private readonly DispatcherTimer _timer;
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    public LoginStatus LoginStatus { get; private set; }

    public LoginStateHandler(ILoginTroubleshootingModalPresenter loginTroubleshootingModalPresenter,
        IDeveloperAnalytics developerAnalytics,
        IOptionsMonitor<LoginFeatureConfig> featureConfig,
        ILogger<LoginStateHandler> logger)
    {
        _loginTroubleshootingModalPresenter = loginTroubleshootingModalPresenter;
        _developerAnalytics = developerAnalytics;
        _featureConfig = featureConfig;
        _logger = logger;

        // Built on the current WPF application's dispatcher, so ticks run on the UI thread. The
        // delay is read once here, whereas the enabled flag is read on every tick.
        _timer = new DispatcherTimer(DispatcherPriority.Background, System.Windows.Application.Current.Dispatcher)
        {
            Interval = TimeSpan.FromMilliseconds(featureConfig.CurrentValue.LoginTroubleShootingDelayInMs)
        };
    }

    public Task Handle(LoginAttempted notification, CancellationToken cancellationToken)
    {
        return LoginInit();
    }

    public Task Handle(LoginInitialized notification, CancellationToken cancellationToken)
    {
        return LoginInit();
    }

    public async Task Handle(LoginError notification, CancellationToken cancellationToken)
    {
        // Errors that come from launching the app are treated as startup errors: the status
        // returns to NotInitiated and the modal is left as it is.
        await LoginFailed(notification.Origin == LoginErrorOrigin.LaunchingApp);
    }
    
    public async Task Handle(LoginFlowBrowserIssue notification, CancellationToken cancellationToken)
    {
        await LoginFailed(false);
    }

    public async Task Handle(AuthSuccess notification, CancellationToken cancellationToken)
    {
        await LoginSuccess();
    }

    public async Task Handle(LoginFlowBrowserOpened notification, CancellationToken cancellationToken)
    {
        // A browser opening is handled exactly like an authentication success.
        await LoginSuccess();
    }

    private Task LoginInit()
    {
        // Removing the handler before adding it keeps exactly one attached when LoginInit runs
        // more than once, such as when both LoginAttempted and LoginInitialized arrive.
        _timer.Tick -= OnTimerTick;
        _timer.Tick += OnTimerTick;
        _timer.Start();
        LoginStatus = LoginStatus.Connecting;

        return Task.CompletedTask;
    }

    private async Task LoginSuccess()
    {
        _timer.Stop();
        _timer.Tick -= OnTimerTick;
        LoginStatus = LoginStatus.NotInitiated;

        if (_loginTroubleshootingModalPresenter.IsModalOpen())
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent("troubleshooting_modal_closed_by_login_success", LogLevel.Information);
            await _loginTroubleshootingModalPresenter.CloseModal();
        }
    }

    private async Task LoginFailed(bool isStartup)
    {
        _timer.Stop();
        _timer.Tick -= OnTimerTick;
        // For example, a LoginError with origin LaunchingApp gives isStartup true and status
        // NotInitiated, while a LoginFlowBrowserIssue gives false and status FailedToConnect.
        LoginStatus = isStartup ? LoginStatus.NotInitiated : LoginStatus.FailedToConnect;

        // A failure only updates a modal that is already open; this path never opens one.
        if (!isStartup && _loginTroubleshootingModalPresenter.IsModalOpen())
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent("troubleshooting_modal_transitioned_to_failure", LogLevel.Information);
            await _loginTroubleshootingModalPresenter.ShowModalOrUpdateModal(LoginStatus.FailedToConnect);
        }
    }

    private void OnTimerTick(object sender, EventArgs e)
    {
        // Stopping and unsubscribing first makes the timer fire once per LoginInit, and this
        // happens even when troubleshooting is disabled.
        _timer.Stop();
        _timer.Tick -= OnTimerTick;

        if (!_featureConfig.CurrentValue.IsLoginTroubleShootingEnabled)
        {
            return;
        }

        _developerAnalytics.SendDeveloperAnalyticsEvent("troubleshooting_modal_opened_by_slow_login", LogLevel.Information);
        // The tick handler is synchronous, so the modal task is not awaited and is passed to
        // SafeIgnore with the logger.
        _loginTroubleshootingModalPresenter.ShowModalOrUpdateModal(LoginStatus.Connecting).SafeIgnore(_logger);
    }
}
