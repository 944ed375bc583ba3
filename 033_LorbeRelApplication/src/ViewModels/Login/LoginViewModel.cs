/*
 * Runs the login screen: it works out whether the login, register and kill-switch controls are
 * enabled, opens browser login or registration through the authentication flow service, and opens
 * the troubleshooting modal. Activation reads the debounce length from A/B config, listens for
 * login status changes so LoginCommand re-checks CanExecute, sets up the kill-switch control and
 * subscribes to alerts; deactivation undoes the subscriptions and cancels any pending debounce.
 * The event handlers only set flags or raise notifications, and later steps such as initialization
 * and kill-switch setup read those flags. The enabled states are computed properties, so each
 * setter that feeds them raises their change notifications itself.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Arguments;
using LorbeRel.Application.Commands;
using LorbeRel.Application.UIServices.Login;
using LorbeRel.Application.UIServices.Shell.Startup;
using LorbeRel.Application.ViewModels.Login.Notifications;
using LorbeRel.Core;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Application.ViewModels.LanguageControl;
using Caliburn.Micro;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;
using AbTestsFeatureConfig = BrareVan.LorbeRel.AbTesting.Models.AbTestsFeatureConfig;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;
using AbGroupTesting = LorbeRel.Core.Interfaces.Analytics.AbGroupTesting;

namespace LorbeRel.Application.ViewModels.Login;

/// <summary>
/// Main ViewModel for the Login view.
/// </summary>
public partial class LoginViewModel : Screen,
    IEventHandler<UserUnauthenthicated>,
#pragma warning disable RCS1046 // Remove Async prefix. Related to CAL automatic event subscription system
    IEventHandler<LogoutWithKillSwitchLiteInitiated>,
#pragma warning restore RCS1046
    IUiEventHandler<AppInitializedWithLoggedOutUser>,
    IAfterNavigation
{
    /// <summary>
    /// GetLoginDebounceDuration maps A/B group A to 5 seconds and group B to 8 seconds; any other
    /// group, or a disabled test, means no debounce.
    /// </summary>
    private static readonly TimeSpan LoginDebounceGroupADuration = TimeSpan.FromSeconds(5);
    private static readonly TimeSpan LoginDebounceGroupBDuration = TimeSpan.FromSeconds(8);

    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _lorbeRelFeatureConfig;
    private readonly IOptionsMonitor<AbTestsFeatureConfig> _abTestsConfig;
    private readonly IEventFacade _eventFacade;
    private readonly ILoginAlertsHandler _alertsHandler;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IAuthenticationFlowService _authenticationFlowService;
    private readonly IKillSwitchAuthState _killSwitchAuthState;
    private readonly ILoginTroubleshootingModalPresenter _loginTroubleshootingModalPresenter;
    private readonly ILoginStateHandler _loginStateHandler;
    private readonly IDispatcher _dispatcher;
    private readonly ILogger<LoginViewModel> _logger;
    /// <summary>
    /// Set by the UserUnauthenthicated handler; if it is set before OnInitializeAsync runs, that
    /// method returns without publishing the started-with-logged-out-user event.
    /// </summary>
    private bool _isInitializingAfterLogout;
    /// <summary>
    /// Set by SetLoggedOutUiState. When the no-net banner feature is on, it makes browser auth
    /// follow the kill-switch pause flag instead of the network state.
    /// </summary>
    private bool _isUserLoggedOut;
    /// <summary>
    /// Set when a logout with kill switch lite starts; while true, ShouldShowKillSwitchControl
    /// returns false without querying kill switch state.
    /// </summary>
    private bool _forceHideKillSwitchSetting;
    /// <summary>
    /// Cached from feature config in OnViewAttached, so it stays false until a view attaches; while
    /// false, browser auth depends only on IsKillSwitchPausedForAuth.
    /// </summary>
    private bool _isNoNetBannerEnabled;
    /// <summary>
    /// Replaced on each debounce start after the previous source is cancelled and disposed, so only
    /// the newest timer can clear IsLoginDebounceActive.
    /// </summary>
    private CancellationTokenSource? _loginDebounceCts;
    /// <summary>
    /// Null means no debounce. It is recomputed on every activation, so an A/B config change
    /// applies the next time the screen is shown.
    /// </summary>
    private TimeSpan? _loginDebounceDuration;
    private bool _showCreateMelranexAccountButtonSpinner;
    private bool _isLoginTroubleShootingEnabled;

    public IAsyncRelayCommand LoginCommand { get; }
    public IAsyncRelayCommand RegisterCommand { get; }
    public IAsyncRelayCommand HelpCommand { get; }
    public IRelayCommand TurnOffKillSwitchCommand { get; }
    public LanguageButtonViewModel LanguageButton { get; }

    public bool ShowCreateMelranexAccountButtonSpinner
    {
        get => _showCreateMelranexAccountButtonSpinner;
        set
        {
            if (_showCreateMelranexAccountButtonSpinner == value)
            {
                return;
            }
            _showCreateMelranexAccountButtonSpinner = value;
            NotifyOfPropertyChange(nameof(ShowCreateMelranexAccountButtonSpinner));
        }
    }

    public bool IsLoginTroubleShootingEnabled
    {
        get => _isLoginTroubleShootingEnabled;
        set
        {
            if (_isLoginTroubleShootingEnabled == value)
            {
                return;
            }
            _isLoginTroubleShootingEnabled = value;
            NotifyOfPropertyChange(nameof(IsLoginTroubleShootingEnabled));
        }
    }

    public LoginViewModelState State
    {
        get;
        // The enabled and banner properties have no backing fields, so a state change must raise
        // notifications for each of them as well as for State.
        private set
        {
            if (field == value)
            {
                return;
            }
            field = value;
            NotifyOfPropertyChange(nameof(IsLoginButtonEnabled));
            NotifyOfPropertyChange(nameof(IsRegisterButtonEnabled));
            NotifyOfPropertyChange(nameof(IsNoNetBannerVisible));
            NotifyOfPropertyChange(nameof(IsBrowserAuthenticationEnabled));
            NotifyOfPropertyChange(nameof(ShowKillSwitchDisabledForLoginControl));
            NotifyOfPropertyChange(nameof(State));
        }
    } = LoginViewModelState.Default;

    public bool ShowKillSwitchDisabledForLoginControl
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }
            field = value;
            NotifyOfPropertyChange(nameof(ShowKillSwitchDisabledForLoginControl));
        }
    }

    /// <summary>
    /// Starts true, so browser auth is enabled by default; SetupKillSwitch sets it false only when
    /// the kill-switch control is shown, and then the user's toggle decides.
    /// </summary>
    public bool IsKillSwitchPausedForAuth
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }
            field = value;
            NotifyOfPropertyChange(nameof(IsNoNetBannerVisible));
            NotifyOfPropertyChange(nameof(IsBrowserAuthenticationEnabled));
            NotifyOfPropertyChange(nameof(IsLoginButtonEnabled));
            NotifyOfPropertyChange(nameof(IsRegisterButtonEnabled));
            NotifyOfPropertyChange(nameof(IsKillSwitchPausedForAuth));
        }
    } = true;

    public bool IsBrowserAuthenticationEnabled => GetIsBrowserAuthenticationEnabled();

    public bool IsNoNetBannerVisible => GetIsNoNetBannerVisible();

    /// <summary>
    /// Example: browser auth enabled, no debounce running and State Default gives true; a click
    /// that starts a 5 second debounce turns it false until the timer resets the flag.
    /// </summary>
    public bool IsLoginButtonEnabled => IsBrowserAuthenticationEnabled
                                       && !IsLoginDebounceActive
                                       && State == LoginViewModelState.Default;

    /// <summary>
    /// Uses the same condition as the login button, so one debounce blocks both buttons whichever
    /// one was clicked.
    /// </summary>
    public bool IsRegisterButtonEnabled => IsBrowserAuthenticationEnabled
                                                && !IsLoginDebounceActive
                                                && State == LoginViewModelState.Default;

    public bool IsLoginDebounceActive
    {
        get;
        private set
        {
            if (field == value)
            {
                return;
            }
            field = value;
            NotifyOfPropertyChange(nameof(IsLoginButtonEnabled));
            NotifyOfPropertyChange(nameof(IsRegisterButtonEnabled));
            NotifyOfPropertyChange(nameof(IsLoginDebounceActive));
        }
    }

    /// <summary>
    /// Evaluated at call time, so it reports whether the screen is active at the moment an error is
    /// about to be shown.
    /// </summary>
    public Func<bool> CanNotifyLoginErrors { get; }

    public LoginViewModel(
        LanguageButtonViewModel languageButton,
        IEventFacade eventFacade,
        IOptionsMonitor<LorbeRelFeatureConfig> lorbeRelFeatureConfig,
        IOptionsMonitor<LoginFeatureConfig> loginTsFeatureConfig,
        IOptionsMonitor<AbTestsFeatureConfig> abTestsConfig,
        ILogger<LoginViewModel> logger,
        ILoginAlertsHandler alertsHandler,
        IBridaLiaAnalytics analytics,
        IDeveloperAnalytics developerAnalytics,
        ICommandFactory commandFactory,
        IAuthenticationFlowService authenticationFlowService,
        IKillSwitchAuthState killSwitchAuthState,
        ILoginTroubleshootingModalPresenter loginTroubleshootingModalPresenter,
        ILoginStateHandler loginStateHandler,
        IDispatcher dispatcher)
    {
        LanguageButton = languageButton;
        // Caliburn.Micro's ConductWith ties the language button's activation, deactivation and
        // closing to this screen's lifecycle.
        LanguageButton.ConductWith(this);

        _eventFacade = eventFacade;
        _lorbeRelFeatureConfig = lorbeRelFeatureConfig;
        _abTestsConfig = abTestsConfig;
        _logger = logger;
        _alertsHandler = alertsHandler;
        _analytics = analytics;
        _developerAnalytics = developerAnalytics;
        _authenticationFlowService = authenticationFlowService;
        _killSwitchAuthState = killSwitchAuthState;
        _loginTroubleshootingModalPresenter = loginTroubleshootingModalPresenter;
        _loginStateHandler = loginStateHandler;
        _dispatcher = dispatcher;

        // Read once at construction; later changes to this config value do not reach this
        // instance.
        IsLoginTroubleShootingEnabled = loginTsFeatureConfig.CurrentValue.IsLoginTroubleShootingEnabled;

        TurnOffKillSwitchCommand = new RelayCommand(ToggleKillSwitch);
        // canExecute is false while the state handler reports Connecting. It is re-evaluated only
        // when CanLoginPropertyChangeHandler calls NotifyCanExecuteChanged after a LoginStatus
        // change.
        LoginCommand = commandFactory.Create(
            name: "LoginCommand",
            func: Login,
            canExecute: () => _loginStateHandler.LoginStatus != LorbeRel.Application.ViewModels.Login.LoginStatus.Connecting);
        RegisterCommand = commandFactory.Create(name: "RegisterCommand", func: CreateMelranexAccount);
        HelpCommand = commandFactory.Create(name: "HelpCommand", func: Help);
        CanNotifyLoginErrors = () => IsActive;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _loginDebounceDuration = GetLoginDebounceDuration();

        // The WPF weak event manager keeps the state handler from holding this view model alive,
        // and the property-name filter limits callbacks to LoginStatus changes.
        System.ComponentModel.PropertyChangedEventManager.AddHandler(
            _loginStateHandler,
            CanLoginPropertyChangeHandler,
            nameof(ILoginStateHandler.LoginStatus));

        _analytics.TabOrScreenShown(string.Empty, "login_screen");

        // Awaited before the alert subscription and base activation, so the kill-switch flags are
        // settled before errors can be shown.
        await SetupKillSwitch();

        await _alertsHandler.SubscribeToErrors();
        await base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// A login status change re-evaluates whether the login command can run.
    /// </summary>
    private void CanLoginPropertyChangeHandler(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        LoginCommand.NotifyCanExecuteChanged();
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        _alertsHandler.UnsubscribeToErrors();
        System.ComponentModel.PropertyChangedEventManager.RemoveHandler(
            _loginStateHandler,
            CanLoginPropertyChangeHandler,
            nameof(ILoginStateHandler.LoginStatus));
        // The cancelled delay in ReEnableButtonsAfter returns without clearing the flag, so it has
        // to be cleared here or the buttons would come back disabled on the next activation.
        _loginDebounceCts?.Cancel();
        IsLoginDebounceActive = false;
        return base.OnDeactivateAsync(close, cancellationToken);
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // In both early-return cases neither the event nor base.OnInitializeAsync runs.
        if (!_lorbeRelFeatureConfig.CurrentValue.IsAuroraLoginScreenEnabled)
        {
            return;
        }

        if (_isInitializingAfterLogout)
        {
            return;
        }

        await _eventFacade.PublishAsync(new ApplicationSuccessfulyStartedWithUserLoggedOut(), cancellationToken);
        await base.OnInitializeAsync(cancellationToken);
    }

    protected override void OnViewAttached(object view, object context)
    {
        // GetIsBrowserAuthenticationEnabled reads this cached value rather than the live config.
        _isNoNetBannerEnabled = _lorbeRelFeatureConfig.CurrentValue.IsLoginNoNetBannerEnabled;
        base.OnViewAttached(view, context);
    }

    protected override void OnViewLoaded(object view)
    {
        base.OnViewLoaded(view);
        // Not awaited, so loading the view does not wait on pending errors; any fault goes to
        // SafeIgnore with the logger.
        _alertsHandler.ShowPendingErrors().SafeIgnore(_logger);
    }

    private async Task SetupKillSwitch()
    {
        // Runs on activation and after navigation. It only ever sets the pause flag to false, so
        // showing the control makes the user turn the kill switch off before browser auth is
        // enabled.
        ShowKillSwitchDisabledForLoginControl = await ShouldShowKillSwitchControl();
        if (ShowKillSwitchDisabledForLoginControl)
        {
            IsKillSwitchPausedForAuth = false;
        }
    }

    private async Task<bool> ShouldShowKillSwitchControl()
    {
        // Example: State NoNetwork gives false at once, and neither kill switch query runs; in
        // Default state the control shows if full mode is on or lite mode is engaged.
        bool shouldShow = !_forceHideKillSwitchSetting && State == LoginViewModelState.Default;
        if (shouldShow)
        {
            // Check if KS Full mode is enabled
            bool isKsFullModeEnabled = _killSwitchAuthState.IsKillSwitchInFullModeEnabled();

            if (!isKsFullModeEnabled)
            {
                // KS Lite can be enabled — VPN is on but KS Full is off.
                // Alternatively — KS was engaged due to disconnection.
                isKsFullModeEnabled = await _killSwitchAuthState.IsKsLiteEngaged();
            }

            shouldShow = isKsFullModeEnabled;
        }

        return shouldShow;
    }

    private bool GetIsNoNetBannerVisible()
    {
        return State == LoginViewModelState.NoNetwork;
    }

    private bool GetIsBrowserAuthenticationEnabled()
    {
        // Without the banner feature, the network state is ignored and only the kill-switch pause
        // decides.
        if (!_isNoNetBannerEnabled)
        {
            return IsKillSwitchPausedForAuth;
        }

        // Example: banner feature on, user not marked logged out and State NoNetwork gives false
        // because the banner is visible; after SetLoggedOutUiState the same case follows
        // IsKillSwitchPausedForAuth instead.
        bool browserAuthEnabled = _isUserLoggedOut ? IsKillSwitchPausedForAuth : !IsNoNetBannerVisible;

        _logger.LogDebug(
            "Is browser login action enabled: {IsBrowserAuthenticationEnabled}",
            browserAuthEnabled);

        return browserAuthEnabled;
    }

    public Task Handle(UserUnauthenthicated notification, CancellationToken cancellationToken)
    {
        if (!_lorbeRelFeatureConfig.CurrentValue.IsAuroraLoginScreenEnabled)
        {
            return Task.CompletedTask;
        }

        // Setting this flag only affects initialization if the event arrives before
        // OnInitializeAsync runs.
        _isInitializingAfterLogout = true;
        SetLoggedOutUiState();

        return Task.CompletedTask;
    }

    public async Task Handle(LogoutWithKillSwitchLiteInitiated notification, CancellationToken cancellationToken)
    {
        if (!_lorbeRelFeatureConfig.CurrentValue.IsAuroraLoginScreenEnabled)
        {
#pragma warning disable VSTHRD103 // Call async methods when in an async method
            await Task.CompletedTask;
#pragma warning restore VSTHRD103 // Call async methods when in an async method
        }

        // Takes effect at the next SetupKillSwitch, on activation or after navigation; the control
        // already showing is not hidden here.
        _forceHideKillSwitchSetting = true;
#pragma warning disable VSTHRD103 // Call async methods when in an async method
        await Task.CompletedTask;
#pragma warning restore VSTHRD103 // Call async methods when in an async method
    }

    public Task Handle(AppInitializedWithLoggedOutUser notification, CancellationToken cancellationToken)
    {
        if (!_lorbeRelFeatureConfig.CurrentValue.IsAuroraLoginScreenEnabled)
        {
            return Task.CompletedTask;
        }

        if (_lorbeRelFeatureConfig.CurrentValue.IsAuroraLoginScreenEnabled)
        {
            // Marks the user as logged out and refreshes the dependent enabled states.
            SetLoggedOutUiState();
        }

        return Task.CompletedTask;
    }

    public async Task OnAfterNavigation(NavigationArgs args, CancellationToken ct)
    {
        bool isFromNoNet = args.GetValue<bool>("isFromNoNet");
        // State must be set before SetupKillSwitch, because ShouldShowKillSwitchControl only shows
        // the control in Default state; arriving from the no-net screen therefore hides it.
        State = isFromNoNet ? LoginViewModelState.NoNetwork : LoginViewModelState.Default;

        await SetupKillSwitch();
    }

    private void SetLoggedOutUiState()
    {
        // This flag raises no notification of its own, so every computed property that reads it is
        // notified below.
        _isUserLoggedOut = true;
        NotifyOfPropertyChange(nameof(IsNoNetBannerVisible));
        NotifyOfPropertyChange(nameof(IsBrowserAuthenticationEnabled));
        NotifyOfPropertyChange(nameof(IsLoginButtonEnabled));
        NotifyOfPropertyChange(nameof(IsRegisterButtonEnabled));
    }

    private void ToggleKillSwitch()
    {
        // The property setter refreshes the enabled states; analytics receives the value after the
        // flip.
        IsKillSwitchPausedForAuth = !IsKillSwitchPausedForAuth;
        _analytics.SwitchClicked("login_screen", "turn_off_kill_switch", IsKillSwitchPausedForAuth);
    }

    private async Task Login(CancellationToken cancellationToken)
    {
        // The debounce starts before the browser call is awaited, so the buttons disable at once
        // and re-enable on the timer, however long OpenLoginBrowser takes.
        StartLoginDebounceIfNeeded();
        _logger.LogDebug("login button clicked. before spinner");
        await _authenticationFlowService.OpenLoginBrowser(cancellationToken);
        _logger.LogDebug("login button finished. after spinner");
    }

    private void StartLoginDebounceIfNeeded()
    {
        if (!_loginDebounceDuration.HasValue)
        {
            return;
        }

        IsLoginDebounceActive = true;

        // Cancelling the old source makes its pending delay return early without touching the
        // flag, leaving it to the new timer.
        _loginDebounceCts?.Cancel();
        _loginDebounceCts?.Dispose();
        _loginDebounceCts = new CancellationTokenSource();

        // Not awaited; the timer runs in the background and any fault goes to SafeIgnore with the
        // logger.
        ReEnableButtonsAfter(_loginDebounceDuration.Value, _loginDebounceCts.Token).SafeIgnore(_logger);
    }

    private async Task ReEnableButtonsAfter(TimeSpan duration, CancellationToken cancellationToken)
    {
        try
        {
            await Task.Delay(duration, cancellationToken);
        }
        catch (OperationCanceledException)
        {
            return;
        }

        // Posted through the dispatcher rather than set directly, so the property changes and
        // their notifications are raised on the dispatcher's thread.
        _dispatcher.BeginInvoke(() => IsLoginDebounceActive = false);
    }

    private TimeSpan? GetLoginDebounceDuration()
    {
        if (!_abTestsConfig.CurrentValue.IsLoginButtonDebounceTestEnabled)
        {
            return null;
        }

        // Only groups A and B get a duration; a null result makes StartLoginDebounceIfNeeded
        // return without disabling anything.
        return _abTestsConfig.CurrentValue.GetLoginButtonDebounceTestGroup() switch
        {
            AbGroupTesting.AbGroup.A => LoginDebounceGroupADuration,
            AbGroupTesting.AbGroup.B => LoginDebounceGroupBDuration,
            _ => null
        };
    }

    private async Task CreateMelranexAccount(CancellationToken cancellationToken)
    {
        // Shares the login debounce, so a register click also disables the login button for the
        // same duration.
        StartLoginDebounceIfNeeded();
        ShowCreateMelranexAccountButtonSpinner = true;
        await _authenticationFlowService.OpenRegisterBrowser(cancellationToken);
        ShowCreateMelranexAccountButtonSpinner = false;
    }

    private async Task Help(CancellationToken cancellationToken)
    {
        _developerAnalytics.SendDeveloperAnalyticsEvent(
            "troubleshooting_modal_opened_manually", 
            LogLevel.Information);
        
        // With no network, the modal is given ConnectingNoNet whatever status the state handler
        // reports; otherwise it mirrors that handler's current status.
        if (State == LoginViewModelState.NoNetwork)
        {
            await _loginTroubleshootingModalPresenter.ShowModalOrUpdateModal(
                LorbeRel.Application.ViewModels.Login.LoginStatus.ConnectingNoNet);
        }
        else
        {
            await _loginTroubleshootingModalPresenter.ShowModalOrUpdateModal(_loginStateHandler.LoginStatus);
        }
    }
}
