/*
 * Hosts the main screen's tabs as a Caliburn.Micro conductor with one active item and shows the
 * available tabs in two weight-ordered menus, a main menu and a footer menu. Initialization starts
 * a periodic availability check and builds both menus once, from the injected tabs plus the main
 * zone's tabs. Activation refreshes availability, shows the default tab and subscribes to refresh
 * events, and deactivation unsubscribes them. Incoming messages find a tab in the menus and
 * activate it only when it reports itself available. A single semaphore keeps the menu build and
 * the availability refreshes from interleaving their edits of the menu collections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.Commands;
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
using LorbeRel.Core.Models.Settings;
using LorbeRel.Application.Core.ViewModels.Shell;
using Screen = Caliburn.Micro.Screen;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.ViewModels.Shell
{
    public class MainScreenNavigationViewModel
        : Conductor<IMainScreenTab>.Collection.OneActive,
        IDisposable,
        IUiEventHandler<DisplayEvriLixTab>,
        IUiEventHandler<LorbeRel.Core.Messages.ThreatProtection.DisplayThreatProtectionTabMessage>,
        IUiEventHandler<OpenSettings>,
        IEventHandler<SetDefaultTabRequest>,
        IAlwaysActivateWith<TabActivationArgs>,
        IEventHandler<DisplayDashboard>,
        IUiEventHandler<NavigationRequested>
    {
        private readonly IEventFacade _eventFacade;
        private readonly SettingsOverviewViewModel _settingsOverviewViewModel;
        private readonly ILogger<MainScreenTabViewModel> _logger;
        private readonly ILayoutManager _layoutManager;
        private readonly ITranslationProvider _translationProvider;
        private readonly IPeriodicTaskFactory _periodicTaskFactory;
        private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
        private readonly IMainScreenTab[] _mainScreenTabs;
        /// <summary>
        /// One permit, taken by InitTabs and UpdateMainScreenTabs. Each must release it on every
        /// exit, including the rethrow paths, or later refreshes wait forever.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new(1, 1);
        /// <summary>
        /// Holds one handler per tab, so the same delegate instance can later be passed to
        /// StopExecutingOnLanguageChanged. A key being present also marks the tabs whose handler
        /// has already been registered.
        /// </summary>
        private readonly Dictionary<IMainScreenTab, EventHandler> _languageChangedHandlers = new();

        /// <summary>
        /// Created in OnInitializeAsync and stopped there before it is replaced, and again in
        /// Dispose.
        /// </summary>
        private IPeriodicTask _periodicMainTabsAvailabilityCheck;
        /// <summary>
        /// Read by ShowDefaultTab and replaced by SetDefaultTabRequest. If no menu item has exactly
        /// this type, no tab is activated.
        /// </summary>
        private Type _defaultTabType = typeof(MapContainerViewModel);

        public Screen UpsellBanner { get; init; } = null!;

        public Screen InAppNotificationsContainerViewModel { get; init; } = null!;

        public IObservableCollection<IMainScreenTab> MainMenuItems { get; } =
            new BindableCollection<IMainScreenTab>();

        public IObservableCollection<IMainScreenTab> FooterMenuItems { get; } =
            new BindableCollection<IMainScreenTab>();

        public IAsyncRelayCommand MenuItemClickedCommand { get; }

        public MainScreenNavigationViewModel(
            IEventFacade eventFacade,
            IMainScreenTab[] mainScreenTabs,
            ITranslationProvider translationProvider,
            ILogger<MainScreenTabViewModel> logger,
            ILayoutManager layoutManager,
            IPeriodicTaskFactory periodicTaskFactory,
            IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
            SailyBannerViewModel bannerViewModel,
            SettingsOverviewViewModel settingsOverviewViewModel,
            InAppNotificationsContainerViewModel inAppNotificationsContainerViewModel,
            ICommandFactory commandFactory)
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
            MenuItemClickedCommand = commandFactory.Create<IMainScreenTab>(nameof(MenuItemClickedCommand), OnMenuItemClickedAsync);

            // Ties the banner's and the notifications container's lifecycle to this conductor's
            // activation.
            UpsellBanner.ConductWith(this);
            InAppNotificationsContainerViewModel.ConductWith(this);
            // At construction both menus are still empty, so this loop registers nothing. Tooltip
            // handlers are registered per tab in UpdateMainScreenTabs instead.
            UpdateTooltips();
        }

        private async Task OnMenuItemClickedAsync(
            IMainScreenTab? mainScreenTab,
            CancellationToken ct = default)
        {
            if (mainScreenTab == null)
            {
                return;
            }
            // Compares runtime types, not references. Clicking the tab that is already shown does
            // nothing, and OnNavigationRequested is not called again.
            if (mainScreenTab.GetType() == ActiveItem?.GetType())
            {
                return;
            }

            await ActivateItemAsync(mainScreenTab, ct);
            // This call runs even when ActivateItemAsync ignored a tab that is not a Screen.
            await mainScreenTab.OnNavigationRequested();
        }

        public override async Task ActivateItemAsync(IMainScreenTab item, CancellationToken ct = default)
        {
            // Every activation path in this class goes through this override, so a tab that does
            // not derive from Screen is never activated and raises no error.
            if (item is Screen)
            {
                await base.ActivateItemAsync(item, ct);
            }
        }

        public async Task OnActivateWith(TabActivationArgs args)
        {
            // Matches the exact runtime type, so a subclass of args.Type is not found. A matching
            // tab that is unavailable is left inactive.
            var tabToActivate = AllMenuItems().FirstOrDefault(tab => tab.GetType() == args.Type);

            if (tabToActivate != null && tabToActivate.Available)
            {
                await ActivateItemAsync(tabToActivate);
            }
        }

        public async Task Handle(OpenSettings message, CancellationToken ct)
        {
            // Settings is activated directly from the injected instance, without looking it up in
            // the menus or checking availability.
            await ActivateItemAsync(_settingsOverviewViewModel);
        }

        public async Task Handle(LorbeRel.Core.Messages.ThreatProtection.DisplayThreatProtectionTabMessage message, CancellationToken cancellationToken)
        {
            var menuItem = AllMenuItems().OfType<ThreatProtection.StartScreen.ThreatProtectionContainerViewModel>().FirstOrDefault();

            if (menuItem?.Available == true)
            {
                await ActivateItemAsync(menuItem, cancellationToken);
            }
        }

        public async Task Handle(DisplayEvriLixTab notification, CancellationToken cancellationToken)
        {
            var menuItem = AllMenuItems().OfType<CloudHostViewModel>().FirstOrDefault();

            if (menuItem?.Available == true)
            {
                await ActivateItemAsync(menuItem, cancellationToken);
            }
        }

        public async Task Handle(DisplayDashboard notification, CancellationToken cancellationToken)
        {
            // The current config value is read when the message arrives, so switching the flag
            // changes which dashboard later messages open.
            IMainScreenTab? menuItem = _featureConfig.CurrentValue.IsDashboardV3Enabled
                ? AllMenuItems().OfType<DashboardContainerViewModel>().FirstOrDefault()
                : AllMenuItems().OfType<OldDashboardContainerViewModel>().FirstOrDefault();

            if (menuItem?.Available == true)
            {
                await ActivateItemAsync(menuItem, cancellationToken);
            }
        }

        public Task Handle(SetDefaultTabRequest message, CancellationToken ct)
        {
            // Only records the type. The tab is shown the next time ShowDefaultTab runs, which is
            // on activation.
            _defaultTabType = message.TabType;

            return Task.CompletedTask;
        }

        public async Task Handle(NavigationRequested notification, CancellationToken cancellationToken)
        {
            // Requests that arrive while this conductor is inactive are dropped.
            if (IsActive)
            {
                // The first menu item whose URI pattern matches wins. Items come from the menus,
                // so a match always casts back to IMainScreenTab.
                var targetTab = AllMenuItems()
                    .OfType<INavigateableByUri>()
                    .FirstOrDefault(tab => tab.NavigationOptions.Uri.IsMatch(notification.Uri))
                    as IMainScreenTab;

                if (targetTab != null)
                {
                    await ActivateItemAsync(targetTab, cancellationToken);

                    // The tab is activated first and then receives the request's source and URI.
                    if (targetTab is IActivateWithArgsAware awareTab)
                    {
                        await awareTab.OnActivateWith(
                            new NavigationRequest
                            {
                                Source = notification.Source,
                                Uri = notification.Uri
                            },
                            cancellationToken).ConfigureAwait(false);
                    }
                }
            }
        }

        public void SetToolTip(object sender)
        {
            // Acts only when the sender is a FrameworkElement whose DataContext is a tab and whose
            // ToolTip is this specific control. Any other sender is ignored.
            if (sender is FrameworkElement { DataContext: IMainScreenTab mainScreenTab } frameworkElement &&
                frameworkElement.ToolTip is Melranex.UI.Controls.Controls.ToolTip.ToolTip toolTip)
            {
                toolTip.Content = mainScreenTab.ToolTipText;
            }
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Availability is refreshed before the default tab is looked up, so a tab that has
            // just become available can be chosen. The subscriptions follow.
            await UpdateMainScreenTabs();
            await ShowDefaultTab();
            _eventFacade.Subscribe<ShouldMeshnetBeShownChanged>(Handle);
            _eventFacade.Subscribe<FeatureAvailabilityChanged>(Handle);
            _eventFacade.Subscribe<UpdateTabsRequest>(Handle);
            await base.OnActivateAsync(cancellationToken);
        }

        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            // Only the injected tabs are notified here. Tabs contributed by the main zone get
            // OnZoneActivate in InitTabs but are not iterated in this loop.
            foreach (var mainScreenTab in _mainScreenTabs)
            {
                if (mainScreenTab is IZoneDeactivateAware mainZoneLifecycleAware)
                {
                    await mainZoneLifecycleAware.OnZoneDeactivate(cancellationToken);
                }
            }

            _eventFacade.Unsubscribe<ShouldMeshnetBeShownChanged>(Handle);
            _eventFacade.Unsubscribe<FeatureAvailabilityChanged>(Handle);
            _eventFacade.Unsubscribe<UpdateTabsRequest>(Handle);
            await base.OnDeactivateAsync(close, cancellationToken);
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Stops any check left by an earlier initialization, so only one periodic task keeps
            // calling UpdateMainScreenTabs.
            _periodicMainTabsAvailabilityCheck?.Stop();
            _periodicMainTabsAvailabilityCheck = _periodicTaskFactory.Create(Consts.MainTabsAvailabilityRecheckPeriod);
            _periodicMainTabsAvailabilityCheck.Start(UpdateMainScreenTabs, false);
            await InitTabs();

            await base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// All three subscribed events lead to the same full refresh through UpdateTabs.
        /// </summary>
        private async Task Handle(
            FeatureAvailabilityChanged notification,
            CancellationToken ct)
        {
            await UpdateTabs();
        }

        private async Task Handle(
            ShouldMeshnetBeShownChanged notification,
            CancellationToken ct)
        {
            await UpdateTabs();
        }

        private async Task Handle(UpdateTabsRequest notification, CancellationToken ct)
        {
            await UpdateTabs();
        }

        private async Task InitTabs()
        {
            await _semaphore.WaitAsync();
            // After the first build that leaves at least one item, later calls return at once. If
            // every tab was unavailable, the menus stay empty, and the next call builds again and
            // re-runs tab initialization and zone activation.
            if (AllMenuItems().Count() != 0)
            {
                _semaphore.Release();
                return;
            }

            var tabItems = new List<IMainScreenTab>();

            tabItems.AddRange(_mainScreenTabs);

            var mainZone = _layoutManager.GetMainZone() as MainZone;
            // A missing main zone is only logged. The injected tabs are still built.
            if (mainZone == null)
            {
                _logger.LogError("Main zone is not registered");
            }
            else
            {
                tabItems.AddRange(mainZone.Tabs);
            }

            try
            {
                // All tabs initialize concurrently, and zone activation then runs one tab at a
                // time in list order.
                var tasks = tabItems.Select(async tab => await tab.OnTabInitializingAsync());
                await Task.WhenAll(tasks);

                foreach (var tabItem in tabItems)
                {
                    if (tabItem is IZoneActivateAware zoneLifecycleAware)
                    {
                        await zoneLifecycleAware.OnZoneActivate(CancellationToken.None);
                    }
                }
            }
            catch
            {
                // Releases the permit before rethrowing. The menus are left unchanged, so a later
                // call tries the whole build again.
                _semaphore.Release();
                throw;
            }

            // The main menu sorts by ascending weight and the footer by descending weight. For
            // example, main weights 3, 1, 2 become 1, 2, 3, and footer weights 3, 1, 2 become 3,
            // 2, 1.
            MainMenuItems.AddRange(
                from item in tabItems
                where item is { IsFooter: false, Available: true }
                let l = item.Weight
                orderby l
                select item);
            FooterMenuItems.AddRange(
                from item in tabItems
                where item is { IsFooter: true, Available: true }
                let l = item.Weight
                orderby l descending
                select item);

            _semaphore.Release();
        }

        private async Task UpdateTabs()
        {
            // Each step acquires the semaphore separately, so another refresh can run between the
            // build and the availability update.
            await InitTabs();
            await UpdateMainScreenTabs();
        }

        private async Task UpdateMainScreenTabs(CancellationToken ct = default)
        {
            await _semaphore.WaitAsync(ct);
            foreach (var mainScreenTab in _mainScreenTabs)
            {
                // The old value is captured because re-initialization can change Available. Only a
                // change in Available edits the menus, and a tab whose availability stays the same
                // is left where it is.
                var oldMainScreenAvailable = mainScreenTab.Available;
                try
                {
                    await mainScreenTab.OnTabInitializingAsync();
                }
                catch
                {
                    _semaphore.Release();
                    throw;
                }
                if (mainScreenTab.Available && !oldMainScreenAvailable)
                {
                    InsertMenuItem(mainScreenTab);
                }
                else if (!mainScreenTab.Available & oldMainScreenAvailable)
                {
                    RemoveMenuItem(mainScreenTab);
                }

                // Registers a language handler once per injected tab. HandleLanguageChanged
                // supplies the cached delegate, so repeated refreshes do not register it again.
                if (!_languageChangedHandlers.ContainsKey(mainScreenTab))
                {
                    _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged(mainScreenTab));
                }
            }

            _semaphore.Release();
        }

        private void RemoveMenuItem(IMainScreenTab mainScreenTab)
        {
            // Chooses the list from the tab's current IsFooter value.
            if (mainScreenTab.IsFooter)
            {
                FooterMenuItems.Remove(mainScreenTab);
            }
            else
            {
                MainMenuItems.Remove(mainScreenTab);
            }
        }

        private void InsertMenuItem(IMainScreenTab mainScreenTab)
        {
            if (mainScreenTab.IsFooter)
            {
                InsertFooterMenuItem(mainScreenTab);
            }
            else
            {
                InsertMainMenuItem(mainScreenTab);
            }
        }

        private EventHandler HandleLanguageChanged(IMainScreenTab mainScreenTab)
        {
            // Creates the handler on the first request and then always returns the same instance.
            // The handler raises a change notification whose property name is the tab's
            // ToolTipText value at the time the event fires.
            if (!_languageChangedHandlers.TryGetValue(mainScreenTab, out var handler))
            {
                handler = (o, e) => NotifyOfPropertyChange(mainScreenTab.ToolTipText);
                _languageChangedHandlers[mainScreenTab] = handler;
            }

            return handler;
        }

        private void InsertFooterMenuItem(IMainScreenTab tabToInsert)
        {
            // Keeps the footer in descending weight order by inserting before the first lighter
            // item. For example, inserting 3 into 5, 3, 1 goes before 1, giving 5, 3, 3, 1, so
            // equal weights follow the existing item.
            for (var i = 0; i < FooterMenuItems.Count; i++)
            {
                if (FooterMenuItems[i].Weight < tabToInsert.Weight)
                {
                    FooterMenuItems.Insert(i, tabToInsert);
                    return;
                }
            }

            FooterMenuItems.Add(tabToInsert);
        }

        private void InsertMainMenuItem(IMainScreenTab tab)
        {
            // Keeps the main menu in ascending weight order by inserting before the first heavier
            // item. For example, inserting 4 into 1, 4, 6 gives 1, 4, 4, 6. If no item is heavier,
            // the tab is appended.
            for (var i = 0; i < MainMenuItems.Count; i++)
            {
                if (MainMenuItems[i].Weight > tab.Weight)
                {
                    MainMenuItems.Insert(i, tab);
                    return;
                }
            }

            MainMenuItems.Add(tab);
        }

        private void UpdateTooltips()
        {
            foreach (var mainScreenTab in AllMenuItems())
            {
                _translationProvider.ExecuteOnLanguageChanged(
                    (o, e) => NotifyOfPropertyChange(mainScreenTab.ToolTipText));
            }
        }

        private async Task ShowDefaultTab()
        {
            // Exact type match against the current menus. Nothing happens if the default tab is
            // unavailable or missing.
            var defaultTab = AllMenuItems().FirstOrDefault(tab => tab.GetType() == _defaultTabType);

            if (defaultTab != null)
            {
                await ActivateItemAsync(defaultTab);
            }
        }

        /// <summary>
        /// Main items come first, then footer items. The sequence is evaluated lazily, so each call
        /// sees the menus as they are at that moment.
        /// </summary>
        private IEnumerable<IMainScreenTab> AllMenuItems() => MainMenuItems.Concat(FooterMenuItems);

        public void Dispose()
        {
            // Stops the periodic check first so that no refresh runs while the tabs are being
            // disposed.
            _periodicMainTabsAvailabilityCheck?.Stop();
            _periodicMainTabsAvailabilityCheck = null;

            foreach (var mainScreenTab in _mainScreenTabs)
            {
                // Uses the cached delegate, so the instance registered earlier is the one removed.
                // A tab that never got a handler has one created here just to be passed in.
                _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged(mainScreenTab));

                if (mainScreenTab is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }
        }
    }
}
