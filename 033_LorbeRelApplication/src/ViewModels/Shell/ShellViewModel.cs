/*
 * Top-level shell conductor that keeps one screen active at a time. On each activation it picks
 * the main screen, tab-based or navigation-based, from the feature configuration. After
 * initialization it starts the startup views without waiting for them. It reacts to events: update
 * messages become install or shutdown requests, overlay and foreground state update bindable
 * properties, and show and focus requests invoke callbacks the view assigns. Zone activation
 * requests for "Main" activate the chosen main screen. Modules lay out their content during
 * construction.
 */
namespace LorbeRel.Application.ViewModels.Shell;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions.Tracing;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using Melranex.UI.Controls.Collections;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.UIServices.Certificates;
using LorbeRel.Application.UIServices.Shell.Startup;
using LorbeRel.Application.ViewModels.Deprecation;
using LorbeRel.Application.ViewModels.Shell.Messages;
using LorbeRel.Application.ViewModels.Tray;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Messages.Shell;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Models.Handlers;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Updates;
using LorbeRel.Resources;
using UpdateDownloaded = LorbeRel.Core.Messages.Updates.UpdateDownloaded;

public class ShellViewModel
    : Conductor<Screen>.Collection.OneActive,
    IShellViewModel,
    IUiEventHandler<DismissWifiSecNotification>,
    IUiEventHandler<MandatoryUpdateRestart>,
    IUiEventHandler<UpdateDownloaded>,
    IUiEventHandler<ShowShell>,
    IUiEventHandler<FocusApp>,
    IEventHandler<OverlayStateChangeRequested>,
    IEventHandler<ReconnectRequiredNotification>,
    IUiEventHandler<ShellZoneActivationRequested>
{
    private readonly IEventFacade _eventFacade;
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly UntrustedCertificateWarningService _untrustedCertificateWarningService;
    private readonly IAppReadyWaiter _appReadyWaiter;
    private readonly MainScreenTabViewModel _mainTabScreen;
    /// <summary>
    /// Starts as the tab screen and is reassigned in `OnActivateAsync`. `IsMainViewActive` and zone
    /// activation both use whatever this holds at the time.
    /// </summary>
    private Screen _mainScreen;
    private readonly MainScreenNavigationViewModel _mainNavigationScreen;
    private readonly IServerUnavailableHandler _serverUnavailableHandler;
    private readonly IStartupViewProcessor _startupViewProcessor;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    /// <summary>
    /// Set from the view side; `Handle(ShowShell)` and `Handle(FocusApp)` invoke them and do
    /// nothing while they are null.
    /// </summary>
    private Action? _showShellRequested;
    private Action? _focusAppRequested;
    private bool _showOverlayColor;
    private bool _isInForeground;

    public TrayIconViewModel TrayIcon { get; }

    public TitleBarContentAdapter TitleBarContentAdapter { get; }

    public ShellViewModel(
        TrayIconViewModel trayIconViewModel,
        IEventFacade eventFacade,
        IAppSettingsManager appSettingsManager,
        UntrustedCertificateWarningService untrustedCertificateWarningService,
        IAppReadyWaiter appReadyWaiter,
        MainScreenTabViewModel mainTabScreen,
        MainScreenNavigationViewModel mainNavigationScreen,
        IServerUnavailableHandler serverUnavailableHandler,
        IStartupViewProcessor startupViewProcessor,
        IEnumerable<ModuleConfigurationBuilder> modules,
        ILayoutManager layoutManager,
        TitleBarContentAdapter contentAdapter,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
    {
        _appReadyWaiter = appReadyWaiter;
        _mainTabScreen = mainTabScreen;
        _eventFacade = eventFacade;
        _appSettingsManager = appSettingsManager;
        TrayIcon = trayIconViewModel;
        _untrustedCertificateWarningService = untrustedCertificateWarningService;
        _startupViewProcessor = startupViewProcessor;
        _serverUnavailableHandler = serverUnavailableHandler;
        TitleBarContentAdapter = contentAdapter;
        _featureConfig = featureConfig;
        _mainNavigationScreen =
            mainNavigationScreen;
        _mainScreen = _mainTabScreen;
        // Each module builder lays out its content once here, in enumeration order, before the
        // shell is first activated.
        InitializeModules(modules, layoutManager);
    }

    public Action? ShowShellRequested
    {
        get => _showShellRequested;
        set
        {
            // Delegate equality compares target and method, so assigning an equal handler again
            // raises no change notification.
            if (Equals(_showShellRequested, value))
            {
                return;
            }

            _showShellRequested = value;
            NotifyOfPropertyChange(nameof(ShowShellRequested));
        }
    }

    public Action? FocusAppRequested
    {
        get => _focusAppRequested;
        set
        {
            if (Equals(_focusAppRequested, value))
            {
                return;
            }

            _focusAppRequested = value;
            NotifyOfPropertyChange(nameof(FocusAppRequested));
        }
    }

    public bool ShowOverlayColor
    {
        get => _showOverlayColor;
        set
        {
            if (_showOverlayColor == value)
            {
                return;
            }

            _showOverlayColor = value;
            NotifyOfPropertyChange(nameof(ShowOverlayColor));
        }
    }

    public bool IsInForeground
    {
        get => _isInForeground;
        set
        {
            if (_isInForeground == value)
            {
                return;
            }

            _isInForeground = value;
            NotifyOfPropertyChange(nameof(IsInForeground));
        }
    }

    public bool IsMainViewActive()
        => IsActive && ActiveItem == _mainScreen;

    public Task Handle(DismissWifiSecNotification message, CancellationToken cancellationToken)
    {
        _appSettingsManager.Save(s => s.IsWifiSecIntroduced = true);
        return Task.CompletedTask;
    }

    public async Task Handle(MandatoryUpdateRestart message, CancellationToken cancellationToken)
    {
        await _eventFacade
            .PublishAsync(new AppShutdownRequestedFromSandbox(message.SetupExe), cancellationToken);
    }

    public async Task Handle(UpdateDownloaded downloadedMessage, CancellationToken cancellationToken)
    {
        // While the deprecation screen is active, the update is installed directly. Otherwise a
        // shutdown request carrying the update file path is published.
        if (ActiveItem is AppDeprecatedViewModel)
        {
            // Don't automatically close/uninstall app from outdated PC in case of update
            await _eventFacade
                .PublishAsync(new InstallUpdate(downloadedMessage.UpdateFilePath), cancellationToken);
            return;
        }

        await _eventFacade
            .PublishAsync(new AppShutdownRequestedFromSandbox(downloadedMessage.UpdateFilePath), cancellationToken);
    }

    public async Task WindowFocusChanged(object? context = null)
    {
        // The logging trace id context is forced on for the publish and cleared once it completes.
        LoggingTraceIdContext.ForceSet();
        await _eventFacade
            .PublishAsync(new ApplicationFocusChangedMessage(ActiveItem, ShowOverlayColor, true));
        LoggingTraceIdContext.Clear();
    }

    public Task Handle(OverlayStateChangeRequested notification, CancellationToken cancellationToken)
    {
        ShowOverlayColor = notification.Show;
        return Task.CompletedTask;
    }

    public async Task Handle(ReconnectRequiredNotification notification, CancellationToken cancellationToken)
    {
        // In the foreground, the notification is never tried and the in-app suggestion is used. In
        // the background, the notification is tried first, and only a false result falls through
        // to the in-app suggestion.
        if (!IsInForeground && await _serverUnavailableHandler.SuggestReconnectViaNotification())
        {
            return;
        }

        await _serverUnavailableHandler.SuggestReconnectViaApp();
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // `CurrentValue` is read on every activation, so a changed feature flag takes effect at
        // the next activation.
        _mainScreen = _featureConfig.CurrentValue.IsMainNavigationViewEnabled
            ? _mainNavigationScreen
            : _mainTabScreen;
        await base.OnActivateAsync(cancellationToken);
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        await base.OnInitializeAsync(cancellationToken);
        // The startup task is discarded, so `DisplayName` is set and initialization returns
        // without waiting for the app-ready release or the startup views.
        _ = ShowStartupViews();
        DisplayName = TranslationKeys.UIShellTitle_LorbeRel.GetEnumValue();
    }

    protected override void OnViewReady(object view)
    {
        base.OnViewReady(view);
        // The certificate warning service is flagged as ready only once the shell view exists.
        _untrustedCertificateWarningService.IsAppReady = true;
    }

    private async Task ShowStartupViews()
    {
        // The order matters: the ready waiter is released, then the startup views run, and only
        // after both is the started message published.
        await _appReadyWaiter.Release();
        await _startupViewProcessor.Execute();

        await _eventFacade.PublishAsync(new ApplicationSuccessfullyStartedWithUserLoggedIn());
    }

    public Task Handle(ShowShell notification, CancellationToken cancellationToken)
    {
        ShowShellRequested?.Invoke();

        return Task.CompletedTask;
    }

    public Task Handle(FocusApp notification, CancellationToken cancellationToken)
    {
        FocusAppRequested?.Invoke();

        return Task.CompletedTask;
    }

    public void HideShellWindow()
        => _eventFacade.PublishAndForget<ShellWindowHiddenMessage>();

    public Task Handle(ShellZoneActivationRequested notification, CancellationToken cancellationToken)
    {
        // The comparison ignores case, so "main" also matches. It is the same key as
        // `MainZone.Key`.
        if (!"Main".Equals(notification.ZoneId, StringComparison.OrdinalIgnoreCase))
        {
            // just ignore navigation events for zones shell doesn't know how to handle
            return Task.CompletedTask;
        }

        // main screen host, just activate it
        return ActivateItemAsync(_mainScreen, cancellationToken);
    }

    private static void InitializeModules(IEnumerable<ModuleConfigurationBuilder> modules, ILayoutManager layoutManager)
    {
        foreach (var moduleConfigBuilder in modules)
        {
            moduleConfigBuilder.InitializeLayout(layoutManager);
        }
    }
}
