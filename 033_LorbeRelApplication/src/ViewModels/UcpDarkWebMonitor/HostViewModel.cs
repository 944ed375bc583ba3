/*
 * Serves as the dark web monitor tab in the main shell, supplying the tab's menu metadata
 * (automation id, icon, state, weight, tooltip, navigation URI) and hosting one of four child
 * screens. PickViewModel chooses the screen by priority: deprecated app first, then a missing VPN
 * subscription, then a disabled monitor, and otherwise the enabled screen. Activation refreshes
 * the manager's state before picking. State-update notifications and user changes pick again, and
 * updates also let the indicator resolver change the status indicator, whose setter recomputes
 * IconType and State. Logging out resets the manager instead of switching screens.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Icons;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.ViewModels.Shell.ModularZones.Main;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.UcpDarkWebMonitor;
using LorbeRel.Core.Models.Notifications.UcpDarkWebMonitor;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UcpDarkWebMonitor;
using LorbeRel.Resources;
using LorbeRel.Application.Core.ViewModels.Shell;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace LorbeRel.Application.ViewModels.UcpDarkWebMonitor
{
    public sealed class HostViewModel : Conductor<Screen>.Collection.OneActive, IMainScreenTab, IActivate, IDeactivate, INavigateableByUri,
        IOnUserChange, IOnUserStatusChange, IUiEventHandler<DarkWebMonitorStateUpdated>
    {
        /// <summary>
        /// User-journey event name logged each time the tab is navigated to.
        /// </summary>
        private const string TabClickedUserJourneyEventName = "DarkWebMonitorTabClicked";

        private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
        private readonly ICurrentUser _currentUser;
        private readonly IDarkWebMonitorManager _darkWebMonitorManager;
        private readonly IBridaLiaAnalytics _analytics;
        private readonly IDarkWebMonitorIndicatorResolver _indicatorResolver;
        private readonly ILogger<HostViewModel> _logger;
        private readonly DeprecatedViewModel _deprecatedViewModel;
        private readonly UnsubscribedViewModel _unsubscribedViewModel;
        private readonly DisabledViewModel _disabledViewModel;
        private readonly EnabledViewModel _enabledViewModel;

        /// <summary>
        /// Private indicator behind IconType and State; after construction only Handle changes it.
        /// </summary>
        private DarkWebMonitorStatusIndicator _statusIndicator;
        private string _automationId;
        private bool _available;
        private IconTypes _iconType;
        private State _state;
        private int _weight;

        public HostViewModel(
            DeprecatedViewModel deprecatedViewModel,
            UnsubscribedViewModel unsubscribedViewModel,
            EnabledViewModel enabledViewModel,
            DisabledViewModel disabledViewModel,
            IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
            ICurrentUser currentUser,
            IDarkWebMonitorManager darkWebMonitorManager,
            IBridaLiaAnalytics analytics,
            IDarkWebMonitorIndicatorResolver indicatorResolver,
            ILogger<HostViewModel> logger)
        {
            _featureConfig = featureConfig;
            _currentUser = currentUser;
            _darkWebMonitorManager = darkWebMonitorManager;
            _analytics = analytics;
            _indicatorResolver = indicatorResolver;
            _logger = logger;

            _deprecatedViewModel = deprecatedViewModel;
            _unsubscribedViewModel = unsubscribedViewModel;
            _disabledViewModel = disabledViewModel;
            _enabledViewModel = enabledViewModel;

            // If None equals the enum's default value, the setter returns early here. Either way,
            // the assignments below leave IconType and State at MonitorOn and Default, the same
            // pair OnStatusIndicatorChanged gives for None.
            StatusIndicator = DarkWebMonitorStatusIndicator.None;

            AutomationId = "DarkWebMonitorMenuItem";
            Available = true;
            IconType = IconTypes.MonitorOn;
            State = State.Default;
            Weight = 6;

            // The partial URI "darkWebMonitor" is the only value NavigationOptions ever has, since
            // that property is get-only and set just here.
            var navigationUri = NavigationUri.FromPartialUri("darkWebMonitor");
            NavigationOptions = navigationUri;
        }

        private DarkWebMonitorStatusIndicator StatusIndicator
        {
            get => _statusIndicator;
            set
            {
                // The guard lets OnStatusIndicatorChanged and the notification run only on a real
                // change. OnStatusIndicatorChanged runs first, so IconType and State are updated
                // before StatusIndicator's own change is raised.
                if (_statusIndicator == value)
                    return;

                _statusIndicator = value;
                OnStatusIndicatorChanged();
                NotifyOfPropertyChange();
            }
        }

        public string AutomationId
        {
            get => _automationId;
            set
            {
                // The comparison is ordinal, so a value differing only in letter case still counts
                // as a change and notifies.
                if (string.Equals(_automationId, value, StringComparison.Ordinal))
                    return;

                _automationId = value;
                NotifyOfPropertyChange();
            }
        }

        public bool Available
        {
            get => _available;
            set
            {
                if (_available == value)
                    return;

                _available = value;
                NotifyOfPropertyChange();
            }
        }

        public IconTypes IconType
        {
            get => _iconType;
            set
            {
                if (_iconType == value)
                    return;

                _iconType = value;
                NotifyOfPropertyChange();
            }
        }

        public State State
        {
            get => _state;
            set
            {
                if (_state == value)
                    return;

                _state = value;
                NotifyOfPropertyChange();
            }
        }

        public bool IsButton => false;

        public Dock Docking => Dock.Top;

        public string ToolTipText => TranslationKeys.DarkWebMonitorMenuItemTooltip.GetEnumValue();

        public int Weight
        {
            get => _weight;
            set
            {
                if (_weight == value)
                    return;

                _weight = value;
                NotifyOfPropertyChange();
            }
        }

        public bool IsFooter => false;

        public NavigationOptions NavigationOptions { get; }

        public async Task Handle(DarkWebMonitorStateUpdated notification, CancellationToken cancellationToken)
        {
            // The child screen is picked again before the indicator is checked. The resolver
            // receives the current indicator and reports a replacement through its out value,
            // which is applied only when it returns true.
            await ActivateViewByStates(cancellationToken);

            if (_indicatorResolver.ShouldUpdateIndicator(StatusIndicator, out var newIndicator))
            {
                StatusIndicator = newIndicator;
            }
        }

        public async Task OnUserChanged(global::LorbeRel.Core.Models.Authentication.User user, CancellationToken cancellationToken)
        {
            // A user change is treated the same as a status change.
            await OnUserStatusChanged(user, cancellationToken);
        }

        public async Task OnUserStatusChanged(global::LorbeRel.Core.Models.Authentication.User user, CancellationToken cancellationToken)
        {
            if (user.IsLoggedIn())
            {
                await ActivateViewByStates(cancellationToken);
            }
            else
            {
                // Logging out resets the manager but leaves the current child screen active.
                await _darkWebMonitorManager.Reset();
            }
        }

        public Task OnTabInitializingAsync() => Task.CompletedTask;

        public Task OnNavigationRequested()
        {
            // Navigating to the tab only records tracking: a user-journey log entry and an
            // analytics tab click with an empty first argument. No screen is switched here.
            _logger.LogUserJourneyEvent(TabClickedUserJourneyEventName);
            _analytics.TabOrScreenClicked(string.Empty, "DWM_homeScreen");

            return Task.CompletedTask;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);

            // Base activation runs first, then the refresh, so PickViewModel reads CurrentState
            // after the refresh attempt has finished.
            await _darkWebMonitorManager.TryRefreshState();

            await ActivateItemAsync(PickViewModel(), cancellationToken);
        }

        private async Task ActivateViewByStates(CancellationToken cancellationToken = default)
        {
            await ActivateItemAsync(PickViewModel(), cancellationToken);
        }

        private Screen PickViewModel()
        {
            // The checks run in priority order. Example: with AppDeprecated false, an active
            // subscription and EffectiveIsEnabled null, the result is _disabledViewModel, because
            // null counts as not enabled. With AppDeprecated true, the deprecated screen wins
            // whatever the subscription or monitor state.
            return _featureConfig.CurrentValue.AppDeprecated
                ? _deprecatedViewModel
                : !_currentUser.IsVpnSubscriptionActive()
                    ? _unsubscribedViewModel
                    : !(_darkWebMonitorManager.CurrentState.EffectiveIsEnabled ?? false)
                        ? _disabledViewModel
                        : _enabledViewModel;
        }

        private void OnStatusIndicatorChanged()
        {
            // Warning and Critical share the MonitorWarning icon and differ only in State (Warning
            // versus Alert). None and any other value fall back to MonitorOn with Default.
            var (iconType, state) = StatusIndicator switch
            {
                DarkWebMonitorStatusIndicator.Warning => (IconTypes.MonitorWarning, State.Warning),
                DarkWebMonitorStatusIndicator.Critical => (IconTypes.MonitorWarning, State.Alert),
                _ => (IconTypes.MonitorOn, State.Default),
            };

            // Each setter has its own equality guard, so only the properties that actually change
            // raise notifications.
            IconType = iconType;
            State = state;
        }
    }
}
