/*
 * Dashboard card for threat protection. Its active child is the metrics panel when the feature is
 * on and the feature list when it is off, and this choice is re-evaluated on activation, after
 * TurnOn and after each sub-feature state event. TurnOn publishes click events and opens the
 * threat protection tab instead of starting anything when the feature is deprecated; otherwise it
 * starts all features. State events from file protection, web protection and vulnerability
 * detection share HandleFeatureStates. That method sets IsBusy, refreshes IsFeatureOn from the
 * state manager, clears IsBusy only for settled states, then swaps the child.
 */
using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Autofac.Features.OwnedInstances;
using Caliburn.Micro;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using LorbeRel.Application.Localization;
using LorbeRel.Application.UIServices.Dashboards;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.ThreatProtection;
using LorbeRel.Core.Models;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using LorbeRel.Shared;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages;

namespace LorbeRel.Application.ViewModels.DashboardOld.ThreatProtection
{
    public class ThreatProtectionViewModel : BaseDashboardOldFeatureViewModel,
        IEventHandler<FileProtectionStateChanged>,
        IEventHandler<WebProtectionStateChanged>,
        IEventHandler<VulnerabilityDetectionStateChanged>
    {
        private readonly FeatureListViewModel _featureListViewModel;
        private readonly FeatureMetricsViewModel _countersViewModel;
        private readonly IEventFacade _eventFacade;
        private readonly IDashboardThreatProtectionStateManager _dashboardThreatProtectionStateManager;
        private readonly IThreatProtectionAvailabilityCheck _availabilityCheck;
        private bool _isBusy;

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                {
                    return;
                }

                _isBusy = value;
                NotifyOfPropertyChange(nameof(IsBusy));
            }
        }

        public ThreatProtectionViewModel(FeatureListViewModel featureListViewModel,
            FeatureMetricsViewModel countersViewModel,
            IEventFacade eventFacade,
            IDashboardThreatProtectionStateManager dashboardThreatProtectionStateManager,
            IThreatProtectionAvailabilityCheck availabilityCheck)
        {
            _featureListViewModel = featureListViewModel;
            _countersViewModel = countersViewModel;
            _eventFacade = eventFacade;
            _dashboardThreatProtectionStateManager = dashboardThreatProtectionStateManager;
            _availabilityCheck = availabilityCheck;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The child is chosen before the base activation runs.
            await UpdateThreatProtectionActiveItem();
            await base.OnActivateAsync(cancellationToken);
        }

        public async Task TurnOn()
        {
            // The returned task is not awaited, so the deprecation check does not wait for this
            // publish.
            _eventFacade.Publish(new DashboardsThreatProtectionTurnOnClicked()).SafeIgnore();

            // The check runs with CancellationToken.None and cannot be cancelled. When it reports
            // deprecated, only the tab is shown: no analytics event is sent and no features are
            // started.
            if (await _availabilityCheck.IsDeprecated(CancellationToken.None))
            {
                _eventFacade.PublishOnUIThreadAsync(new DisplayThreatProtectionTab()).SafeIgnore();
                return;
            }

            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "threat_protection_turn_on", "dashboard_screen")).SafeIgnore();
            // Refreshing the child after StartAllFeatures lets the card switch to the metrics
            // panel if the feature now reports on.
            await _dashboardThreatProtectionStateManager.StartAllFeatures();
            await UpdateThreatProtectionActiveItem();
        }

        public async Task Manage()
        {
            _eventFacade.Publish(new DashboardsThreatProtectionManageClicked()).SafeIgnore();
            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "threat_protection_manage", "dashboard_screen")).SafeIgnore();
            // Unlike the two publishes above, this tab display is awaited before Manage completes.
            await _eventFacade.PublishOnUIThreadAsync(new DisplayThreatProtectionTab());
        }

        private async Task UpdateThreatProtectionActiveItem()
        {
            // IsFeatureOn true selects the metrics panel (_countersViewModel); false selects the
            // feature list.
            await ActivateItemAsync(IsFeatureOn ? _countersViewModel : _featureListViewModel);
        }

        public async Task Handle(FileProtectionStateChanged notification, CancellationToken cancellationToken)
        {
            await HandleFeatureStates(notification.State);
        }

        public async Task Handle(WebProtectionStateChanged notification, CancellationToken cancellationToken)
        {
            await HandleFeatureStates(notification.State);
        }

        public async Task Handle(VulnerabilityDetectionStateChanged notification, CancellationToken cancellationToken)
        {
            await HandleFeatureStates(notification.State);
        }

        private async Task HandleFeatureStates(ThreatProtectionFeatureState state)
        {
            // IsBusy stays true for any state not listed below. For example,
            // DisabledTemporaryByUser leaves the card busy until a later event arrives with
            // Enabled, Disabled or DisabledTemporaryByTillReenable.
            IsBusy = true;
            var isFeatureOn = await _dashboardThreatProtectionStateManager.IsFeatureOn();

            // IsFeatureOn is set before the child is refreshed, so
            // UpdateThreatProtectionActiveItem reads the value just fetched.
            IsFeatureOn = isFeatureOn;

            switch (state)
            {
                case ThreatProtectionFeatureState.Enabled:
                case ThreatProtectionFeatureState.Disabled:
                case ThreatProtectionFeatureState.DisabledTemporaryByTillReenable:
                    IsBusy = false;
                    break;
            }

            await UpdateThreatProtectionActiveItem();
        }
    }
}
