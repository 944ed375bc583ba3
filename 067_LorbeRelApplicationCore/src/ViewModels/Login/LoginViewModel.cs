/*
 * Drives the login screen: error section, button spinners, a kill-switch opt-out toggle, and the
 * login and sign-up flows through the authenticator. Login first retries fetching the current user
 * after a failed login. Otherwise it temporarily disables the internet kill switch, starts login,
 * and then either opens the browser or loads the user. Loading the user finishes login by
 * restoring the kill switch, publishing UserLoggedInMessage and requesting auto-connect. Sign-up
 * uses the same kill-switch step and opens a resolved order page. Analytics go to the messaging
 * bus and UI messages go through the event facade.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Messages.Popups;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Application.Core.ViewModels.Dialog;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Affiliates;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Payments;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Messages.Header;
using LorbeRel.Core.Messages.Login;
using LorbeRel.Core.Messages.Shell;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.Notifications.Onboarding;
using LorbeRel.Resources;
using LorbeRel.Shared;
using Caliburn.Micro;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Login;

public class LoginViewModel : Screen,
    IHandle<ShowLoginScreenMessage>,
    IHandle<CheckIfUserHasLoggedInEvent>,
    IHandle<DeepLinkLoginErrorEvent>,
    IOnUserChange, IHandle<LoginErrorEvent>
{
    private readonly IAffiliatesRepository _affiliatesRepository;
    private readonly IAuthenticator _authenticator;
    private readonly IAutoConnectPreferencesHandler _autoConnectPreferencesHandler;
    private readonly IEventFacade _eventFacade;
    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
    private readonly IMessagingBus _messagingBus;
    private readonly IOrderPageResolver _orderPageResolver;
    private readonly IThemeManager _themeManager;
    /// <summary>
    /// Set when a login opened the browser while a sign-up was attempted. The next such login
    /// raises a sign-up error notification and clears _signUpAttempted.
    /// </summary>
    private bool _appLoginUnsuccessfullyAttempted;
    private bool _canToggleKsDisabledForLogin;
    private string _error;
    private string _errorHeader;
    private bool _errorSectionVisible;
    private bool _ksDisabledForLogin;
    /// <summary>
    /// Holds the last result recorded by HandleErrorMessage, or Success after a recovered login.
    /// LoginFailed makes the next login try GetCurrentUser first.
    /// </summary>
    private ApiResultType _lastApiResultType = ApiResultType.Unknown;
    /// <summary>
    /// Starts true. Activation sets it to false when the kill switch is on, and it stays false
    /// until the user ticks the opt-out toggle.
    /// </summary>
    private bool _loginFlowEnabled = true;
    private string _loginHeaderText;

    private bool _showAffiliate;
    private bool _showCreateMelranexAccountButtonSpinner;
    private bool _showKsDisabledForLoginControl;
    private bool _showLoginButtonSpinner;

    private bool _signUpAttempted;
    /// <summary>
    /// Completed at the end of OnActivateAsync and replaced on deactivation. ShowLoginScreenMessage
    /// handlers therefore wait for the screen to be active before writing the error fields.
    /// </summary>
    private TaskCompletionSource _screenIsReady = new();

    public LoginViewModel(IEventFacade eventFacade,
        IAutoConnectPreferencesHandler autoConnectPreferencesHandler,
        IAuthenticator authenticator,
        IMessagingBus messagingBus,
        IOrderPageResolver orderPageResolver,
        IAffiliatesRepository affiliatesRepository,
        IKillSwitchSettingsManager killSwitchSettingsManager,
        IThemeManager themeManager)
    {
        _eventFacade = eventFacade;
        _autoConnectPreferencesHandler = autoConnectPreferencesHandler;
        _authenticator = authenticator;
        _messagingBus = messagingBus;
        _affiliatesRepository = affiliatesRepository;
        _killSwitchSettingsManager = killSwitchSettingsManager;
        _orderPageResolver = orderPageResolver;
        _themeManager = themeManager;
    }

    public string LoginHeaderText
    {
        get => _loginHeaderText;
        set => Set(ref _loginHeaderText, value);
    }

    public string Error
    {
        get => _error;
        set => Set(ref _error, value);
    }

    public string ErrorHeader
    {
        get => _errorHeader;
        set => Set(ref _errorHeader, value);
    }

    public bool ErrorSectionVisible
    {
        get => _errorSectionVisible;
        set => Set(ref _errorSectionVisible, value);
    }

    public bool ShowLoginButtonSpinner
    {
        get => _showLoginButtonSpinner;
        set => Set(ref _showLoginButtonSpinner, value);
    }

    public bool ShowCreateMelranexAccountButtonSpinner
    {
        get => _showCreateMelranexAccountButtonSpinner;
        set => Set(ref _showCreateMelranexAccountButtonSpinner, value);
    }

    public bool ShowAffiliate
    {
        get => _showAffiliate;
        set => Set(ref _showAffiliate, value);
    }

    public bool KsDisabledForLogin
    {
        get => _ksDisabledForLogin;
        set => Set(ref _ksDisabledForLogin, value);
    }

    public bool ShowKsDisabledForLoginControl
    {
        get => _showKsDisabledForLoginControl;
        set => Set(ref _showKsDisabledForLoginControl, value);
    }

    /// <summary>
    /// Read from the manager on every get, and no change notification is raised for it here.
    /// </summary>
    public bool InternetKillSwitchTurnedOn => _killSwitchSettingsManager.IsInternetKillSwitchEnabled();

    public bool CanToggleKsDisabledForLogin
    {
        get => _canToggleKsDisabledForLogin;
        set => Set(ref _canToggleKsDisabledForLogin, value);
    }

    public bool IsTestVersion => AppBuild.IsRestrictedBuild;

    public bool LoginFlowEnabled
    {
        get => _loginFlowEnabled;
        set => Set(ref _loginFlowEnabled, value);
    }

    /// <summary>
    /// Publishes only when the new user is logged in and this screen is active, so user changes
    /// while another screen is shown are ignored here.
    /// </summary>
    public async Task OnUserChanged(User user, CancellationToken token)
    {
        if (user.IsLoggedIn() && IsActive)
        {
            await _eventFacade.PublishOnUIThreadAsync(new UserLoggedInMessage(user));
        }
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The opt-out choice and error section are reset on every activation, so a previous choice
        // or error does not carry over.
        KsDisabledForLogin = false;
        ErrorSectionVisible = false;
        await _eventFacade.PublishOnUIThreadAsync(new ShowInAppNotificationsBell(false));
        // The analytics state is computed after KsDisabledForLogin has been reset to false.
        _messagingBus.RaiseEvent(new LoginViewNotification(GetKillSwitchStateAnalytics()));

        if (_affiliatesRepository.IsAffiliateBuild())
        {
            ShowAffiliate = true;
        }

        // ShowAffiliate is only ever set to true here, so once an affiliate build is detected the
        // credits header is kept.
        LoginHeaderText = ShowAffiliate ? TranslationKeys.CreditsLoginScreenHeader.GetValue() : TranslationKeys.LoginScreenHeader.GetValue();

        ShowKsDisabledForLoginControl = _killSwitchSettingsManager.IsInternetKillSwitchEnabled();

        // With the kill switch on, the toggle becomes usable and LoginFlowEnabled becomes false
        // (the negation of true) until the user opts out. With it off, neither flag is touched
        // here.
        if (ShowKsDisabledForLoginControl)
        {
            CanToggleKsDisabledForLogin = true;
            LoginFlowEnabled = !ShowKsDisabledForLoginControl;
        }

        // Released before base activation, so waiting ShowLoginScreenMessage handlers can resume.
        _screenIsReady.SetResult();

        await base.OnActivateAsync(cancellationToken);
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // A fresh, uncompleted source makes later ShowLoginScreenMessage handlers wait for the
        // next activation.
        _screenIsReady = new TaskCompletionSource();
        await base.OnDeactivateAsync(close, cancellationToken);
        Error = "";
        ErrorHeader = "";
    }

    public async Task Login()
    {
        // Intent analytics are raised before the busy check, so they are sent even for a click
        // while a login is already running.
        await _messagingBus.RaiseEvent(new LoginIntentNotification(GetKillSwitchStateAnalytics()));

        // The spinner doubles as a busy flag: a second click while ValidateUserLogin runs returns
        // here.
        if (ShowLoginButtonSpinner)
        {
            return;
        }

        ShowLoginButtonSpinner = true;
        // The finally block clears the spinner even if validation throws, and the exception still
        // propagates to the caller.
        try
        {
            await ValidateUserLogin();
        }
        finally
        {
            ShowLoginButtonSpinner = false;
        }
    }

    /// <summary>
    /// There is no busy guard here. Any exception from the registration flow is reported to the bus
    /// as a sign-up redirect error and is not rethrown.
    /// </summary>
    public async Task CreateMelranexAccount()
    {
        try
        {
            _messagingBus.RaiseEvent(new SignUpIntentNotification(GetKillSwitchStateAnalytics()));
            ShowCreateMelranexAccountButtonSpinner = true;
            // Read later by the repeated-login check in ValidateUserLogin.
            _signUpAttempted = true;
            await ValidateUserRegistration();
        }
        catch (Exception ex)
        {
            _messagingBus.RaiseEvent(new SignUpRedirectErrorNotification(ex.Message, GetKillSwitchStateAnalytics()));
        }
        finally
        {
            ShowCreateMelranexAccountButtonSpinner = false;
        }
    }

    public void CloseErrorSection()
    {
        ErrorSectionVisible = false;
        Error = string.Empty;
        ErrorHeader = string.Empty;
    }

    /// <summary>
    /// Copies the current KsDisabledForLogin into LoginFlowEnabled without flipping it. It does
    /// nothing while toggling is blocked.
    /// </summary>
    public void NewToggleDisableKillSwitch()
    {
        if (!CanToggleKsDisabledForLogin)
        {
            return;
        }

        LoginFlowEnabled = KsDisabledForLogin;
    }

    /// <summary>
    /// Flips the opt-out and enables the login flow only when it ends up ticked: ticked gives true,
    /// unticked gives false. It is ignored once TemporaryDisableKillSwitchIfEnabled has cleared
    /// CanToggleKsDisabledForLogin.
    /// </summary>
    public void ToggleKsDisabledForLogin()
    {
        if (!CanToggleKsDisabledForLogin)
        {
            return;
        }

        KsDisabledForLogin = !KsDisabledForLogin;
        LoginFlowEnabled = KsDisabledForLogin;
    }

    public void OpenOfficialAppWebPage()
    {
        _eventFacade.PublishOnUIThreadAsync(new ShowBrowserMessage(Consts.RestrictedVersionDownloadsPageUrl));
    }

    public async Task HandleAsync(CheckIfUserHasLoggedInEvent message, CancellationToken cancellationToken)
    {
        // Runs the same validation as Login when triggered by the event, showing the spinner
        // meanwhile.
        ShowLoginButtonSpinner = true;
        await ValidateUserLogin();
        ShowLoginButtonSpinner = false;
    }

    public async Task HandleAsync(DeepLinkLoginErrorEvent message, CancellationToken cancellationToken = default)
    {
        // Example: with error code 42 the text is the fail message, a space, the translated
        // error-code label, ": " and then 42.
        Error = TranslationKeys.LoginFailMessageV2.GetValue() + " " + TranslationKeys.ErrorCode.GetValue() + ": " + message.ErrorCode;
        ErrorHeader = TranslationKeys.LoginFailHeader.GetValue();
        ErrorSectionVisible = true;
        await Task.CompletedTask;
    }

    public async Task HandleAsync(LoginErrorEvent message, CancellationToken cancellationToken = default)
    {
        // Goes through HandleErrorMessage, so a LoginFailed result also makes the next login try
        // GetCurrentUser first.
        HandleErrorMessage(message.ResultType);
        await Task.CompletedTask;
    }

    public async Task HandleAsync(ShowLoginScreenMessage message, CancellationToken cancellationToken)
    {
        // Waiting for activation keeps OnActivateAsync's reset of ErrorSectionVisible from hiding
        // this error right after it is shown.
        await _screenIsReady.Task;
        // Both the message and the header must be non-empty. Otherwise the error section is left
        // as it is.
        if (!string.IsNullOrEmpty( message.ErrorMessage) && !string.IsNullOrEmpty(message.ErrorHeader))
        {
            Error = message.ErrorMessage;
            ErrorHeader = message.ErrorHeader;
            ErrorSectionVisible = true;
        }
        await Task.CompletedTask;
    }

    private async Task ValidateUserRegistration()
    {
        // Runs before RegistrationInitiated. When the kill switch is on, it also blocks the
        // opt-out toggle.
        await TemporaryDisableKillSwitchIfEnabled();

        var result = await _authenticator.RegistrationInitiated();
        if (!result.Success)
        {
            HandleErrorMessage(result.ResultType);
            _messagingBus.RaiseEvent(new SignUpRedirectErrorNotification(result.ResultType.ToString(), GetKillSwitchStateAnalytics()));
            return;
        }

        // The URL returned by registration goes through the order page resolver before the browser
        // is opened.
        var uri = await _orderPageResolver.GetUpdatedOrderPageUrl(result.Url);
        await _eventFacade.PublishOnUIThreadAsync(new ShowBrowserMessage(uri.ToString()));
        _messagingBus.RaiseEvent(new SignUpRedirectSuccessNotification(GetKillSwitchStateAnalytics()));
    }

    private async Task ValidateUserLogin()
    {
        // After a LoginFailed result the user may already be logged in. If GetCurrentUser
        // succeeds, login completes without a new redirect, the result becomes Success and the
        // error section closes. If it fails, the normal flow below runs.
        if (_lastApiResultType == ApiResultType.LoginFailed)
        {
            var result = await _authenticator.GetCurrentUser();
            if (result.Success)
            {
                await _eventFacade.PublishOnUIThreadAsync(new UserLoggedInMessage(result.User));
                _lastApiResultType = ApiResultType.Success;
                CloseErrorSection();
                return;
            }
        }

        await TemporaryDisableKillSwitchIfEnabled();

        var resultLoginInitiated = await _authenticator.LoginInitiated();
        if (!resultLoginInitiated.Success)
        {
            HandleErrorMessage(resultLoginInitiated.ResultType);
            _messagingBus.RaiseEvent(new LoginRedirectErrorNotification(resultLoginInitiated.ResultType.ToString(), GetKillSwitchStateAnalytics()));
            return;
        }

        // False means login continues in the browser. True means a session already exists, so the
        // current user is loaded directly.
        if (resultLoginInitiated.UserWasLoggedIn == false)
        {
            _messagingBus.RaiseEvent(new LoginRedirectSuccessNotification(GetKillSwitchStateAnalytics()));
            await _eventFacade.PublishOnUIThreadAsync(new ShowBrowserMessage(resultLoginInitiated.Url));

            // Trace: the user clicks sign-up, then a login opens the browser, so the flag becomes
            // true. A second login that opens the browser raises the error and clears
            // _signUpAttempted, so the flag then becomes false.
            if (_appLoginUnsuccessfullyAttempted && _signUpAttempted)
            {
                _messagingBus.RaiseEvent(new SignUpErrorNotification("Login clicked more than once after sign up intent.",
                    GetKillSwitchStateAnalytics()));
                _signUpAttempted = false;
            }

            _appLoginUnsuccessfullyAttempted = _signUpAttempted;
        }
        else
        {
            _appLoginUnsuccessfullyAttempted = false;
            await UpdateCurrentUser();
        }
    }

    /// <summary>
    /// Acts only when the kill switch is on: it blocks the opt-out toggle and asks the manager for
    /// a temporary disable. OnLoginFinished later asks the manager to restore it.
    /// </summary>
    private async Task TemporaryDisableKillSwitchIfEnabled()
    {
        var isInternetKillSwitchEnabled = _killSwitchSettingsManager.IsInternetKillSwitchEnabled();
        if (isInternetKillSwitchEnabled)
        {
            CanToggleKsDisabledForLogin = false;
            await _killSwitchSettingsManager.DisableInternetKillSwitchTemporary();
        }
    }

    private async Task UpdateCurrentUser()
    {
        var userResult = await _authenticator.GetCurrentUser();
        // On failure, both login and sign-up error analytics are raised with the same result-type
        // text.
        if (!userResult.Success)
        {
            HandleErrorMessage(userResult.ResultType);
            await _messagingBus.RaiseEvent(new LoginErrorNotification(userResult.ResultType.ToString(), GetKillSwitchStateAnalytics()));
            _messagingBus.RaiseEvent(new SignUpErrorNotification(userResult.ResultType.ToString(), GetKillSwitchStateAnalytics()));
        }
        else
        {
            ErrorSectionVisible = false;
            await OnLoginFinished(userResult);
        }
    }

    private async Task OnLoginFinished(CurrentUserResult userResult)
    {
        // The kill switch is restored first, before login is announced and auto-connect is
        // requested.
        await _killSwitchSettingsManager.RestoreInternetKillSwitchAfterTemporaryDisable();
        _messagingBus.RaiseEvent(new LoginSuccessNotification(GetKillSwitchStateAnalytics()));
        // Both sign-up success notifications carry the user's registration date.
        _messagingBus.RaiseEvent(new SignUpSuccessNotification(userResult.User.RegistrationDate, GetKillSwitchStateAnalytics()));
        _messagingBus.RaiseEvent(new SignUpSuccessAfterLoginIntentNotification(userResult.User.RegistrationDate, GetKillSwitchStateAnalytics()));
        ShowLoginButtonSpinner = false;
        await _eventFacade.PublishOnUIThreadAsync(new UserLoggedInMessage(userResult.User));
        await _autoConnectPreferencesHandler.ConnectIfAnyAutoConnectIsEnabled();
        // Users whose subscription is not yet activated get a popup, and only after auto-connect
        // has been requested.
        if (userResult.User.IsNotYetActivatedVpnSubscription())
        {
            await _eventFacade.PublishOnUIThreadAsync(new ShowPopupWindowMessage(new NeverSubscribedUserViewModel(_eventFacade, _themeManager), true));
        }
    }
    
    /// <summary>
    /// Records the result type and shows the error section. LoginFailed uses the retry wording and
    /// every other type uses the generic message, both under the same header.
    /// </summary>
    private void HandleErrorMessage(ApiResultType resultType)
    {
        _lastApiResultType = resultType;

        if (resultType == ApiResultType.LoginFailed)
        {
            Error = TranslationKeys.LoginFailMessageRetryV2.GetValue();
            ErrorHeader = TranslationKeys.LoginFailHeader.GetValue();
        }
        else
        {
            Error = TranslationKeys.LoginFailMessageV2.GetValue();
            ErrorHeader = TranslationKeys.LoginFailHeader.GetValue();
        }
        ErrorSectionVisible = true;
    }

    /// <summary>
    /// Returns one of two fixed analytics strings. The first is returned only when the kill switch
    /// is off and the opt-out is not ticked; the second is returned in every other case.
    /// </summary>
    private string GetKillSwitchStateAnalytics()
    {
        var isInternetKillSwitchEnabled = _killSwitchSettingsManager.IsInternetKillSwitchEnabled();

        if (isInternetKillSwitchEnabled == false && KsDisabledForLogin == false)
        {
            return "466yvc110";
        }

        return "693egl409";
    }
}
