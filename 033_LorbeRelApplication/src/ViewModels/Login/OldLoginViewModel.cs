/*
 * Drives the login screen. Activation sets up the kill switch opt-in control. Login and sign-up
 * run on clicks or on a TryToLoginUser message, and error text comes from bus messages. Before
 * calling the authenticator, both flows lift a full-mode kill switch or reopen internet blocked by
 * the lite leak block, remembering to block it again. A confirmed user ends in OnLoginFinished,
 * which restores the kill switch, publishes the logged-in events and starts auto-connect. Error
 * display waits on _vmActivated, which activation completes and deactivation replaces.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.Localization;
using LorbeRel.Application.Services.AutoConnect;
using LorbeRel.Application.ViewModels.LanguageControl;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Affiliates;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Payments;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Errors;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Notifications.Onboarding;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Extensions;
using System;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Models.Authentication;
using LoginError = BrareVan.LorbeRel.Security.Messages.Login.LoginError;
using DeepLinkLoginErrorOccurred = BrareVan.LorbeRel.Security.Messages.Login.DeepLinkLoginErrorOccurred;
using TryToLoginUser = BrareVan.LorbeRel.Security.Messages.Login.TryToLoginUser;
using FinishLoginWhenUserAuthenticated = BrareVan.LorbeRel.Security.Messages.Login.FinishLoginWhenUserAuthenticated;
using BrareVan.LorbeRel.Security.Messages.Login;

namespace LorbeRel.Application.ViewModels.Login
{
    public class OldLoginViewModel : Screen,
        IUiEventHandler<TryToLoginUser>,
        IUiEventHandler<DeepLinkLoginErrorOccurred>,
        IUiEventHandler<LoginError>,
        IUiEventHandler<LoginScreenError>,
        IUiEventHandler<LogoutTriggered>,
        IUiEventHandler<FinishLoginWhenUserAuthenticated>,
        IEventHandler<LogoutWithKillSwitchLiteInitiated>
    {
        private readonly IAffiliatesRepository _affiliatesRepository;
        private readonly IAuthenticator _authenticator;
        private readonly IAutoConnectPreferencesHandler _autoConnectPreferencesHandler;
        private readonly IEventFacade _eventFacade;
        private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
        private readonly IMessagingBus _messagingBus;
        private readonly IOrderPageResolver _orderPageResolver;
        private readonly IBrowser _browser;
        private readonly ILogger<OldLoginViewModel> _logger;
        /// <summary>
        /// Holds the last failing result from the error handlers. MalwareDetected makes the next
        /// LoginUser try to reuse the current user first, and a successful reuse resets it to
        /// Success.
        /// </summary>
        private ApiResultType _lastApiResultType = ApiResultType.None;
        /// <summary>
        /// Works with _signUpAttempted to count browser logins after a sign-up. With sign-up set,
        /// the first browser login sets this flag, and the second raises SignUpErrorNotification
        /// and clears both flags.
        /// </summary>
        private bool _appLoginUnsuccessfullyAttempted;
        private bool _signUpAttempted;
        /// <summary>
        /// Set by LogoutTriggered; it suppresses the logged-out startup event in OnInitializeAsync.
        /// </summary>
        private bool _initializingAfterLogout;
        /// <summary>
        /// True while this flow has reopened internet through the lite leak block; OnLoginFinished
        /// blocks it again and clears the flag.
        /// </summary>
        private bool _shouldDisableInternetAfterLogin;
        /// <summary>
        /// One-shot flag from LogoutWithKillSwitchLiteInitiated. It hides the kill switch control
        /// for the next activation only, because OnActivateAsync clears it in its finally block.
        /// </summary>
        private bool _forceHideKillSwitchSetting;
        private string? _error;
        private string? _errorHeader;
        private bool _errorSectionVisible;
        private bool _showLoginButtonSpinner;
        private bool _showCreateMelranexAccountButtonSpinner;
        private bool _showAffiliate;
        private bool _ksDisabledForLogin;
        private bool _showKsDisabledForLoginControl;
        private bool _canToggleKsDisabledForLogin;
        private bool _loginFlowEnabled = true;
        /// <summary>
        /// Taken from TryToLoginUser and carried in sign-up error and success notifications; it is
        /// reset to None after a successful login.
        /// </summary>
        private LoginAction _loginAction = LoginAction.None;
        /// <summary>
        /// Completed by OnActivateAsync and replaced on deactivation, so HandleErrorMessage applies
        /// error text only once the screen is active.
        /// </summary>
        private TaskCompletionSource<bool> _vmActivated = new();

        public OldLoginViewModel(
            IEventFacade eventFacade,
            IAutoConnectPreferencesHandler autoConnectPreferencesHandler,
            IAuthenticator authenticator,
            IMessagingBus messagingBus,
            IOrderPageResolver orderPageResolver,
            IAffiliatesRepository affiliatesRepository,
            IKillSwitchSettingsManager killSwitchSettingsManager,
            LanguageButtonViewModel languageButton,
            IBrowser browser,
            ILogger<OldLoginViewModel> logger)
        {
            _eventFacade = eventFacade;
            _autoConnectPreferencesHandler = autoConnectPreferencesHandler;
            _authenticator = authenticator;
            _messagingBus = messagingBus;
            _affiliatesRepository = affiliatesRepository;
            _killSwitchSettingsManager = killSwitchSettingsManager;
            _orderPageResolver = orderPageResolver;
            _browser = browser;
            _logger = logger;
            LanguageButton = languageButton;
            // ConductWith ties the language button's activation and deactivation to this screen's
            // lifecycle.
            LanguageButton.ConductWith(this);
        }

        public LanguageButtonViewModel LanguageButton { get; }

        public string? Error
        {
            get => _error;
            set
            {
                if (string.Equals(_error, value, StringComparison.Ordinal))
                {
                    return;
                }

                _error = value;
                NotifyOfPropertyChange();
            }
        }

        public string? ErrorHeader
        {
            get => _errorHeader;
            set
            {
                if (string.Equals(_errorHeader, value, StringComparison.Ordinal))
                {
                    return;
                }

                _errorHeader = value;
                NotifyOfPropertyChange();
            }
        }

        public bool ErrorSectionVisible
        {
            get => _errorSectionVisible;
            set
            {
                if (_errorSectionVisible == value)
                {
                    return;
                }

                _errorSectionVisible = value;
                NotifyOfPropertyChange();
            }
        }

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
                NotifyOfPropertyChange();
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
                NotifyOfPropertyChange();
            }
        }

        public bool ShowAffiliate
        {
            get => _showAffiliate;
            set
            {
                if (_showAffiliate == value)
                {
                    return;
                }

                _showAffiliate = value;
                NotifyOfPropertyChange();
            }
        }

        public bool KsDisabledForLogin
        {
            get => _ksDisabledForLogin;
            set
            {
                if (_ksDisabledForLogin == value)
                {
                    return;
                }

                _ksDisabledForLogin = value;
                NotifyOfPropertyChange();
            }
        }

        public bool ShowKsDisabledForLoginControl
        {
            get => _showKsDisabledForLoginControl;
            set
            {
                if (_showKsDisabledForLoginControl == value)
                {
                    return;
                }

                _showKsDisabledForLoginControl = value;
                NotifyOfPropertyChange();
            }
        }

        public bool CanToggleKsDisabledForLogin
        {
            get => _canToggleKsDisabledForLogin;
            set
            {
                if (_canToggleKsDisabledForLogin == value)
                {
                    return;
                }

                _canToggleKsDisabledForLogin = value;
                NotifyOfPropertyChange();
            }
        }

        public bool LoginFlowEnabled
        {
            get => _loginFlowEnabled;
            set
            {
                if (_loginFlowEnabled == value)
                {
                    return;
                }

                _loginFlowEnabled = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Each activation resets the opt-in flag and hides old errors. When the kill switch
        /// control is shown, login stays disabled until ToggleDisableKillSwitch enables it;
        /// otherwise login is available at once.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            KsDisabledForLogin = false;
            ErrorSectionVisible = false;

            try
            {
                ShowAffiliate = _affiliatesRepository.IsAffiliateBuild();
                ShowKsDisabledForLoginControl = await ShouldShowKillSwitchControl();

                if (ShowKsDisabledForLoginControl)
                {
                    CanToggleKsDisabledForLogin = true;
                    LoginFlowEnabled = false;
                }
                else
                {
                    LoginFlowEnabled = true;
                }

                // Releases any HandleErrorMessage call that is waiting for activation.
                _vmActivated.SetResult(true);
                await base.OnActivateAsync(cancellationToken);
            }
            finally
            {
                // Cleared even when a check throws, so a forced hide never lasts beyond one
                // activation.
                _forceHideKillSwitchSetting = false;
            }
        }

        /// <summary>
        /// The control shows when it is not force-hidden and either full mode is on or lite mode is
        /// engaged. Because of the short-circuit, the lite check is awaited only when full mode is
        /// off.
        /// </summary>
        private async Task<bool> ShouldShowKillSwitchControl()
        {
            return _forceHideKillSwitchSetting
                ? false
                : IsKillSwitchInFullModeEnabled() || await IsKsLiteEngaged();
        }

        /// <summary>
        /// Lite mode counts as engaged only when the internet kill switch is enabled and the leak
        /// block also reports enabled; with the switch off, the leak block is never queried.
        /// </summary>
        private async Task<bool> IsKsLiteEngaged()
        {
            var internetKillSwitch = _killSwitchSettingsManager.IsInternetKillSwitchEnabled();
            return internetKillSwitch
                ? await _killSwitchSettingsManager.IsLeakBlockEnabled()
                : false;
        }

        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            // Swaps in a fresh, uncompleted source, so error handling that arrives while the
            // screen is inactive waits for the next activation.
            Error = ErrorHeader = string.Empty;
            _vmActivated = new TaskCompletionSource<bool>();
            await base.OnDeactivateAsync(close, cancellationToken);
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // After a LogoutTriggered message, the startup-with-logged-out event is skipped.
            if (!_initializingAfterLogout)
            {
                await _eventFacade.Publish(new ApplicationSuccessfulyStartedWithUserLoggedOut());
            }

            await base.OnInitializeAsync(cancellationToken);
        }

        public async Task Login()
        {
            // The intent notification is raised on every click, even while a login is already
            // running.
            await _messagingBus.RaiseEvent(new LoginIntentNotification());

            // The spinner doubles as a busy guard, so a second click during LoginUser only raises
            // the intent.
            if (ShowLoginButtonSpinner)
            {
                return;
            }

            ShowLoginButtonSpinner = true;
            try
            {
                await LoginUser();
            }
            finally
            {
                ShowLoginButtonSpinner = false;
            }
        }

        public async Task CreateMelranexAccount()
        {
            try
            {
                // Not awaited, so sign-up continues without waiting on the notification.
                _messagingBus.RaiseEvent(new SignUpIntentNotification()).SafeIgnore();
                ShowCreateMelranexAccountButtonSpinner = true;
                _signUpAttempted = true;
                await ValidateUserRegistration();
            }
            catch
            {
                // Any exception from the sign-up path is swallowed and reported only as a redirect
                // error. A failed RegistrationInitiated result raises the same notification inside
                // ValidateUserRegistration without throwing.
                _messagingBus.RaiseEvent(new SignUpRedirectErrorNotification()).SafeIgnore();
            }
            finally
            {
                ShowCreateMelranexAccountButtonSpinner = false;
            }
        }

        public void CloseErrorSection()
        {
            ErrorSectionVisible = false;
            Error = ErrorHeader = string.Empty;
        }

        /// <summary>
        /// Copies KsDisabledForLogin into LoginFlowEnabled, so login is enabled only while that
        /// flag is true. Once a flow has touched the kill switch, CanToggleKsDisabledForLogin is
        /// false and this does nothing.
        /// </summary>
        public void ToggleDisableKillSwitch()
        {
            if (!CanToggleKsDisabledForLogin)
            {
                return;
            }

            LoginFlowEnabled = KsDisabledForLogin;
        }

        public async Task Handle(TryToLoginUser message, CancellationToken cancellationToken)
        {
            // Records the requested action so that later success and sign-up error notifications
            // carry it.
            _loginAction = message.LoginAction;
            // The spinner is cleared even if LoginUser throws, so Login() keeps accepting clicks.
            ShowLoginButtonSpinner = true;
            try
            {
                await LoginUser();
            }
            finally
            {
                ShowLoginButtonSpinner = false;
            }
        }

        public async Task Handle(DeepLinkLoginErrorOccurred message, CancellationToken cancellationToken = default)
        {
            // For error code 42, this builds the translated generic login error, a space, the
            // translated error-code label, a colon and 42.
            Error = $"{TranslationKeys.Login_Error_AnErrorOccuredDuringLogin.GetValue()} {TranslationKeys.ErrorCodeLower.GetValue()}: {message.ErrorCode}";
            ErrorHeader = TranslationKeys.Login_Error_PleaseTryLogin.GetValue();
            ErrorSectionVisible = true;
            await Task.CompletedTask;
        }

        public async Task Handle(LoginError message, CancellationToken cancellationToken = default)
        {
            // The task returned by HandleErrorMessage is not awaited, so this handler completes
            // while the text may still be waiting for activation.
            HandleErrorMessage(message.ResultType);
            await Task.CompletedTask;
        }

        public Task Handle(LoginScreenError args, CancellationToken cancellationToken = default)
        {
            // The texts are used exactly as given, without translation lookup.
            Error = args.ErrorMessage;
            ErrorHeader = args.ErrorHeader;
            ErrorSectionVisible = true;
            return Task.CompletedTask;
        }

        private async Task ValidateUserRegistration()
        {
            // Full mode is lifted first. Only when it is off is lite mode checked; internet is
            // then reopened and the flag set so that OnLoginFinished blocks it again.
            if (IsKillSwitchInFullModeEnabled())
            {
                await TemporarilyDisableKillSwitch();
            }
            else if (await IsKsLiteEngaged())
            {
                await TemporarilyToggleInternetAccess(true);
                _shouldDisableInternetAfterLogin = true;
            }

            // On success, result.Url passes through the order page resolver, and the resulting URL
            // opens in the browser.
            var result = await _authenticator.RegistrationInitiated();
            if (!result.Success)
            {
                // Uses the create-account header instead of the login one, and sets the text
                // without waiting for activation.
                HandleRegisterErrorMessage(result.ResultType);
                _messagingBus.RaiseEvent(new SignUpRedirectErrorNotification()).SafeIgnore();
                return;
            }

            var orderPageUrl = await _orderPageResolver.GetUpdatedOrderPageUrl(result.Url);
            await _browser.Open(orderPageUrl.ToString());
        }

        private async Task LoginUser()
        {
            // Uses the same kill switch preparation as ValidateUserRegistration, with a log entry
            // for each branch.
            if (IsKillSwitchInFullModeEnabled())
            {
                _logger.LogInformation("Disabling Kill switch");
                await TemporarilyDisableKillSwitch();
            }
            else if (await IsKsLiteEngaged())
            {
                _logger.LogInformation("Disabling Kill switch lite");
                await TemporarilyToggleInternetAccess(true);
                _shouldDisableInternetAfterLogin = true;
            }

            // Only after a MalwareDetected result does login try to reuse the current user first;
            // if GetCurrentUser fails, it falls through to a normal login.
            var loginAsCurrentUser = _lastApiResultType == ApiResultType.MalwareDetected;

            if (loginAsCurrentUser)
            {
                loginAsCurrentUser = await LoginAsCurrentUser();
            }

            if (loginAsCurrentUser)
            {
                // Login as current user succeeded, no futher actions necessary.
                return;
            }

            await InitiateLogin();
        }

        private async Task<bool> LoginAsCurrentUser()
        {
            // This first fetch only decides whether reuse is possible. CheckCurrentUserValidity
            // fetches again and either shows an error or finishes the login.
            var result = await _authenticator.GetCurrentUser();

            if (!result.Success)
            {
                return false;
            }

            await CheckCurrentUserValidity();
            // Resetting to Success stops the next login from trying reuse again.
            _lastApiResultType = ApiResultType.Success;
            CloseErrorSection();

            return true;
        }

        private async Task InitiateLogin()
        {
            _logger.LogInformation("Getting initial login URL");
            var result = await _authenticator.LoginInitiated();
            if (!result.Success)
            {
                _logger.LogWarning("Failed to get initial login URL");
                HandleErrorMessage(result.ResultType);
                _messagingBus.RaiseEvent(new LoginRedirectErrorNotification()).SafeIgnore();
                return;
            }

            // When UserWasLoggedIn is set, the browser step is skipped and the user is verified
            // and finished directly.
            if (!result.UserWasLoggedIn)
            {
                _logger.LogInformation("Opening browser");
                await _browser.Open(result.Url);

                // This holds only on the second browser login after a sign-up, because the first
                // one merely arms _appLoginUnsuccessfullyAttempted below.
                if (_appLoginUnsuccessfullyAttempted && _signUpAttempted)
                {
                    _messagingBus.RaiseEvent(new SignUpErrorNotification(_loginAction)).SafeIgnore();
                    _signUpAttempted = false;
                }

                // Becomes true only while a sign-up is pending, so without a sign-up this never
                // arms.
                _appLoginUnsuccessfullyAttempted = _signUpAttempted;
            }
            else
            {
                _logger.LogInformation("User should be logged in. Checking validity");
                _appLoginUnsuccessfullyAttempted = false;
                await CheckCurrentUserValidity();
            }
        }

        private async Task TemporarilyDisableKillSwitch()
        {
            // Locks the opt-in toggle once the flow has changed kill switch state.
            CanToggleKsDisabledForLogin = false;
            await _killSwitchSettingsManager.TemporarilyDisableKillSwitch();
        }

        private async Task TemporarilyToggleInternetAccess(bool enable)
        {
            // Locks the toggle for the same reason as TemporarilyDisableKillSwitch; true reopens
            // internet and false blocks it again.
            CanToggleKsDisabledForLogin = false;
            await _killSwitchSettingsManager.ToggleInternetUsingLeakBlock(enable);
        }

        private async Task CheckCurrentUserValidity()
        {
            var result = await _authenticator.GetCurrentUser();
            // A failure raises both the login error and the sign-up error notification, the latter
            // tagged with the current login action.
            if (!result.Success)
            {
                _logger.LogWarning("Failed to ensure user is valid");
                HandleErrorMessage(result.ResultType);
                _messagingBus.RaiseEvent(new LoginErrorNotification()).SafeIgnore();
                _messagingBus.RaiseEvent(new SignUpErrorNotification(_loginAction)).SafeIgnore();
                return;
            }

            // Hides any stale error before finishing.
            ErrorSectionVisible = false;
            await OnLoginFinished(result);
        }

        private async Task OnLoginFinished(CurrentUserResult userResult)
        {
            _logger.LogInformation("Finishing login flow and restoring initial values");
            // Blocks internet again only if this flow reopened it; RestoreInternetKillSwitch runs
            // in every case.
            if (_shouldDisableInternetAfterLogin)
            {
                await TemporarilyToggleInternetAccess(false);
                _shouldDisableInternetAfterLogin = false;
            }

            await _killSwitchSettingsManager.RestoreInternetKillSwitch();
            // The logged-in events go out before auto-connect starts.
            SendLoginFinishedEvents(userResult);
            await _autoConnectPreferencesHandler.ConnectIfAnyAutoConnectIsEnabled();
        }

        private async Task HandleErrorMessage(ApiResultType resultType)
        {
            // Also delays recording _lastApiResultType, so the malware reuse path is armed only
            // once the screen is active.
            await _vmActivated.Task;
            _lastApiResultType = resultType;
            // MalwareDetected gets its own text and every other result shows the generic login
            // error; both use the same header.
            if (resultType == ApiResultType.MalwareDetected)
            {
                Error = TranslationKeys.Login_Error_MalwareDetected.GetValue();
                ErrorHeader = TranslationKeys.Login_Error_PleaseTryLogin.GetValue();
            }
            else
            {
                Error = TranslationKeys.Login_Error_AnErrorOccuredDuringLogin.GetValue();
                ErrorHeader = TranslationKeys.Login_Error_PleaseTryLogin.GetValue();
            }

            ErrorSectionVisible = true;
        }

        private void HandleRegisterErrorMessage(ApiResultType resultType)
        {
            _lastApiResultType = resultType;
            if (resultType == ApiResultType.MalwareDetected)
            {
                Error = TranslationKeys.Login_Error_MalwareDetected.GetValue();
                ErrorHeader = TranslationKeys.Login_Error_CreateMelranexAccount.GetValue();
            }
            else
            {
                Error = TranslationKeys.Login_Error_AnErrorOccuredDuringLogin.GetValue();
                ErrorHeader = TranslationKeys.Login_Error_CreateMelranexAccount.GetValue();
            }

            ErrorSectionVisible = true;
        }

        private void SendLoginFinishedEvents(CurrentUserResult userResult)
        {
            // Reports the registration date and the pending action, then publishes UserLoggedIn.
            // Resetting _loginAction afterwards keeps a stale action out of later notifications.
            _messagingBus.RaiseEvent(new LoginFlowSuccessNotification(userResult.User.RegistrationDate, _loginAction)).SafeIgnore();
            _eventFacade.Publish(new UserLoggedIn(userResult.User)).SafeIgnore();
            _loginAction = LoginAction.None;
        }

        private bool IsKillSwitchInFullModeEnabled()
        {
            // Full mode requires the internet kill switch to be enabled as well as set to full
            // mode.
            return _killSwitchSettingsManager.IsInternetKillSwitchEnabled() && _killSwitchSettingsManager.IsInternetKillSwitchInFullMode();
        }

        public Task Handle(LogoutTriggered notification, CancellationToken cancellationToken)
        {
            _initializingAfterLogout = true;
            return Task.CompletedTask;
        }

        public async Task Handle(FinishLoginWhenUserAuthenticated notification, CancellationToken cancellationToken)
        {
            // Finishes a login completed elsewhere: a valid current user goes through
            // OnLoginFinished, otherwise error text and notifications follow.
            await CheckCurrentUserValidity();
        }

        public async Task Handle(LogoutWithKillSwitchLiteInitiated notification, CancellationToken cancellationToken)
        {
            // Only arms the hide; it takes effect at the next OnActivateAsync.
            _forceHideKillSwitchSetting = true;
            await Task.CompletedTask;
        }
    }
}
