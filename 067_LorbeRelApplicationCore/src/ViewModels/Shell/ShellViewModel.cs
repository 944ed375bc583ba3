/*
 * Acts as the application's top-level window conductor. It holds the loading, login,
 * service-failure, pending-restart, password-change and main screens, and keeps one of them active
 * at a time. It reacts to event-aggregator messages in three ways: switching the active screen,
 * opening modal or dialog windows through the window manager, or publishing follow-up messages
 * through the event facade. At startup it shows the loading screen, authenticates through
 * onboarding, then picks either the user's first screen or the login screen before releasing the
 * app-ready waiter. Every screen switch passes through ActivateItemAsync, which records navigation
 * history and refreshes the header bar. Overlay modals are serialized by one async lock and
 * de-duplicated per screen type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Autofac;
using Caliburn.Micro;
using FendaTo.BridaLia;
using FendaTo.BridaLia.Interfaces;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Helpers;
using LorbeRel.Application.Core.Helpers.ConnectionFailures;
using LorbeRel.Application.Core.Helpers.Onboarding;
using LorbeRel.Application.Core.Messages.Popups;
using LorbeRel.Application.Core.SystemHelpers;
using LorbeRel.Application.Core.ViewModels.Deprecation;
using LorbeRel.Application.Core.ViewModels.Header;
using LorbeRel.Application.Core.ViewModels.Loading;
using LorbeRel.Application.Core.ViewModels.Login;
using LorbeRel.Application.Core.ViewModels.Map;
using LorbeRel.Application.Core.ViewModels.MessageBoxes.Dialogs;
using LorbeRel.Application.Core.ViewModels.Onboarding;
using LorbeRel.Application.Core.ViewModels.PasswordChange;
using LorbeRel.Application.Core.ViewModels.Resiliency;
using LorbeRel.Application.Core.ViewModels.Settings;
using LorbeRel.Application.Core.ViewModels.Shell.Messages;
using LorbeRel.Application.Core.ViewModels.Source;
using LorbeRel.Application.Core.ViewModels.Tray;
using MediatR;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.Deprecation;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Messages.DefaultTab;
using LorbeRel.Core.Messages.Login;
using LorbeRel.Core.Messages.MessageBoxes;
using LorbeRel.Core.Messages.Onboarding;
using LorbeRel.Core.Messages.Resiliency;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Messages.Shell;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Models.Application;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Resiliency;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Tray;
using LorbeRel.Core.Models.Updates;
using LorbeRel.Logging.Abstractions;
using ThreatProtectionProto;
using AutoMapper;
using FendaTo.Crypto.Exceptions;
using LorbeRel.Application.Core.Services.Certificates;
using LorbeRel.Application.Core.Services.Shell;
using LorbeRel.Application.Core.ViewModels.Onboarding.Messages;
using LorbeRel.Application.Core.ViewModels.Popups;
using LorbeRel.Application.Core.ViewModels.ThreatProtection;
using LorbeRel.Application.Core.ViewModels.ThreatProtection.BlockableCategoriesSettings;
using LorbeRel.Core.Models.Users.Contracts;
using LorbeRel.Resources;
using LorbeRel.Shared.Core.Interfaces;
using LorbeRel.Shared.Core.Interfaces.HostServices;
using LorbeRel.Shared.Core.Interfaces.HostServices.ApplicationArguments;
using LorbeRel.Shared.Core.Interfaces.Services;
using LorbeRel.Core.Messages.Map;
using User = LorbeRel.Core.Models.Authentication.User;
using LorbeRel.EventFacade.Infrastructure;
using ShellWindowHiddenMessage = LorbeRel.Application.ViewModels.Shell.ShellWindowHiddenMessage;

namespace LorbeRel.Application.Core.ViewModels.Shell
{
    /// <summary>
    /// Caliburn's Collection.OneActive conductor keeps every added screen in Items but only one
    /// active; each IHandle interface below subscribes one HandleAsync overload to the matching
    /// message.
    /// </summary>
    public class ShellViewModel :
        Conductor<Screen>.Collection.OneActive,
        IHandle<ShowLoginScreenMessage>,
        IHandle<DefaultTabRequestMessage>,
        IHandle<SettingsRequestMessage>,
        IHandle<DismissWifiSecNotificationMessage>,
        IHandle<ShowShellMessage>,
        IHandle<CloseServiceFailureScreenMessage>,
        IHandle<ShowBrowserMessage>,
        IHandle<UserLoggedInMessage>,
        IHandle<LogoutClickedMessage>,
        IHandle<NewAppInstanceIsLaunchedMessage>,
        IHandle<MandatoryUpdateRestartMessage>,
        IHandle<FocusMainWindowMessage>,
        IHandle<UpdateDownloadedMessage>,
        IHandle<ThreatProtectionSettingsModalMessage>,
        IHandle<DisplayThreatProtectionSettingsFilesTabMessage>,
        IHandle<OpenSettingsMessage>,
        IHandle<ShowAppDeprecatedScreenMessage>,
        IHandle<ServiceRunningStatusMessage>,
        IHandle<DisplaySecurityScoreTabMessage>,
        IHandle<NavigateToWizardMFAPageMessage>,
        IHandle<ShowDialogMessage>,
        IHandle<ShowCertificateDialogMessage>,
        IHandle<ShowPopupWindowMessage>,
        IHandle<ShowOnboardingWindowMessage>,
        IShellViewModel
    {
        /// <summary>
        /// Raised through RaiseShowViewRequested or directly by handlers, usually after the active
        /// screen has been switched, so the window is brought up already showing the requested
        /// screen.
        /// </summary>
        public event EventHandler ShowViewRequested;
        public HeaderBarViewModel HeaderBar { get; }
        public TrayIconViewModel TrayIcon { get; }
        /// <summary>
        /// The fixed intended window size is 900 wide by 700 high, exposed both separately and
        /// combined as IntendedSize.
        /// </summary>
        public double IntendedHeight => 700;
        public double IntendedWidth => 900;
        public Size IntendedSize => new Size(IntendedWidth, IntendedHeight);

        private readonly HeaderBarViewModel _headerViewModel;
        private readonly ServiceFailureViewModel _serviceFailureViewModel;
        private readonly ServicePendingRestartViewModel _servicePendingRestartViewModel;
        private readonly PasswordChangeWorkflowConductorViewModel _passwordChangeWorkflowViewModel;
        private readonly TrayPopupViewModel _trayPopupViewModel;
        private readonly LoadingViewModel _loadingViewModel;
        private readonly LoginViewModel _loginViewModel;
        private readonly ThreatProtectionSettingsViewModel _threatProtectionSettingsViewModel;
        private readonly AppDeprecatedViewModel _appDeprecatedViewModel;
        private readonly IAppWindowManager _appWindowManager;
        private readonly IBrowser _browser;
        private readonly NavigationHistory _navigationHistory;
        private readonly Services.Shell.Onboarding _onBoarding;
        private readonly IEventFacade _eventFacade;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly UntrustedCertificateWarningService _untrustedCertificateWarningService;
        private readonly IAppReadyWaiter _appReadyWaiter;
        private readonly IThreatProtectionAnalytics _threatProtectionAnalytics;
        private readonly IMainScreen<Screen> _mainScreen;
        private readonly IAppDeprecationService _appDeprecationService;
        private readonly IMapper _mapper;
        private readonly IServiceHealthChecker _serviceHealthChecker;
        private readonly IServerUnavailableHandler _serverUnavailableHandler;
        /// <summary>
        /// Holds the types of overlay modals that are waiting for or holding _lock; a request for a
        /// type already present is dropped instead of queued a second time.
        /// </summary>
        private readonly HashSet<Type> _quedModals = new();
        /// <summary>
        /// Serializes overlay modals so that only one ShowScreen call with an overlay runs at a
        /// time.
        /// </summary>
        private readonly AsyncLock _lock = new();
        private readonly ExpressOnboardingViewModel _expressOnboardingViewModel;
        private IStartupArgumentsAccessor _startupArgumentsAccessor;

        /// <summary>
        /// Set by the window manager's WindowShown event and temporarily forced to true by
        /// ShowDialogAsync.
        /// </summary>
        private bool _showOverlayColor;
        private bool _isInForeground;

        public bool ShowOverlayColor
        {
            get => _showOverlayColor;
            set => Set(ref _showOverlayColor, value);
        }

        /// <summary>
        /// True only while the shell itself is active and its current item is the instance returned
        /// by the main-screen provider.
        /// </summary>
        public async Task<bool> IsMainViewActive()
        {
            return IsActive && ActiveItem == _mainScreen.Instance();
        }

        /// <summary>
        /// The main screen border is drawn in high-contrast mode or on Windows 8.1 and earlier.
        /// </summary>
        public bool ShowMainScreenBorder => SystemParameters.HighContrast || SystemInformation.IsWindows8Point1OrLower;

        /// <summary>
        /// Receives every child screen and service from the container. The header bar arrives
        /// twice: headerViewModel is used only to highlight header buttons in ChangeActiveScreen,
        /// while headerBarViewModel becomes the HeaderBar whose title and button visibility are set
        /// on activation.
        /// </summary>
        public ShellViewModel(
            LoadingViewModel loadingViewModel,
            LoginViewModel loginViewModel,
            HeaderBarViewModel headerViewModel,
            TrayIconViewModel trayIconViewModel,
            HeaderBarViewModel headerBarViewModel,
            ServiceFailureViewModel serviceFailureViewModel,
            ServicePendingRestartViewModel servicePendingRestartViewModel,
            PasswordChangeWorkflowConductorViewModel passwordChangeWorkflowViewModel,
            TrayPopupViewModel trayPopupViewModel,
            IBrowser browser,
            NavigationHistory navigationHistory,
            IAppWindowManager appWindowManager,
            Services.Shell.Onboarding onBoarding,
            IEventFacade eventFacade,
            IAppSettingsManager appSettingsManager,
            ThreatProtectionSettingsViewModel threatProtectionSettingsViewModel,
            UntrustedCertificateWarningService untrustedCertificateWarningService,
            IAppReadyWaiter appReadyWaiter,
            IThreatProtectionAnalytics threatProtectionAnalytics,
            IMainScreen<Screen> mainScreen,
            IAppDeprecationService appDeprecationService,
            AppDeprecatedViewModel appDeprecatedViewModel,
            IMapper mapper,
            IServiceHealthChecker serviceHealthChecker,
            IStartupArgumentsAccessor startupArgumentsAccessor,
            IServerUnavailableHandler serverUnavailableHandler,
            ExpressOnboardingViewModel expressOnboardingViewModel
        )
        {
            _headerViewModel = headerViewModel;
            _mainScreen = mainScreen;
            _appDeprecatedViewModel = appDeprecatedViewModel;
            _appDeprecationService = appDeprecationService;
            _appReadyWaiter = appReadyWaiter;

            _loadingViewModel = loadingViewModel;
            _loginViewModel = loginViewModel;
            HeaderBar = headerBarViewModel;
            _serviceFailureViewModel = serviceFailureViewModel;
            _servicePendingRestartViewModel = servicePendingRestartViewModel;
            _passwordChangeWorkflowViewModel = passwordChangeWorkflowViewModel;
            _trayPopupViewModel = trayPopupViewModel;
            _appWindowManager = appWindowManager;
            _browser = browser;
            _navigationHistory = navigationHistory;
            // The handler mirrors the overlay flag of each window the window manager shows; the
            // subscription lasts as long as both objects.
            _appWindowManager.WindowShown += ShowColorousOverlay;
            _onBoarding = onBoarding;
            _eventFacade = eventFacade;
            _appSettingsManager = appSettingsManager;

            TrayIcon = trayIconViewModel;

            // These five screens become conducted items immediately; the main screen is resolved
            // and added only when the shell activates.
            Items.AddRange(new Screen[] { _loadingViewModel, _loginViewModel, serviceFailureViewModel, servicePendingRestartViewModel,
                passwordChangeWorkflowViewModel });
            _threatProtectionSettingsViewModel = threatProtectionSettingsViewModel;
            _untrustedCertificateWarningService = untrustedCertificateWarningService;
            _threatProtectionAnalytics = threatProtectionAnalytics;
            _mapper = mapper;
            _serviceHealthChecker = serviceHealthChecker;
            _startupArgumentsAccessor = startupArgumentsAccessor;
            _expressOnboardingViewModel = expressOnboardingViewModel;
            _serverUnavailableHandler = serverUnavailableHandler;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The main screen instance joins Items before base activation runs, so it is already a
            // conducted item when handlers later activate it.
            Items.Add(_mainScreen.Instance());
            await base.OnActivateAsync(cancellationToken);
        }

        public bool IsInForeground
        {
            get => _isInForeground;
            set
            {
                // Set returns true only when the value actually changes, so the tray popup closes
                // only on the transition into the foreground, not on repeated true assignments.
                if (Set(ref _isInForeground, value) && value)
                {
                    CloseExpirationPopup();
                }
            }
        }

        public void Show()
        {
            RaiseShowViewRequested();
        }

        /// <summary>
        /// Onboarding authentication decides the first screen: a successful result carries the
        /// user, who is routed to the default tab; any failure falls through to the login screen.
        /// </summary>
        public async Task ShowOnboarding()
        {
            CurrentUserResult currentUserResult = await _onBoarding.Authenticate();
            if (currentUserResult.Success)
            {
                await ShowFirstScreen(currentUserResult.User);
                return;
            }

            await ShowLoginScreen();
        }

        /// <summary>
        /// Closing the shell window is cancelled and turned into a hide, so the window and its
        /// screens survive; ShellWindowHiddenMessage tells subscribers it is gone. Senders that are
        /// not a Window close normally.
        /// </summary>
        public void OnClosing(Object sender, CancelEventArgs e)
        {
            if (sender is Window window)
            {
                _eventFacade.PublishOnUIThreadAsync(new ShellWindowHiddenMessage());

                e.Cancel = true;
                window.Hide();
            }
        }

        public async Task ShowReconnectRequiredPopup()
        {
            // The || short-circuits: in the foreground the tray popup is never attempted. In the
            // background the tray popup is tried first, and only a false result falls back to
            // closing it and asking the unavailable-server handler to suggest reconnecting.
            var shouldShowTrayNotification = IsInForeground || !await TrayIcon.ShowReconnectPopup();
            if (shouldShowTrayNotification)
            {
                TrayIcon.ClosePopup();
                await _serverUnavailableHandler.SuggestReconnect();
            }
        }

        public async Task HandleAsync(ServiceRunningStatusMessage message, CancellationToken cancellationToken)
        {
            // Status changes are ignored until the health checker reports the app as booted.
            if (!_serviceHealthChecker.AppIsBooted)
            {
                return;
            }

            // Any status other than Running or NotRunning counts as a service problem and may open
            // a popup.
            if (message.Status is not (ServiceStatus.Running or ServiceStatus.NotRunning))
            {
                // No popup is opened when a failure or pending-restart screen is already active,
                // or when either screen cannot act. This early return also skips the tray
                // notification at the end.
                if (ActiveItem == _serviceFailureViewModel ||
                    !_serviceFailureViewModel.CanStartService ||
                    ActiveItem == _servicePendingRestartViewModel ||
                    !_servicePendingRestartViewModel.CanRestartService)
                {
                    return;
                }

                // Example: with PendingRestart, neither screen active and both flags true, the
                // pending-restart popup opens, and the tray is then told false. Every other
                // problem status opens the failure popup instead.
                if (message.Status is ServiceStatus.PendingRestart)
                {
                    await HandleAsync(
                        new ShowPopupWindowMessage(_servicePendingRestartViewModel),
                        CancellationToken.None);
                }
                else
                {
                    await HandleAsync(
                        new ShowPopupWindowMessage(_serviceFailureViewModel), CancellationToken.None);
                }
            }

            // A healthy status dismisses a failure screen that may still be open from an earlier
            // problem status.
            if (message.Status is ServiceStatus.Running or ServiceStatus.NotRunning)
            {
                await _serviceFailureViewModel.TryCloseAsync();
            }

            // The tray is told the service runs only for Running or NotRunning; every problem
            // status sends false.
            _trayPopupViewModel.NotifyIfServiceRunning(
                message.Status is ServiceStatus.Running or ServiceStatus.NotRunning);
        }

        public async Task ShowLoginScreen()
        {
            await ChangeActiveScreen(_loginViewModel);
        }

        public async Task HandleAsync(ShowLoginScreenMessage message, CancellationToken cancellationToken)
        {
            await ChangeActiveScreen(_loginViewModel);
        }

        public async Task HandleAsync(DefaultTabRequestMessage message, CancellationToken cancellationToken)
        {
            await ShowMainScreen();
        }

        /// <summary>
        /// The dismissal is published first, then the settings record that WifiSec has been
        /// introduced.
        /// </summary>
        public async Task HandleAsync(DismissWifiSecNotificationMessage message, CancellationToken cancellationToken)
        {
            await _eventFacade.Publish(new WifiSecDismissed());
            _appSettingsManager.Save(s => { s.IsWifiSecIntroduced = true; });
        }

        public async Task HandleAsync(ShowShellMessage message, CancellationToken cancellationToken)
        {
            RaiseShowViewRequested();
            await Task.CompletedTask;
        }

        /// <summary>
        /// Closing the failure screen is reported to the tray as a running service without checking
        /// the actual status.
        /// </summary>
        public async Task HandleAsync(CloseServiceFailureScreenMessage message, CancellationToken cancellationToken)
        {
            _trayPopupViewModel.NotifyIfServiceRunning(true);
        }

        /// <summary>
        /// The window is shown before the browser opens the message's URL.
        /// </summary>
        public async Task HandleAsync(ShowBrowserMessage message, CancellationToken cancellationToken)
        {
            RaiseShowViewRequested();
            await _browser.Open(message.Url);
        }

        /// <summary>
        /// Same routing as ShowFirstScreen. The default tab is chosen from the user's subscriptions
        /// first. Then a default-tab request is published in both branches, followed by the
        /// password-change modal for an expired password or by the deprecation check otherwise.
        /// </summary>
        public async Task HandleAsync(UserLoggedInMessage message, CancellationToken cancellationToken)
        {
            await SetDefaultScreen(message.User);
            if (message.User.IsPasswordExpired())
            {
                _eventFacade.PublishOnUIThreadAsync(new DefaultTabRequestMessage());
                await ShowPasswordExpired();
            }
            else
            {
                _eventFacade.PublishOnUIThreadAsync(new DefaultTabRequestMessage());
                await _appDeprecationService.DeprecationCheck();
            }
        }

        public async Task HandleAsync(LogoutClickedMessage message, CancellationToken cancellationToken)
        {
            await ChangeActiveScreen(_loginViewModel);
        }

        /// <summary>
        /// Every activation, including those made through ChangeActiveScreen, pushes the item onto
        /// navigation history and refreshes the header bar once base activation has finished.
        /// </summary>
        public override async Task ActivateItemAsync(Screen item, CancellationToken cancellationToken = default)
        {
            await base.ActivateItemAsync(item, cancellationToken);

            _navigationHistory.Add(item);
            await SetTitleBarElementVisibilityForDisplay(item);
        }

        /// <summary>
        /// The settings-button step sets ShowSettingsOption and the back-button step sets
        /// ShowBackButton, each from the new screen.
        /// </summary>
        private async Task SetTitleBarElementVisibilityForDisplay(Screen item)
        {
            await SetSettingsButtonVisibilityForDisplay(item);
            SetBackButtonVisibilityForDisplay(item);
            // The title is the settings title for SettingsTabViewModel and the servers title for
            // every other screen.
            SetTitlebarTitleForDisplay(item);
        }

        private void SetTitlebarTitleForDisplay(Screen item)
        {
            HeaderBar.TitleText =
                item is SettingsTabViewModel ? TranslationKeys.TitleSettings.GetValue() : TranslationKeys.Servers.GetValue();
        }

        private async Task SetSettingsButtonVisibilityForDisplay(Screen item)
        {
            // The settings button appears on the map screen, or on the settings tab when the main
            // screen is the map.
            HeaderBar.ShowSettingsOption = item is MapContainerViewModel ||
                                           (item is SettingsTabViewModel && _mainScreen.Instance() is MapContainerViewModel);
        }

        private void SetBackButtonVisibilityForDisplay(Screen item)
        {
            // Only SettingsNavigator screens get a back button.
            HeaderBar.ShowBackButton = item is SettingsNavigator;
        }

        /// <summary>
        /// Pairs with ActivateItemAsync: after base deactivation, the entry it added is removed
        /// from navigation history.
        /// </summary>
        public override async Task DeactivateItemAsync(Screen item, bool close, CancellationToken cancellationToken = default)
        {
            await base.DeactivateItemAsync(item, close, cancellationToken);

            _navigationHistory.RemoveCurrent();
        }

        /// <summary>
        /// VisitedShellView is published before base initialization. Then the startup sequence is
        /// started and the window title is set from translations.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await _eventFacade.Publish(new VisitedShellView());
            await base.OnInitializeAsync(cancellationToken);
            ShowStartupViews();
            DisplayName = TranslationKeys.AppTitle.GetValue();
        }

        /// <summary>
        /// The loading screen is shown first while onboarding authenticates. The app-ready waiter
        /// is released only once the login or first screen has been chosen, and
        /// ApplicationSuccessfullyStarted comes last.
        /// </summary>
        private async Task ShowStartupViews()
        {
            await ChangeActiveScreen(_loadingViewModel);
            await ShowOnboarding();
            await _appReadyWaiter.Release();
            await _eventFacade.Publish(new ApplicationSuccessfullyStarted());
        }

        protected override void OnViewReady(object view)
        {
            base.OnViewReady(view);
            // The certificate warning service is told the app is ready once the shell view has
            // loaded.
            _untrustedCertificateWarningService.IsAppReady = true;
        }

        public Task HandleAsync(NewAppInstanceIsLaunchedMessage message, CancellationToken cancellationToken)
        {
            // A second launch leaves the window hidden only when StartMinimized is set and this is
            // not a restart. Example: StartMinimized true with IsRestarted true still shows the
            // window.
            if (_appSettingsManager.Get().StartMinimized && !_startupArgumentsAccessor.IsRestarted)
            {
                return Task.CompletedTask;
            }

            RaiseShowViewRequested();

            return Task.CompletedTask;
        }

        private async Task ShowPasswordExpired()
        {
            await ShowModal(_passwordChangeWorkflowViewModel);
        }

        private void CloseExpirationPopup()
        {
            TrayIcon.ClosePopup();
        }

        private void ShowColorousOverlay(object sender, WindowShownEventArgs e)
        {
            ShowOverlayColor = e.ShouldShowOverlay;
        }

        private async Task ShowFirstScreen(User user)
        {
            await SetDefaultScreen(user);
            if (user.IsPasswordExpired())
            {
                _eventFacade.PublishOnUIThreadAsync(new DefaultTabRequestMessage());
                await ShowPasswordExpired();
            }
            else
            {
                _eventFacade.PublishOnUIThreadAsync(new DefaultTabRequestMessage());
                await _appDeprecationService.DeprecationCheck();
            }
        }

        private async Task ShowMainScreen()
        {
            await ChangeActiveScreen(_mainScreen.Instance());
        }

        /// <summary>
        /// Overlay modals are de-duplicated by type and serialized by _lock. Example: two
        /// threat-protection settings requests in a row; the first adds the type and shows the
        /// modal, the second finds the type present and returns. Modals without an overlay skip
        /// both the check and the lock.
        /// </summary>
        private async Task ShowModal(Screen screen, bool shouldShowOverlay = true)
        {
            if (shouldShowOverlay)
            {
                Type modalType = screen.GetType();
                // HashSet.Add returns false when the type is already present.
                if (!_quedModals.Add(modalType))
                {
                    return;
                }

                using (await _lock.LockAsync())
                {
                    await ShowScreen(screen, shouldShowOverlay);
                    // The type is removed only after the modal's ShowAsync completes, so a new
                    // request for the same modal is accepted again from then on.
                    _quedModals.Remove(modalType);
                }
            }
            else
            {
                await ShowScreen(screen, shouldShowOverlay);
            }
        }

        private async Task ShowScreen(Screen screen, bool shouldShowOverlay)
        {
            // A null screen is ignored, so popup messages without a window do nothing.
            if (screen == null)
            {
                return;
            }

            await _appWindowManager.ShowAsync(screen, shouldShowOverlay);
        }

        /// <summary>
        /// The overlay is forced on while the dialog is open and then restored to its earlier
        /// value, so a dialog opened over an existing overlay leaves it on. The window manager's
        /// nullable result is returned unchanged.
        /// </summary>
        public async Task<bool?> ShowDialogAsync(Screen screen)
        {
            var overlayShown = ShowOverlayColor;
            ShowOverlayColor = true;
            var result = await _appWindowManager.ShowDialogAsync(screen);
            ShowOverlayColor = overlayShown;

            return result;
        }

        /// <summary>
        /// The matching header button is highlighted by screen type, then the screen is activated
        /// (history and header update), and finally a focus-change message carries the new active
        /// item.
        /// </summary>
        private async Task ChangeActiveScreen(Screen screen)
        {
            _headerViewModel.ActivateButtonByViewModelType(screen.GetType());
            await ActivateItemAsync(screen);
            WindowFocusChanged();
        }

        [Obsolete(
            "Remove this. Send messages directly to ShellView. Take care if removing, tray OpenApp and TP is still using this")]
        private void RaiseShowViewRequested()
        {
            ShowViewRequested?.Invoke(this, EventArgs.Empty);
        }

        private async Task GoBackFromFailureScreen()
        {
            _navigationHistory.RemoveCurrent();
            await ChangeActiveScreen(_navigationHistory.GetCurrent());
        }

        /// <summary>
        /// The setup executable path from the message is forwarded as a shutdown request.
        /// </summary>
        public async Task HandleAsync(MandatoryUpdateRestartMessage message, CancellationToken cancellationToken)
        {
            await _eventFacade.Publish(new AppShutdownRequestedFromSandbox(message.SetupExe));
        }

        public async Task HandleAsync(FocusMainWindowMessage message, CancellationToken cancellationToken)
        {
            RaiseShowViewRequested();
        }

        public async Task HandleAsync(UpdateDownloadedMessage downloadedMessage, CancellationToken cancellationToken)
        {
            // While the deprecation screen is active, a downloaded update is handed on for
            // installation instead of shutting the app down. Otherwise a shutdown request carries
            // the update file path.
            if (ActiveItem is AppDeprecatedViewModel)
            {
                await _eventFacade.PublishOnUIThreadAsync(
                    new InstallUpdateMessage(downloadedMessage.UpdateFilePath));
                return;
            }

            await _eventFacade.Publish(new AppShutdownRequestedFromSandbox(downloadedMessage.UpdateFilePath), cancellationToken);
        }

        public async Task HandleAsync(
            ThreatProtectionSettingsModalMessage message,
            CancellationToken cancellationToken
        )
        {
            // Allowed categories are loaded before the modal opens, so it shows them from the
            // start.
            await _threatProtectionSettingsViewModel.SetupAllowedCategoriesAsync();
            await ShowModal(_threatProtectionSettingsViewModel);
        }

        public async Task HandleAsync(
            DisplayThreatProtectionSettingsFilesTabMessage message,
            CancellationToken cancellationToken
        )
        {
            if (ActiveItem != _mainScreen)
            {
                await ChangeActiveScreen(_mainScreen.Instance());
            }

            // The window is shown after the screen switch, and the notification opening is
            // reported to analytics under the malware_detection key.
            ShowViewRequested?.Invoke(this, EventArgs.Empty);
            _threatProtectionAnalytics.NotificationOpened("malware_detection");
        }

        #region Windows events

        /// <summary>
        /// Subscribers receive the current active item together with the overlay flag.
        /// </summary>
        public void WindowFocusChanged()
        {
            _eventFacade.PublishOnUIThreadAsync(new ApplicationFocusChangedMessage(ActiveItem, ShowOverlayColor));
        }

        #endregion

        public async Task HandleAsync(SettingsRequestMessage message, CancellationToken cancellationToken)
        {
        }

        public async Task HandleAsync(OpenSettingsMessage message, CancellationToken cancellationToken)
        {
        }

        public async Task HandleAsync(DisplaySecurityScoreTabMessage message, CancellationToken cancellationToken)
        {
            if (_mainScreen is MainScreenTabViewModel screenTabViewModel)
            {
                await ChangeActiveScreen(screenTabViewModel);
            }

            ShowViewRequested?.Invoke(this, EventArgs.Empty);
        }

        public async Task HandleAsync(NavigateToWizardMFAPageMessage message, CancellationToken cancellationToken)
        {
            if (_mainScreen is MainScreenTabViewModel screenTabViewModel)
            {
                await ChangeActiveScreen(screenTabViewModel);
            }

            ShowViewRequested?.Invoke(this, EventArgs.Empty);
        }

        public async Task HandleAsync(ShowAppDeprecatedScreenMessage message, CancellationToken cancellationToken)
        {
            await ShowModal(_appDeprecatedViewModel);
        }

        public async Task HandleAsync(ShowDialogMessage message, CancellationToken cancellationToken)
        {
            // The message is mapped onto a confirmation dialog. After the dialog closes, its
            // Result is copied back onto the message, so the sender reads the answer from the same
            // message object.
            var dialogViewModel = _mapper.Map<ShowDialogMessage, ConfirmationDialogViewModel>(message);
            await ShowDialogAsync(dialogViewModel);
            message.Accepted = dialogViewModel.Result;
        }

        public async Task HandleAsync(ShowCertificateDialogMessage message, CancellationToken cancellationToken)
        {
            // Same pattern as the confirmation dialog, using the certificate confirmation dialog.
            var dialogViewModel = _mapper.Map<ShowCertificateDialogMessage, CertificateConfirmationDialogViewModel>(message);
            await ShowDialogAsync(dialogViewModel);
            message.Accepted = dialogViewModel.Result;
        }

        public async Task HandleAsync(ShowPopupWindowMessage message, CancellationToken cancellationToken)
        {
            // The popup and its overlay flag pass straight to ShowModal, including its per-type
            // de-duplication.
            await ShowModal(message.PopupWindow, message.ShouldShowOverlay);
        }

        public async Task HandleAsync(ShowOnboardingWindowMessage message, CancellationToken cancellationToken)
        {
            // Express onboarding becomes the active screen rather than opening as a modal.
            await ChangeActiveScreen(_expressOnboardingViewModel);
        }
        
        /// <summary>
        /// The threat-protection tab becomes the default only when threat protection is available
        /// and every subscription is for it; otherwise the map tab is requested. Example: one
        /// threat-protection subscription plus one of another type gives the map tab. All returns
        /// true on an empty list, so no subscriptions with threat protection available gives the
        /// threat-protection tab.
        /// </summary>
        private async Task SetDefaultScreen(User user)
        {
            if (user.ServiceIsAvailable(ServiceType.ThreatProtection)
                &&
                user.Subscriptions.All(s => s.ServiceType == ServiceType.ThreatProtection))
            {
                await _eventFacade.PublishOnUIThreadAsync(new SetDefaultThreadProtectionTabRequestMessage());
                return;
            }

            await _eventFacade.PublishOnUIThreadAsync(new SetDefaultMapTabRequestMessage());
        }
    }
}
