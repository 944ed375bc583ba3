/*
 * Hosts the dark web monitor section as a sidebar tab that conducts one active breadcrumb screen,
 * chosen from the main, deprecated, unsubscribed and tab views, and keeps the sidebar icon and
 * state in step with incoming events. Every screen change first awaits a readiness task. SetReady
 * completes that task and deactivation replaces it, so navigation requested before SetReady is
 * held until it is called. The screen chosen depends on two flags: _isDeprecated, set during tab
 * initialization, and _isUserSubscriptionActive, set by user-changed events. The event handlers
 * turn those flags, the manager's enabled state and the breach count into a status indicator,
 * which is then mapped to an icon and a state.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.DarkWebMonitor;
using LorbeRel.Core.Interfaces.FeatureConfig;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Navigation;
using Melranex.UI.Controls.History;
using Melranex.UI.Controls.Controls;
using LorbeRel.Core.Messages.DarkWebMonitor;
using LorbeRel.Core.Models.DarkWebMonitor;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.DarkWebMonitor;
using LorbeRel.Resources;
using LorbeRel.Shared;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using LorbeRel.Application.Core.ViewModels.Shell;
using DarkWebMonitorSubscription = LorbeRel.Core.Models.DarkWebMonitor.DarkWebMonitorSubscription;
using UIAnalyticItemType = LorbeRel.Core.Enums.UIAnalyticItemType;
using static LorbeRel.Core.Extensions.TranslationKeysExtensions;

namespace LorbeRel.Application.ViewModels.DarkWebMonitor
{
    public sealed class HostViewModel : Conductor<IBreadcrumb>.Collection.OneActive, IMainScreenTab, IBreadcrumbHost, IEventHandler<DarkWebMonitorStateChanged>, IEventHandler<DarkWebMonitorUserChanged>, IEventHandler<ActiveBreachCountChanged>, IUiEventHandler<ShowDarkWebMonitorTabsScreen>
    {
        private readonly IDarkWebMonitorManager _darkWebMonitorManager;
        private readonly IEventFacade _eventFacade;
        private readonly ILogger<HostViewModel> _logger;
        private readonly IFeatureConfigFacade _featureConfig;
        /// <summary>
        /// Gate awaited by every navigation path. It is not readonly because OnDeactivateAsync
        /// swaps in a fresh, uncompleted instance after each deactivation.
        /// </summary>
        private ExtendedTaskCompletionSource _breadcrumbsAreReady = new ExtendedTaskCompletionSource();
        /// <summary>
        /// Set only in OnTabInitializingAsync. It takes priority over the subscription flag both in
        /// screen selection and in status, where it forces Disabled.
        /// </summary>
        private bool _isDeprecated;
        /// <summary>
        /// Starts true, so status and screen selection treat the user as subscribed until a
        /// DarkWebMonitorUserChanged event says otherwise.
        /// </summary>
        private bool _isUserSubscriptionActive = true;
        private IBreadcrumb activeCrumb;
        private string automationId = "DarkWebMonitorMenuItem";
        private bool isAvailable;
        private IHistoryManager? historyManager;
        private IconTypes iconType = IconTypes.DarkWebMonitor;
        private State state = State.Interactive;
        private int weight = 6;

        public MainViewModel MainViewModel { get; }
        public DeprecatedViewModel DeprecatedViewModel { get; }
        public UnsubscribedViewModel UnsubscribedViewModel { get; }
        public TabViewModel TabViewModel { get; }
        public event EventHandler<IBreadcrumb>? NavigationRequested;
        public IBreadcrumb ActiveCrumb
        {
            get => activeCrumb;
            set
            {
                if (Equals(activeCrumb, value))
                {
                    return;
                }

                activeCrumb = value;
                NotifyOfPropertyChange(nameof(ActiveCrumb));
            }
        }

        public string AutomationId
        {
            get => automationId;
            set
            {
                if (string.Equals(automationId, value, StringComparison.Ordinal))
                {
                    return;
                }

                automationId = value;
                NotifyOfPropertyChange(nameof(AutomationId));
            }
        }

        public bool Available
        {
            get => isAvailable;
            set
            {
                if (isAvailable == value)
                {
                    return;
                }

                isAvailable = value;
                NotifyOfPropertyChange(nameof(Available));
            }
        }

        public Dock Docking => Dock.Top;
        public IHistoryManager? HistoryManager
        {
            get => historyManager;
            set
            {
                if (Equals(historyManager, value))
                {
                    return;
                }

                historyManager = value;
                NotifyOfPropertyChange(nameof(HistoryManager));
            }
        }

        public IconTypes IconType
        {
            get => iconType;
            set
            {
                if (iconType == value)
                {
                    return;
                }

                iconType = value;
                NotifyOfPropertyChange(nameof(IconType));
            }
        }

        public bool IsButton => false;

        public State State
        {
            get => state;
            set
            {
                if (state == value)
                {
                    return;
                }

                state = value;
                NotifyOfPropertyChange(nameof(State));
            }
        }

        public string ToolTipText => TranslationKeys.DWMSidebarTooltipDefault.GetValue();

        public int Weight
        {
            get => weight;
            set
            {
                if (weight == value)
                {
                    return;
                }

                weight = value;
                NotifyOfPropertyChange(nameof(Weight));
            }
        }

        public HostViewModel(
            MainViewModel mainViewModel,
            DeprecatedViewModel deprecatedViewModel,
            UnsubscribedViewModel unsubscribedViewModel,
            TabViewModel tabViewModel,
            IFeatureConfigFacade featureConfig,
            IDarkWebMonitorManager darkWebMonitorManager,
            IHistoryManager historyManager,
            IEventFacade eventFacade,
            ILogger<HostViewModel> logger)
        {
            _featureConfig = featureConfig;
            _darkWebMonitorManager = darkWebMonitorManager;
            _eventFacade = eventFacade;
            _logger = logger;

            MainViewModel = mainViewModel;
            DeprecatedViewModel = deprecatedViewModel;
            UnsubscribedViewModel = unsubscribedViewModel;
            TabViewModel = tabViewModel;
            HistoryManager = historyManager;

            // Starts on the deprecated screen. Once ActivateViewByStates runs, ChangeScreen
            // replaces it with the screen that matches the flags.
            ActiveCrumb = DeprecatedViewModel;

            // Ties MainViewModel's activation and deactivation to this conductor, so the main
            // screen's lifecycle follows the host's.
            MainViewModel.ConductWith(this);
            // Any change to ActiveCrumb, including a change made by ChangeScreen, also activates
            // the new crumb through OnPropertyChanged.
            PropertyChanged += OnPropertyChanged;
        }

        private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ActiveCrumb))
            {
                // The activation task is not awaited. SafeIgnore is applied to it, so nothing here
                // waits for the activation or acts on its failure.
                ActivateItemAsync(ActiveCrumb).SafeIgnore();
            }
        }

        public async Task Handle(DarkWebMonitorUserChanged message, CancellationToken ct)
        {
            // Only the VPN subscription flag is stored. DetermineStatus then re-queries the
            // manager's enabled state, because the message supplies neither that state nor a
            // breach count.
            _isUserSubscriptionActive = message.IsVpnSubscriptionActive;
            var status = await DetermineStatus();
            ConvertIndicatorToSidebarIcon(status);
        }

        public async Task Handle(DarkWebMonitorStateChanged message, CancellationToken token)
        {
            // The message's Enabled value replaces the manager query. For example, Enabled false
            // returns Disabled at once and the sidebar shows the plain icon in the Interactive
            // state.
            var status = await DetermineStatus(isEnabled: message.Enabled);
            ConvertIndicatorToSidebarIcon(status);
        }

        public async Task Handle(ActiveBreachCountChanged message, CancellationToken cancellationToken)
        {
            // The new count replaces the cached count. For example, a count of 3 yields Warning,
            // which shows the sidebar point icon in the Error state, while 0 yields OK and
            // Success.
            var status = await DetermineStatus(activeBreachesCount: message.NewActiveBreachCount);
            ConvertIndicatorToSidebarIcon(status);
        }

        /// <summary>
        /// Limits the manager's IsEnabled query in DetermineStatus to five seconds.
        /// </summary>
        private static readonly TimeSpan _cancelationTimeout = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Releases every navigation waiting on the readiness task. TrySetResult makes repeated
        /// calls harmless until deactivation installs a new, uncompleted task.
        /// </summary>
        public void SetReady()
        {
            _breadcrumbsAreReady.TrySetResult();
        }

        /// <summary>
        /// Available ends true only when IsDarkWebMonitorEnabled returns true and
        /// IsUcpDarkWebMonitorEnabled returns false. Any other combination leaves it false. The
        /// variable named isAppDeprecated is reused for this value after _isDeprecated has been
        /// stored.
        /// </summary>
        public async Task OnTabInitializingAsync()
        {
            var isAppDeprecated = await _featureConfig.IsAppDeprecated();
            _isDeprecated = isAppDeprecated;

            isAppDeprecated = await _featureConfig.IsDarkWebMonitorEnabled();
            if (isAppDeprecated)
            {
                var isUcpDarkWebMonitorEnabled = await _featureConfig.IsUcpDarkWebMonitorEnabled();
                isAppDeprecated = !isUcpDarkWebMonitorEnabled;
            }

            Available = isAppDeprecated;
        }

        /// <summary>
        /// History is cleared only after the readiness task completes, so a request made earlier
        /// waits here before both the clear and the screen change.
        /// </summary>
        public async Task OnNavigationRequested()
        {
            await _breadcrumbsAreReady.Task;
            HistoryManager?.Clear();
            await ActivateViewByStates();
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The analytics event is published without waiting for it, before the screen is
            // chosen.
            _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Screen, "DWM_homeScreen"), cancellationToken);
            await ActivateViewByStates();
            await base.OnActivateAsync(cancellationToken);
        }

        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            await base.OnDeactivateAsync(close, cancellationToken);
            // A fresh, uncompleted task means navigation after reactivation blocks until SetReady
            // is called again.
            _breadcrumbsAreReady = new ExtendedTaskCompletionSource();
        }

        /// <summary>
        /// Parameters the caller passes in override the lookups. A null isEnabled is replaced by
        /// the manager's answer, and a null breach count is replaced by the cached subscriptions'
        /// count. For example, passing isEnabled true skips the manager call, so the result depends
        /// only on the breach count.
        /// </summary>
        private async Task<DarkWebMonitorStatusIndicator> DetermineStatus(bool? isEnabled = null, int? activeBreachesCount = null)
        {
            // These checks run before any manager call, so a deprecated app or an inactive
            // subscription never reaches the timeout-bound query.
            if (!_isUserSubscriptionActive || _isDeprecated)
            {
                return DarkWebMonitorStatusIndicator.Disabled;
            }

            using var cts = new CancellationTokenSource(_cancelationTimeout);
            isEnabled = isEnabled ?? await _darkWebMonitorManager.IsEnabled(cts.Token);

            // Written as "!= true" so that any value other than true reports Disabled.
            if (isEnabled != true)
            {
                return DarkWebMonitorStatusIndicator.Disabled;
            }

            return DetermineStatusColor(activeBreachesCount);
        }

        private DarkWebMonitorStatusIndicator DetermineStatusColor(int? activeBreachesCount)
        {
            // The cached subscriptions are read synchronously here, with no service call, whenever
            // the event does not supply a count.
            activeBreachesCount = activeBreachesCount ?? _darkWebMonitorManager.GetCachedSubscriptions().GetActiveBreachesCount();
            return activeBreachesCount > 0
                    ? DarkWebMonitorStatusIndicator.Warning
                    : DarkWebMonitorStatusIndicator.OK;
        }

        /// <summary>
        /// Warning maps to the sidebar point icon in the Error state and OK maps to the same icon
        /// in the Success state. Disabled, or any other value, restores the default icon in the
        /// Interactive state.
        /// </summary>
        private void ConvertIndicatorToSidebarIcon(DarkWebMonitorStatusIndicator statusIndicator)
        {
            (IconType, State) = statusIndicator switch
            {
                DarkWebMonitorStatusIndicator.Warning => (IconTypes.DarkWebMonitorSidebarPoint, State.Error),
                DarkWebMonitorStatusIndicator.OK => (IconTypes.DarkWebMonitorSidebarPoint, State.Success),
                _ => (IconTypes.DarkWebMonitor, State.Interactive)
            };
        }

        /// <summary>
        /// Priority order: deprecated first, then unsubscribed, then the main screen. A deprecated
        /// app shows the deprecated screen even when the subscription is inactive.
        /// </summary>
        private async Task ActivateViewByStates()
        {
            await _breadcrumbsAreReady.Task;

            if (_isDeprecated)
            {
                await ChangeScreen(DeprecatedViewModel);
            }
            else if (!_isUserSubscriptionActive)
            {
                await ChangeScreen(UnsubscribedViewModel);
            }
            else
            {
                await ChangeScreen(MainViewModel);
            }
        }

        private async Task ChangeScreen(IBreadcrumb screen)
        {
            await _breadcrumbsAreReady.Task;
            // Listeners are notified before the crumb changes, so they receive the target screen
            // while ActiveCrumb still holds the previous one.
            NavigationRequested?.Invoke(this, screen);

            // Setting ActiveCrumb also triggers the property-change activation, in addition to the
            // awaited ActivateItemAsync below.
            ActiveCrumb = screen;
            await ActivateItemAsync(screen);
        }

        public async Task Handle(ShowDarkWebMonitorTabsScreen notification, CancellationToken cancellationToken)
        {
            // When the tabs cannot be shown, the handler logs a warning and falls back to
            // whichever screen the flags select, instead of doing nothing.
            if (_isDeprecated || !_isUserSubscriptionActive)
            {
                _logger.LogWarning("Navigation to leaks tab failed. IsDeprecated: {IsDeprecated}, IsUserSubscriptionActive: {IsUserSubscriptionActive}", _isDeprecated, _isUserSubscriptionActive);
                await ActivateViewByStates();
                return;
            }

            // The email from the notification selects the subscription to open. If none is found,
            // the handler logs an error and lands on the main screen.
            var leak = await _darkWebMonitorManager.GetSubscriptionByEmail(notification.Email);
            if (leak is null)
            {
                _logger.LogError("Navigation to leaks tab failed. Subscription not found for {email}", notification.Email);
                await ChangeScreen(MainViewModel);
                return;
            }

            await TabViewModel.PrepareScreen(MainViewModel, leak);
            // The tab screen is shown only when MainViewModel's toggle is true. Both false and the
            // null in-progress value send the user to the main screen, even though the tab was
            // already prepared.
            await ChangeScreen(MainViewModel.ToggleState ?? false ? TabViewModel : MainViewModel);
        }
    }
}
