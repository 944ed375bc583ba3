/*
 * Runs the main window's tab strip, keeping exactly one tab active from a list built out of the
 * injected tabs plus the tabs of the modular main zone. On first initialization it builds that
 * list once and starts a periodic check that re-initializes each injected tab and inserts or
 * removes it when its availability flips, keeping the list ordered by weight. Activation refreshes
 * tabs, shows the default tab and subscribes to availability-related events, which deactivation
 * unsubscribes. Messages and URI navigation requests pick a tab by type or by URI match and
 * activate it only if it is available. One semaphore serializes every change to the tab list.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Melranex.UI.Controls.Controls.ToolTip;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.UIServices.Navigation;
using LorbeRel.Application.ViewModels.Dashboard;
using LorbeRel.Application.ViewModels.InAppNotifications;
using LorbeRel.Application.ViewModels.Map;
using LorbeRel.Application.ViewModels.EvriLix;
using LorbeRel.Application.ViewModels.Settings;
using LorbeRel.Application.ViewModels.Shell.ModularZones.Main;
using LorbeRel.Application.ViewModels.Upsell;
using LorbeRel.Core.Common;
using LorbeRel.Core.Messages.Application;
using LorbeRel.Core.Messages.DefaultTab;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Messages.EvriLix;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Messages.Shell;
using LorbeRel.Core.Models.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using LorbeRel.Application.Core.ViewModels.Shell;
using Task = System.Threading.Tasks.Task;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.ViewModels.Shell;

public class
    MainScreenTabViewModel : Conductor<IMainScreenTab>.Collection.OneActive,
    IDisposable,
    IUiEventHandler<DisplayEvriLixTab>,
    IUiEventHandler<LorbeRel.Core.Messages.ThreatProtection.DisplayThreatProtectionTabMessage>,
    IUiEventHandler<OpenSettings>,
    IEventHandler<SetDefaultTabRequest>,
    IAlwaysActivateWith<TabActivationArgs>,
    IMainScreen<Screen>,
    IEventHandler<DisplayDashboard>,
    IUiEventHandler<NavigationRequested>,
    IUiEventHandler<LorbeRel.Core.Messages.Map.MapRequestMessage>
{
    /// <summary>
    /// Used as a non-reentrant async lock shared by InitTabs and UpdateMainScreenTabs; neither
    /// calls the other while holding it, so the periodic check and event handlers cannot mutate
    /// Items at the same time.
    /// </summary>
    private readonly SemaphoreSlim _semaphore = new(1, 1);
    /// <summary>
    /// Caches one language-change delegate per tab so the same instance that was registered can
    /// later be passed to StopExecutingOnLanguageChanged in Dispose, and so a tab is registered
    /// only once.
    /// </summary>
    private readonly Dictionary<IMainScreenTab, EventHandler> _languageChangedHandlers = new();

    private readonly IEventFacade _eventFacade;
    private readonly SettingsOverviewViewModel _settingsOverviewViewModel;
    private readonly ILogger<MainScreenTabViewModel> _logger;
    private readonly ILayoutManager _layoutManager;
    private readonly ITranslationProvider _translationProvider;
    private readonly IPeriodicTaskFactory _periodicTaskFactory;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;

    private IPeriodicTask? _periodicMainTabsAvailabilityCheck;
    /// <summary>
    /// Only these injected tabs are re-checked for availability and disposed; main-zone tabs are
    /// added once in InitTabs.
    /// </summary>
    private readonly IMainScreenTab[] _mainScreenTabs;

    /// <summary>
    /// Compared by exact runtime type in ShowDefaultTab; replaced by SetDefaultTabRequest.
    /// </summary>
    private Type _defaultTabType = typeof(MapContainerViewModel);

    public Screen UpsellBanner { get; init; }
    public Screen InAppNotificationsContainerViewModel { get; init; }

    public MainScreenTabViewModel(
        IEventFacade eventFacade,
        IMainScreenTab[] mainScreenTabs,
        ITranslationProvider translationProvider,
        ILogger<MainScreenTabViewModel> logger,
        ILayoutManager layoutManager,
        IPeriodicTaskFactory periodicTaskFactory,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        SailyBannerViewModel bannerViewModel,
        SettingsOverviewViewModel settingsOverviewViewModel,
        InAppNotificationsContainerViewModel inAppNotificationsContainerViewModel)
    {
        _eventFacade = eventFacade;
        _settingsOverviewViewModel = settingsOverviewViewModel;
        _mainScreenTabs = mainScreenTabs;
        _translationProvider = translationProvider;
        _logger = logger;
        _layoutManager = layoutManager;
        _periodicTaskFactory = periodicTaskFactory;
        _featureConfig = featureConfig;

        UpsellBanner = bannerViewModel;
        InAppNotificationsContainerViewModel = inAppNotificationsContainerViewModel;

        // Ties the banner's and notifications container's activation lifecycle to this conductor.
        UpsellBanner.ConductWith(this);
        InAppNotificationsContainerViewModel.ConductWith(this);

        UpdateTooltips();
    }

    /// <summary>
    /// FocusApp is published before every tab switch, including the default tab and navigation, so
    /// the window comes forward whenever a tab is opened. A button entry (report a problem) is not
    /// shown as a tab: its navigation runs and the current tab stays (announced again, so the tab list's
    /// selection returns to it).
    /// </summary>
    public override async Task ActivateItemAsync(IMainScreenTab item, CancellationToken ct = default)
    {
        await _eventFacade.PublishAsync(new FocusApp(), ct);
        // A null item does not match this pattern and falls through to the base activation.
        if (item is { IsButton: true })
        {
            await item.OnNavigationRequested();
            NotifyOfPropertyChange(nameof(ActiveItem));
            return;
        }

        await base.ActivateItemAsync(item, ct);
    }

    public Screen Instance() => this;

    public async Task OnActivateWith(TabActivationArgs args)
    {
        // Exact type match; a missing or unavailable tab is ignored without error.
        var tabToActivate = Items.FirstOrDefault(tab => tab.GetType() == args.Type);
        if (tabToActivate is { Available: true })
        {
            await ActivateItemAsync(tabToActivate);
        }
    }

    public async Task Handle(OpenSettings message, CancellationToken ct)
    {
        await OpenSettings(_settingsOverviewViewModel);
    }

    public async Task Handle(DisplayEvriLixTab notification, CancellationToken cancellationToken)
    {
        // The null-coalescing check treats a missing tab the same as an unavailable one.
        var evriLixTab = Items.OfType<CloudHostViewModel>().FirstOrDefault();
        if (evriLixTab?.Available ?? false)
        {
            await ActivateItemAsync(evriLixTab, cancellationToken);
        }
    }

    public async Task Handle(LorbeRel.Core.Messages.ThreatProtection.DisplayThreatProtectionTabMessage message, CancellationToken cancellationToken)
    {
        var threatProtectionTab = Items.OfType<ThreatProtection.StartScreen.ThreatProtectionContainerViewModel>().FirstOrDefault();
        if (threatProtectionTab?.Available ?? false)
        {
            await ActivateItemAsync(threatProtectionTab, cancellationToken);
        }
    }

    public async Task Handle(DisplayDashboard notification, CancellationToken cancellationToken)
    {
        // CurrentValue is read per message, so a configuration change decides which dashboard is
        // opened on the next request.
        IMainScreenTab? dashboardTab = _featureConfig.CurrentValue.IsDashboardV3Enabled
            ? Items.OfType<DashboardContainerViewModel>().FirstOrDefault()
            : Items.OfType<OldDashboardContainerViewModel>().FirstOrDefault();

        if (dashboardTab?.Available ?? false)
        {
            await ActivateItemAsync(dashboardTab, cancellationToken);
        }
    }

    public async Task Handle(LorbeRel.Core.Messages.Map.MapRequestMessage message, CancellationToken ct)
    {
        var mapTab = Items.OfType<MapContainerViewModel>().FirstOrDefault();
        if (mapTab?.Available ?? false)
        {
            await ActivateItemAsync(mapTab, ct);
        }
    }

    public Task Handle(SetDefaultTabRequest message, CancellationToken ct)
    {
        // Only stores the type; the switch happens the next time ShowDefaultTab runs on
        // activation, not now.
        _defaultTabType = message.TabType;
        return Task.CompletedTask;
    }

    public async Task Handle(NavigationRequested notification, CancellationToken cancellationToken)
    {
        // The first navigable tab whose URI pattern matches wins, so Items order (by weight)
        // breaks ties.
        var currentActiveNavigateable = Items.OfType<INavigateableByUri>()
            .FirstOrDefault(tab =>
            {
                // IsMatch takes its argument by ref, which needs a variable rather than a
                // property, so the requested URI is placed in a local for each candidate.
                var requestedUri = notification.Uri;
                return tab.NavigationOptions.Uri.IsMatch(ref requestedUri);
            });

        // Requests are dropped while this conductor is inactive, when nothing matches, or when the
        // match is not a tab.
        if (IsActive && currentActiveNavigateable is IMainScreenTab currentNavi)
        {
            // The tab is activated first so it is the active item before it receives the
            // navigation arguments.
            await ActivateItemAsync(currentNavi, cancellationToken);
            if (currentNavi is IActivateWithArgsAware aware)
            {
                // Nothing runs after this await, so resuming off the captured context does not
                // affect this method.
                await aware
                    .OnActivateWith(
                        new NavigationRequest
                        {
                            Source = notification.Source,
                            Uri = notification.Uri,
                        },
                        cancellationToken)
                    .ConfigureAwait(false);
            }
        }
    }

    public void SetToolTip(object sender)
    {
        // Does nothing unless the element is bound to a tab and its ToolTip is the Melranex
        // ToolTip control.
        if (sender is FrameworkElement
            {
                DataContext: IMainScreenTab mainScreenTab,
                ToolTip: ToolTip toolTip,
            })
        {
            toolTip.Content = mainScreenTab.ToolTipText;
        }
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Availability is refreshed before the default tab is chosen so a tab that just became
        // available can be shown; Items was already filled by OnInitializeAsync.
        await UpdateMainScreenTabs();
        await ShowDefaultTab();
        // Subscribed here and removed in OnDeactivateAsync, so repeated activation does not stack
        // handlers.
        _eventFacade.Subscribe<ShouldMeshnetBeShownChanged>(Handle);
        _eventFacade.Subscribe<FeatureAvailabilityChanged>(Handle);
        _eventFacade.Subscribe<UpdateTabsRequest>(Handle);
        await base.OnActivateAsync(cancellationToken);
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // Only injected tabs get OnZoneDeactivate; main-zone tabs are not visited here.
        foreach (var tab in _mainScreenTabs)
        {
            if (tab is IZoneDeactivateAware deactivateAware)
            {
                await deactivateAware.OnZoneDeactivate(cancellationToken);
            }
        }
        _eventFacade.Unsubscribe<ShouldMeshnetBeShownChanged>(Handle);
        _eventFacade.Unsubscribe<FeatureAvailabilityChanged>(Handle);
        _eventFacade.Unsubscribe<UpdateTabsRequest>(Handle);
        await base.OnDeactivateAsync(close, cancellationToken);
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Stops any earlier periodic check so a repeated initialization never leaves two running.
        _periodicMainTabsAvailabilityCheck?.Stop();
        _periodicMainTabsAvailabilityCheck = _periodicTaskFactory.Create(Consts.MainTabsAvailabilityRecheckPeriod);
        _periodicMainTabsAvailabilityCheck.Start(UpdateMainScreenTabs);

        await InitTabs();
        await base.OnInitializeAsync(cancellationToken);
    }

    /// <summary>
    /// All three events funnel into UpdateTabs.
    /// </summary>
    private async Task Handle(FeatureAvailabilityChanged notification, CancellationToken ct)
    {
        await UpdateTabs();
    }

    private async Task Handle(ShouldMeshnetBeShownChanged notification, CancellationToken ct)
    {
        await UpdateTabs();
    }

    private async Task Handle(UpdateTabsRequest notification, CancellationToken ct)
    {
        await UpdateTabs();
    }

    private async Task OpenSettings(IMainScreenTab tabSettings)
    {
        await ActivateItemAsync(tabSettings);
    }

    /// <summary>
    /// Builds the tab list only when Items is empty, so later calls from UpdateTabs are no-ops
    /// unless the list was cleared.
    /// </summary>
    private async Task InitTabs()
    {
        await _semaphore.WaitAsync();
        try
        {
        if (Items.Count == 0)
        {
            var tabItems = new List<IMainScreenTab>();
            tabItems.AddRange(_mainScreenTabs);

            var mainZone = _layoutManager.GetMainZone();
            if (mainZone is not MainZone mainZoneModular)
            {
                // Without a MainZone only the injected tabs are used; the error is logged and
                // initialization continues.
                _logger.LogError("Main zone is not registered");
            }
            else
            {
                tabItems.AddRange(mainZoneModular.Tabs);
            }

            // Select is lazy; WhenAll enumerates it, starting every tab's initialization at once
            // and waiting for all.
            var tasks = tabItems.Select(async tab => await tab.OnTabInitializingAsync());
            await Task.WhenAll(tasks);

            foreach (var tabItem in tabItems)
            {
                // Zone activation runs one tab at a time in list order, after all initialization
                // has finished.
                if (tabItem is IZoneActivateAware zoneActivateAware)
                {
                    await zoneActivateAware.OnZoneActivate(CancellationToken.None);
                }
            }

            // Unavailable tabs are left out; OrderBy is stable, so weights 30, 10, 20 become 10,
            // 20, 30, and equal weights keep injected-before-zone order.
            Items.AddRange(tabItems.Where(l => l.Available).OrderBy(l => l.Weight));
        }
        }
        finally
        {
            _semaphore.Release();
        }
    }

    /// <summary>
    /// Each step takes the semaphore separately, so another update can run between them.
    /// </summary>
    private async Task UpdateTabs()
    {
        await InitTabs();
        await UpdateMainScreenTabs();
    }

    /// <summary>
    /// Each injected tab is re-initialized, which may change Available; a false-to-true change
    /// inserts it by weight, true-to-false removes it, and no change leaves Items alone.
    /// </summary>
    private async Task UpdateMainScreenTabs(CancellationToken ct = default)
    {
        await _semaphore.WaitAsync(ct);
        try
        {
        foreach (var mainScreenTab in _mainScreenTabs)
        {
            var oldMainScreenAvailable = mainScreenTab.Available;
            await mainScreenTab.OnTabInitializingAsync();

            if (mainScreenTab.Available && !oldMainScreenAvailable)
            {
                InsertTabByWeight(mainScreenTab);
            }
            else if (!mainScreenTab.Available & oldMainScreenAvailable)
            {
                Items.Remove(mainScreenTab);
            }

            // Registers the language handler on the first pass over each tab only.
            if (!_languageChangedHandlers.ContainsKey(mainScreenTab))
            {
                _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged(mainScreenTab));
            }
        }
        }
        finally
        {
            _semaphore.Release();
        }
    }

    /// <summary>
    /// Returns the cached delegate or creates and stores one that raises a change notification for
    /// the tab's tooltip text.
    /// </summary>
    private EventHandler HandleLanguageChanged(IMainScreenTab mainScreenTab) =>
        _languageChangedHandlers.TryGetValue(mainScreenTab, out var handler)
            ? handler
            : _languageChangedHandlers[mainScreenTab] = (o, e) => NotifyOfPropertyChange(mainScreenTab.ToolTipText);

    /// <summary>
    /// Inserts before the first tab with a strictly greater weight: with weights 10, 20, 30, a new
    /// 20 lands at index 2 after the existing 20, and a new 40 is appended.
    /// </summary>
    private void InsertTabByWeight(IMainScreenTab tab)
    {
        for (var i = 0; i < Items.Count; i++)
        {
            if (Items[i].Weight > tab.Weight)
            {
                Items.Insert(i, tab);
                return;
            }
        }

        Items.Add(tab);
    }

    /// <summary>
    /// Registers a language-change callback for each tab currently in Items; these delegates are
    /// not stored in the handler cache.
    /// </summary>
    private void UpdateTooltips()
    {
        foreach (var mainScreenTab in Items)
        {
            _translationProvider.ExecuteOnLanguageChanged((o, e) => NotifyOfPropertyChange(mainScreenTab.ToolTipText));
        }
    }

    private async Task ShowDefaultTab()
    {
        // Exact type match; if the default tab is unavailable and so absent from Items, no tab is
        // activated here.
        var defaultTab = Items.FirstOrDefault(tab => tab.GetType() == _defaultTabType);
        if (defaultTab is not null)
        {
            await ActivateItemAsync(defaultTab);
        }
    }

    public void Dispose()
    {
        // Nulling the field makes a second Dispose skip the stop call.
        _periodicMainTabsAvailabilityCheck?.Stop();
        _periodicMainTabsAvailabilityCheck = null;
        foreach (var mainScreenTab in _mainScreenTabs)
        {
            // Passes the cached delegate so it matches the one registered in UpdateMainScreenTabs;
            // injected tabs that implement IDisposable are then disposed.
            _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged(mainScreenTab));
            (mainScreenTab as IDisposable)?.Dispose();
        }
    }
}
