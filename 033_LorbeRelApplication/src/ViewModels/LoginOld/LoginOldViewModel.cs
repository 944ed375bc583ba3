/*
 * Caliburn screen for a login page that shows authentication errors inline rather than as toasts.
 * Login and CreateMelranexAccount turn on a spinner and publish an attempt event. They then lift
 * the kill switch (full mode, or lite mode through leak block) before asking the identity resolver
 * for the login or register flow. On activation, on CloseErrorSection and on each
 * AuthenticationErrorOccurred event, the latest error is dequeued from the shared repository into
 * Error, ErrorHeader and ErrorsVisible. Visibility of the no-net banner and the browser-login
 * action is computed from the logged-out flag, the kill-switch pause flag, network polling and a
 * feature flag captured when the view attaches. The logout-related events update that state only
 * when the Aurora login screen flag is off.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using BrareVan.LorbeRel.Security.Messages.Login;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.UIServices.ErrorsRepository;
using LorbeRel.Application.UIServices.Login;
using LorbeRel.Application.UIServices.Shell.Startup;
using LorbeRel.Application.ViewModels.LanguageControl;
using LorbeRel.Application.ViewModels.Login.Notifications;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.ViewModels.LoginOld;

/// <summary>
/// Acts both as a Caliburn screen and as a handler for logout and startup events, so its state can
/// change while it is not active.
/// </summary>
public class LoginOldViewModel : Screen,
                              IEventHandler<UserUnauthenthicated>,
                              IEventHandler<LogoutWithKillSwitchLiteInitiated>,
                              IUiEventHandler<AppInitializedWithLoggedOutUser>
{
    public LanguageButtonViewModel LanguageButton { get; }
    /// <summary>
    /// This setter and the similar ones below raise a change notification only when the value
    /// actually differs.
    /// </summary>
    public bool ShowLoginButtonSpinner
    {
        get => _showLoginButtonSpinner;
        set
        {
            if (_showLoginButtonSpinner == value)
            {
                return;
            }

            _showLoginButtonSpinner = value;
            NotifyOfPropertyChange(nameof(ShowLoginButtonSpinner));
        }
    }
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
    public bool ShowKillSwitchDisabledForLoginControl
    {
        get => _showKillSwitchDisabledForLoginControl;
        set
        {
            if (_showKillSwitchDisabledForLoginControl == value)
            {
                return;
            }

            _showKillSwitchDisabledForLoginControl = value;
            NotifyOfPropertyChange(nameof(ShowKillSwitchDisabledForLoginControl));
        }
    }
    /// <summary>
    /// Starts as true (see the field below). The setter also notifies IsNoNetBannerVisible and
    /// IsBrowserAuthenticationEnabled because both read this flag.
    /// </summary>
    public bool IsKillSwitchPausedForAuth
    {
        get => _isKillSwitchPausedForAuth;
        set
        {
            if (_isKillSwitchPausedForAuth == value)
            {
                return;
            }

            _isKillSwitchPausedForAuth = value;
            NotifyOfPropertyChange(nameof(IsNoNetBannerVisible));
            NotifyOfPropertyChange(nameof(IsBrowserAuthenticationEnabled));
            NotifyOfPropertyChange(nameof(IsKillSwitchPausedForAuth));
        }
    }
    /// <summary>
    /// Both properties are recomputed on every read. Bindings refresh only when code explicitly
    /// raises notifications for them.
    /// </summary>
    public bool IsBrowserAuthenticationEnabled => GetIsBrowserAuthenticationEnabled();
    public bool IsNoNetBannerVisible => GetIsNoNetBannerVisible();
    public string Error
    {
        get => _error;
        set
        {
            // Ordinal comparison, so a change of case alone still counts as a change.
            if (string.Equals(_error, value, StringComparison.Ordinal))
            {
                return;
            }

            _error = value;
            NotifyOfPropertyChange(nameof(Error));
        }
    }
    public string ErrorHeader
    {
        get => _errorHeader;
        set
        {
            if (string.Equals(_errorHeader, value, StringComparison.Ordinal))
            {
                return;
            }

            _errorHeader = value;
            NotifyOfPropertyChange(nameof(ErrorHeader));
        }
    }
    public bool ErrorsVisible
    {
        get => _errorsVisible;
        set
        {
            if (_errorsVisible == value)
            {
                return;
            }

            _errorsVisible = value;
            NotifyOfPropertyChange(nameof(ErrorsVisible));
        }
    }

    private readonly IIdentityResolver _identityResolver;
    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
    private readonly ILoginNetworkStateHandler _loginNetworkStateHandler;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly IAuthenticationErrorsRepository _authenticationErrorsRepository;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<LoginOldViewModel> _logger;
    /// <summary>
    /// Set by the UserUnauthenthicated handler. It makes OnInitializeAsync skip publishing the
    /// started-with-logged-out-user event.
    /// </summary>
    private bool _isInitializingAfterLogout;
    /// <summary>
    /// Only ever set to true in this class, by SetLoggedOutUiState.
    /// </summary>
    private bool _isUserLoggedOut;
    private bool _isKillSwitchPausedForAuth = true;
    /// <summary>
    /// Set by the LogoutWithKillSwitchLiteInitiated handler. It makes ShouldShowKillSwitchControl
    /// return false on later activations.
    /// </summary>
    private bool _forceHideKillSwitchSetting;
    private bool _showLoginButtonSpinner;
    private bool _showCreateMelranexAccountButtonSpinner;
    private bool _showKillSwitchDisabledForLoginControl;
    /// <summary>
    /// Copied from feature config in OnViewAttached. It stays false until a view attaches, which
    /// keeps the banner hidden.
    /// </summary>
    private bool _isNoNetBannerEnabled;
    private string _error = string.Empty;
    private string _errorHeader = string.Empty;
    private bool _errorsVisible;

    public LoginOldViewModel(LanguageButtonViewModel languageButton,
        IEventFacade eventFacade,
        IIdentityResolver identityResolver,
        IAuthenticationErrorsRepository authenticationErrorsRepository,
        IKillSwitchSettingsManager killSwitchSettingsManager,
        ILoginNetworkStateHandler loginNetworkStateHandler,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        ILogger<LoginOldViewModel> logger)
    {
        LanguageButton = languageButton;
        // Ties the language button's activation and deactivation to this screen.
        LanguageButton.ConductWith(this);
        _identityResolver = identityResolver;
        _authenticationErrorsRepository = authenticationErrorsRepository;
        _eventFacade = eventFacade;
        _killSwitchSettingsManager = killSwitchSettingsManager;
        _loginNetworkStateHandler = loginNetworkStateHandler;
        _featureConfig = featureConfig;
        _logger = logger;
    }

    /// <summary>
    /// The attempt event is published without awaiting. The kill switch is lifted before
    /// ResolveLogin so the login flow can reach the network. The result of DisableKillSwitch is not
    /// used.
    /// </summary>
    public async Task Login()
    {
        _logger.LogDebug("login button clicked. before spinner");
        ShowLoginButtonSpinner = true;
        _eventFacade.PublishAndForget(new LoginAttempted());
        await DisableKillSwitch();
        _logger.LogInformation("Getting initial login URL");
        await _identityResolver.ResolveLogin();
        ShowLoginButtonSpinner = false;
        _logger.LogDebug("login button finished. after spinner");
    }

    /// <summary>
    /// Same sequence as Login, but for the sign-up flow, with its own spinner.
    /// </summary>
    public async Task CreateMelranexAccount()
    {
        ShowCreateMelranexAccountButtonSpinner = true;
        _eventFacade.PublishAndForget(new SignUpAttempted());
        await DisableKillSwitch();
        _logger.LogInformation("Getting initial register URL");
        await _identityResolver.ResolveRegister();
        ShowCreateMelranexAccountButtonSpinner = false;
    }

    /// <summary>
    /// Does not simply hide the section. It dequeues the next error and shows it, and hides the
    /// section only when none is left or the network is being polled.
    /// </summary>
    public void CloseErrorSection() => HandleErrorsVisibility();

    /// <summary>
    /// Kill-switch state is set first, then any error already queued is shown, and only then does
    /// the screen subscribe for new ones.
    /// </summary>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await SetupKillSwitch();
        HandleErrorsVisibility();
        _eventFacade.Subscribe<AuthenticationErrorOccurred>(HandleErrors);
        await base.OnActivateAsync(cancellationToken);
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // Queued errors are cleared on deactivation, so they are not shown when the screen is
        // activated again.
        _eventFacade.Unsubscribe<AuthenticationErrorOccurred>(HandleErrors);
        _authenticationErrorsRepository.Clear();
        return base.OnDeactivateAsync(close, cancellationToken);
    }

    /// <summary>
    /// The startup event is published only when the Aurora screen is off and this is not the
    /// re-initialization after a logout. In both skipped cases the base initialization is not
    /// called either.
    /// </summary>
    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        if (_featureConfig.CurrentValue.IsAuroraLoginScreenEnabled)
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
        // Read once per view attachment. A later config change does not affect the banner until a
        // view attaches again.
        _isNoNetBannerEnabled = _featureConfig.CurrentValue.IsLoginNoNetBannerEnabled;

        base.OnViewAttached(view, context);
    }

    private Task HandleErrors(AuthenticationErrorOccurred raised, CancellationToken token)
    {
        HandleErrors();
        return Task.CompletedTask;
    }

    /// <summary>
    /// While an error is already shown, a new event changes nothing. The new error stays queued
    /// until CloseErrorSection or until deactivation clears it.
    /// </summary>
    private void HandleErrors()
    {
        if (ErrorsVisible)
        {
            return;
        }
        HandleErrorsVisibility();
    }
    private void HandleErrorsVisibility()
    {
        // An empty repository or active network polling hides the section and blanks both texts.
        // The chained assignment sets ErrorHeader, then Error, to the empty string.
        var error = _authenticationErrorsRepository.DequeueLastError();
        if (error is null || _loginNetworkStateHandler.IsPollingForNetwork)
        {
            ErrorsVisible = false;
            Error = ErrorHeader = string.Empty;
            return;
        }

        switch (error.ErrorType)
        {
            case AuthenticationErrorType.LoginError:
                SetLoginApiError(error.ApiResult);
                break;
            case AuthenticationErrorType.RegisterError:
                SetRegisterApiError(error.ApiResult);
                break;
            case AuthenticationErrorType.LoginScreenError:
                SetSessionExpiredError();
                break;
            case AuthenticationErrorType.DeepLinkLoginError:
                SetGenericError();
                break;
            // For an unknown type the error is consumed, and visibility and texts keep their
            // previous values.
            default:
                return;
        }

        ErrorsVisible = true;
    }

    private void SetGenericError()
    {
        Error = TranslationKeys.ProvideCancelled.GetEnumValue();
        ErrorHeader = TranslationKeys.ErrorGeneric.GetEnumValue();
    }

    private void SetSessionExpiredError()
    {
        Error = TranslationKeys.SessionExpiredDefaultToastSubheading.GetEnumValue();
        ErrorHeader = TranslationKeys.SessionExpiredDefaultToastHeading.GetEnumValue();
    }

    /// <summary>
    /// Network failures ask the user to check the connection. Every other result shows the
    /// cancelled text, all under the generic heading.
    /// </summary>
    private void SetLoginApiError(global::LorbeRel.Core.Models.Authentication.ApiResultType resultType)
    {
        if (resultType == global::LorbeRel.Core.Models.Authentication.ApiResultType.NetworkError)
        {
            Error = TranslationKeys.PleaseCheckConnecionAndRetry.GetEnumValue();
            ErrorHeader = TranslationKeys.ErrorGeneric.GetEnumValue();
            return;
        }

        Error = TranslationKeys.ProvideCancelled.GetEnumValue();
        ErrorHeader = TranslationKeys.ErrorGeneric.GetEnumValue();
    }

    /// <summary>
    /// Mirrors SetLoginApiError, but under the sign-up-failed heading.
    /// </summary>
    private void SetRegisterApiError(global::LorbeRel.Core.Models.Authentication.ApiResultType resultType)
    {
        if (resultType == global::LorbeRel.Core.Models.Authentication.ApiResultType.NetworkError)
        {
            Error = TranslationKeys.PleaseCheckConnecionAndRetry.GetEnumValue();
            ErrorHeader = TranslationKeys.SignUpHasFailed.GetEnumValue();
            return;
        }

        Error = TranslationKeys.ProvideCancelled.GetEnumValue();
        ErrorHeader = TranslationKeys.SignUpHasFailed.GetEnumValue();
    }

    /// <summary>
    /// Showing the control sets the pause flag to false, which disables browser login until the
    /// flag changes. When the control is hidden, the flag keeps its current value and is not reset
    /// to true here.
    /// </summary>
    private async Task SetupKillSwitch()
    {
        ShowKillSwitchDisabledForLoginControl = await ShouldShowKillSwitchControl();

        if (ShowKillSwitchDisabledForLoginControl)
        {
            IsKillSwitchPausedForAuth = false;
        }
    }

    /// <summary>
    /// Full mode takes precedence over lite mode. Lite applies only when the kill switch is on and
    /// leak block is enabled. The manager's result is returned, or null when neither mode applies.
    /// </summary>
    private async Task<bool?> DisableKillSwitch()
    {
        if (IsKillSwitchInFullModeEnabled())
        {
            _logger.LogInformation("Disabling Kill switch");
            return await _killSwitchSettingsManager.TemporarilyDisableKillSwitch();
        }
        if (await IsKsLiteEngaged())
        {
            _logger.LogInformation("Disabling Kill switch lite");
            return await _killSwitchSettingsManager.TemporarilyEnableInternetUsingLeakBlock();
        }
        _logger.LogDebug("Disabling Kill switch not applicable");
        return null;
    }
    /// <summary>
    /// The forced-hide flag wins. Because of short-circuiting, the leak-block query runs only when
    /// full mode is off.
    /// </summary>
    private async Task<bool> ShouldShowKillSwitchControl() =>
        !_forceHideKillSwitchSetting &&
        (IsKillSwitchInFullModeEnabled() || await IsKsLiteEngaged());

    /// <summary>
    /// The leak-block setting is queried only when the internet kill switch is enabled. Otherwise
    /// the result is false.
    /// </summary>
    private async Task<bool> IsKsLiteEngaged()
    {
        var isEnabled = _killSwitchSettingsManager.IsInternetKillSwitchEnabled();
        if (isEnabled)
        {
            isEnabled = await _killSwitchSettingsManager.IsLeakBlockEnabled();
        }
        return isEnabled;
    }

    private bool IsKillSwitchInFullModeEnabled() =>
        _killSwitchSettingsManager.IsInternetKillSwitchEnabled() && _killSwitchSettingsManager.IsInternetKillSwitchInFullMode();

    /// <summary>
    /// Reacts only to IsPollingForNetwork changes and re-raises both computed properties that read
    /// it.
    /// </summary>
    private void OnIsPollingForNetworkPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(ILoginNetworkStateHandler.IsPollingForNetwork))
        {
            NotifyOfPropertyChange(nameof(IsNoNetBannerVisible));
            NotifyOfPropertyChange(nameof(IsBrowserAuthenticationEnabled));
        }
    }

    /// <summary>
    /// With the banner flag on and the user not marked logged out: pause true and no polling gives
    /// false; pause false, or polling under way, gives true. A logged-out user never sees the
    /// banner.
    /// </summary>
    private bool GetIsNoNetBannerVisible()
    {
        if (!_isNoNetBannerEnabled)
        {
            return false;
        }

        var isNonetBannerVisible =
            !_isUserLoggedOut
            && (!IsKillSwitchPausedForAuth || _loginNetworkStateHandler.IsPollingForNetwork);
        _logger.LogDebug(
            "Is handling initialization after logout: {LogoutFlag}. " +
            "Is no-net banner visible: {NonetBannerFlag}",
            _isInitializingAfterLogout,
            isNonetBannerVisible);
        return isNonetBannerVisible;
    }

    /// <summary>
    /// With the banner flag off, or for a logged-out user, the result equals the pause flag.
    /// Otherwise it is the inverse of the banner, for example pause true and no polling gives
    /// banner false, so the action is enabled.
    /// </summary>
    private bool GetIsBrowserAuthenticationEnabled()
    {
        if (!_isNoNetBannerEnabled)
        {
            return IsKillSwitchPausedForAuth;
        }

        var isBrowserAuthenticationEnabled =
            _isUserLoggedOut
            ? IsKillSwitchPausedForAuth
            : !IsNoNetBannerVisible;
        _logger.LogDebug("Is browser login action enabled: {IsBrowserAuthenticationEnabled}", isBrowserAuthenticationEnabled);
        return isBrowserAuthenticationEnabled;
    }

    /// <summary>
    /// Marks the coming initialization as post-logout and switches the UI to the logged-out state.
    /// It does nothing when the Aurora screen is enabled.
    /// </summary>
    public Task Handle(UserUnauthenthicated notification, CancellationToken cancellationToken)
    {
        if (_featureConfig.CurrentValue.IsAuroraLoginScreenEnabled)
        {
            return Task.CompletedTask;
        }

        _isInitializingAfterLogout = true;
        SetLoggedOutUiState();
        return Task.CompletedTask;
    }

    public async Task Handle(LogoutWithKillSwitchLiteInitiated notification, CancellationToken cancellationToken)
    {
        if (_featureConfig.CurrentValue.IsAuroraLoginScreenEnabled)
        {
            await Task.CompletedTask;
        }

        // Takes effect the next time SetupKillSwitch runs on activation.
        _forceHideKillSwitchSetting = true;

        await Task.CompletedTask;
    }

    /// <summary>
    /// Switches the UI to the logged-out state when the app starts without a logged-in user, unless
    /// the Aurora screen is enabled.
    /// </summary>
    public Task Handle(AppInitializedWithLoggedOutUser notification, CancellationToken cancellationToken)
    {
        if (_featureConfig.CurrentValue.IsAuroraLoginScreenEnabled)
        {
            return Task.CompletedTask;
        }

        SetLoggedOutUiState();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Raises both computed properties because each one reads the logged-out flag.
    /// </summary>
    private void SetLoggedOutUiState()
    {
        _isUserLoggedOut = true;
        NotifyOfPropertyChange(nameof(IsNoNetBannerVisible));
        NotifyOfPropertyChange(nameof(IsBrowserAuthenticationEnabled));
    }
}
