/*
 * Hosts the threat protection tab of the main screen. It conducts one active breadcrumb screen and
 * turns tab clicks and show-screen messages into NavigationRequested events, each carrying the
 * start screen or one of its feature screens. Navigation and the choice of main view both wait on
 * a readiness gate that SetReady completes and that every deactivation replaces, so the host has
 * to call SetReady again after the tab is reactivated. Availability messages re-pick the shown
 * screen, and UI state messages update the tab icon and State.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using MediatR;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Navigation;
using Melranex.UI.Controls.History;
using LorbeRel.Application.ViewModels.Shell;
using LorbeRel.Application.ViewModels.ThreatProtection.Pages;
using LorbeRel.Application.ViewModels.ThreatProtection.StartScreen;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection.PageNavigation;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.ThreatProtection;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Application.Core.ViewModels.Shell;
using IMainScreenTab = LorbeRel.Application.Core.ViewModels.Shell.IMainScreenTab;
using MainScreenTabsAndButtons = LorbeRel.Core.Messages.UserJourney.InteractionEvents.MainScreenTabsAndButtons;

namespace LorbeRel.Application.ViewModels.ThreatProtection.StartScreen;

public class ThreatProtectionContainerViewModel : Conductor<IBreadcrumb>.Collection.OneActive, IMainScreenTab, IBreadcrumbHost,
    IUiEventHandler<ShowWebProtectionScreen>, IUiEventHandler<ShowFileProtectionScreen>, IUiEventHandler<ShowVulnerabilityDetectionScreen>,
    IEventHandler<ThreatProtectionAvailabilityChanged>, IUiEventHandler<ThreatProtectionUiStateChanged>
{
    private readonly IThreatProtectionAvailabilityCheck _threatProtectionAvailabilityCheck;
    private readonly IEventFacade _eventFacade;
    private readonly IThreatProtectionPrelauncher _prelauncher;
    private readonly ThreatProtectionStartScreenViewModel _startScreen;
    private readonly ThreatProtectionDeprecatedScreenViewModel _deprecatedScreen;
    /// <summary>
    /// Readiness gate awaited by navigation and ActivateMainView; SetReady completes it, and
    /// OnDeactivateAsync swaps in a new uncompleted one.
    /// </summary>
    private ExtendedTaskCompletionSource _breadcrumbsIsReady = new();

    private IHistoryManager? _historyManager;
    private IBreadcrumb? _activeCrumb;
    private bool _available;
    private string? _automationId;
    private int _weight = 1;
    private IconTypes _iconType = IconTypes.Shield;
    private State _state = State.Warning;

    public ThreatProtectionContainerViewModel(
        IThreatProtectionAvailabilityCheck threatProtectionAvailabilityCheck,
        ThreatProtectionStartScreenViewModel startScreen,
        ThreatProtectionDeprecatedScreenViewModel deprecatedScreen,
        IHistoryManager historyManager,
        IEventFacade eventFacade,
        IThreatProtectionPrelauncher prelauncher)
    {
        Weight = 1;
        AutomationId = "ThreatProtectionMenuItem";
        HistoryManager = historyManager;
        _threatProtectionAvailabilityCheck = threatProtectionAvailabilityCheck;
        _startScreen = startScreen;
        _deprecatedScreen = deprecatedScreen;
        _eventFacade = eventFacade;
        _prelauncher = prelauncher;
        // Setting ActiveCrumb is what makes the conductor activate a screen (see
        // OnPropertyChanged); the assignments above run before this subscription exists.
        PropertyChanged += OnPropertyChanged;
    }

    /// <summary>
    /// Raised with the screen the host should show, always after the readiness gate has completed.
    /// </summary>
    public event EventHandler<IBreadcrumb>? NavigationRequested;

    public int Weight
    {
        get => _weight;
        set => Set(ref _weight, value);
    }

    public bool IsButton => false;
    public Dock Docking => Dock.Top;
    public string ToolTipText => TranslationKeys.ThreatProtectionTranslationKey.GetValue();

    public IHistoryManager? HistoryManager
    {
        get => _historyManager;
        set => Set(ref _historyManager, value);
    }

    public IBreadcrumb? ActiveCrumb
    {
        get => _activeCrumb;
        // Set raises a change only when the value differs, so assigning the screen that is already
        // current does not activate it again.
        set => Set(ref _activeCrumb, value);
    }

    public bool Available
    {
        get => _available;
        set => Set(ref _available, value);
    }

    public string? AutomationId
    {
        get => _automationId;
        set => Set(ref _automationId, value);
    }

    public IconTypes IconType
    {
        get => _iconType;
        set => Set(ref _iconType, value);
    }

    public State State
    {
        get => _state;
        set => Set(ref _state, value);
    }

    public void SetReady()
    {
        // TrySetResult makes repeated calls harmless: only the first one completes the current
        // gate.
        _breadcrumbsIsReady.TrySetResult();
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // Analytics publishing is started but not awaited, so activation does not wait for it.
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.TabPageShown, "threat_protection_dashboard", "", null), cancellationToken)
            .SafeIgnore();

        // Prelaunch starts only when the feature is not deprecated, and it is not awaited.
        if (!await _threatProtectionAvailabilityCheck.IsDeprecated())
        {
            _prelauncher.Prelaunch().SafeIgnore();
        }

        // Not awaited, so activation finishes even while the gate is still pending; the screen is
        // chosen once SetReady runs.
        ActivateMainView().SafeIgnore();
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        await base.OnDeactivateAsync(close, cancellationToken);
        // A fresh gate on every deactivation means the next activation and navigation wait for a
        // new SetReady call.
        _breadcrumbsIsReady = new ExtendedTaskCompletionSource();
    }

    public async Task OnTabInitializingAsync()
    {
        // Menu visibility is read once when the tab initializes; nothing else in this class
        // refreshes Available.
        Available = await _threatProtectionAvailabilityCheck.IsMenuVisible();
    }

    public async Task OnNavigationRequested()
    {
        // Both click events are published before the deprecation check, so they are recorded even
        // when no navigation follows.
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.TabClicked, "threat_protection_dashboard", "", null)).SafeIgnore();
        _eventFacade.Publish(new MainScreenTabsAndButtons.ThreatProtectionTabClicked()).SafeIgnore();

        // When deprecated, no navigation is raised; the deprecated screen is shown through
        // ActivateMainView instead.
        if (await _threatProtectionAvailabilityCheck.IsDeprecated())
        {
            return;
        }

        await _breadcrumbsIsReady.Task;
        NavigationRequested?.Invoke(this, _startScreen);
    }

    /// <summary>
    /// Each show-screen message waits for the gate, then asks the host to navigate to the matching
    /// child of the start screen.
    /// </summary>
    public async Task Handle(ShowWebProtectionScreen message, CancellationToken cancellationToken)
    {
        await _breadcrumbsIsReady.Task;
        NavigationRequested?.Invoke(this, _startScreen.WebScreen);
    }

    public async Task Handle(ShowFileProtectionScreen message, CancellationToken cancellationToken)
    {
        await _breadcrumbsIsReady.Task;
        NavigationRequested?.Invoke(this, _startScreen.FilesScreen);
    }

    public async Task Handle(ShowVulnerabilityDetectionScreen message, CancellationToken cancellationToken)
    {
        await _breadcrumbsIsReady.Task;
        NavigationRequested?.Invoke(this, _startScreen.VulnerabilityScreen);
    }

    public async Task Handle(ThreatProtectionAvailabilityChanged notification, CancellationToken cancellationToken)
    {
        // An inactive tab ignores the change, because OnActivateAsync re-picks the view on its
        // next activation.
        if (!IsActive)
        {
            return;
        }

        await ActivateMainView();
    }

    public Task Handle(ThreatProtectionUiStateChanged message, CancellationToken token)
    {
        UpdateDisplayIcon(message.State);
        return Task.CompletedTask;
    }

    private async Task ActivateMainView()
    {
        // History is cleared before the wait, so it is emptied even while the gate is still
        // pending.
        HistoryManager?.Clear();

        await _breadcrumbsIsReady.Task;
        // Deprecation is read after the wait, so the choice reflects the state at the moment the
        // gate opens.
        var isDeprecated = await _threatProtectionAvailabilityCheck.IsDeprecated();
        ActiveCrumb = isDeprecated
            ? _deprecatedScreen
            : _startScreen;
    }

    /// <summary>
    /// ThreatsDetected gives the filled icon with Warning, and ProtectionDisabled gives the same
    /// icon with Neutral; any other state restores the shield icon but leaves State at its last
    /// value.
    /// </summary>
    private void UpdateDisplayIcon(LorbeRel.Core.Messages.ThreatProtection.ThreatProtectionUiState state)
    {
        if (state is LorbeRel.Core.Messages.ThreatProtection.ThreatProtectionUiState.ThreatsDetected)
        {
            IconType = IconTypes.ThreatDetectedFilled;
            State = State.Warning;
            return;
        }

        if (state is LorbeRel.Core.Messages.ThreatProtection.ThreatProtectionUiState.ProtectionDisabled)
        {
            IconType = IconTypes.ThreatDetectedFilled;
            State = State.Neutral;
            return;
        }

        IconType = IconTypes.Shield;
    }

    private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only ActiveCrumb changes drive ActivateItemAsync, and its result is not awaited.
        if (e.PropertyName == nameof(ActiveCrumb))
        {
            ActivateItemAsync(ActiveCrumb).SafeIgnore();
        }
    }
}
