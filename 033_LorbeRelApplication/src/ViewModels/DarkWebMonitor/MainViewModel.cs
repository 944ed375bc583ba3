/*
 * Drives the enable/disable switch of the dark web monitor main screen. It shows the enabled or
 * disabled child view according to a nullable toggle state, which is null while a change is in
 * progress. The toggle is changed in three ways: the user flips the switch, which also publishes
 * journey and analytics events; onboarding sends a message, which changes the feature only when it
 * differs from the manager's current state; and a user-changed event recomputes the toggle from
 * the subscription and the manager.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.Messages.Onboarding;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.DarkWebMonitor;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.DarkWebMonitor;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using LorbeRel.Shared;
using System;
using System.Threading;
using System.Threading.Tasks;
using UIAnalyticItemType = LorbeRel.Core.Enums.UIAnalyticItemType;

namespace LorbeRel.Application.ViewModels.DarkWebMonitor
{
    public class MainViewModel : DarkWebMonitorBaseViewModel,
        LorbeRel.Core.Interfaces.Messaging.IUiEventHandler<DarkWebMonitorUserChanged>,
        LorbeRel.Core.Interfaces.Messaging.IUiEventHandler<OnboardingDarkWebMonitorToggled>
    {
        private readonly DisabledViewModel _disabledViewModel;
        private readonly EnabledViewModel _enabledViewModel;
        private static readonly TimeSpan _cancellationTimeout = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Null means a toggle request is in progress. HostViewModel and this class both treat null
        /// as off when choosing a screen.
        /// </summary>
        private bool? _toggleState = false;

        public MainViewModel(
            ITranslationProvider translationProvider,
            IEventFacade eventFacade,
            IDarkWebMonitorManager darkWebMonitorManager,
            EnabledViewModel enabledViewModel,
            DisabledViewModel disabledViewModel)
            : base(translationProvider, eventFacade, darkWebMonitorManager)
        {
            _enabledViewModel = enabledViewModel;
            _disabledViewModel = disabledViewModel;

            // The disabled view is shown until an event or a toggle selects the enabled one.
            ActiveItem = _disabledViewModel;
            this.EnableActiveItemSynchronization();
        }

        public bool? ToggleState
        {
            get => _toggleState;
            set
            {
                if (Equals(_toggleState, value))
                {
                    return;
                }

                _toggleState = value;
                NotifyOfPropertyChange(nameof(ToggleState));
            }
        }

        public async Task Handle(DarkWebMonitorUserChanged message, CancellationToken cancellationToken)
        {
            using var cts = new CancellationTokenSource(_cancellationTimeout);

            // The && stops early, so the manager is not queried when the subscription is inactive.
            // Otherwise the manager query is limited to five seconds.
            ToggleState = message.IsVpnSubscriptionActive && await DarkWebMonitorManager.IsEnabled(cts.Token);
            await ActivateItemAsync(ToggleState ?? false ? _enabledViewModel : _disabledViewModel, cancellationToken);
        }

        public async Task OnDarkWebMonitorToggled()
        {
            // Clicks that arrive while a previous toggle is still in progress are ignored.
            if (ToggleState is null)
            {
                return;
            }

            var newToggleState = !ToggleState.Value;
            PublishTrackingEvents(newToggleState);
            await ToggleDarkWebMonitor(newToggleState);
        }

        public async Task Handle(OnboardingDarkWebMonitorToggled message, CancellationToken cancellationToken)
        {
            var newToggleState = message.IsEnabled;
            // The manager's current state, not the local toggle, decides whether anything changes.
            // This path publishes no journey or analytics events.
            var oldToggleState = await DarkWebMonitorManager.IsEnabled(cancellationToken);
            if (newToggleState == oldToggleState)
            {
                return;
            }

            await ToggleDarkWebMonitor(message.IsEnabled);
        }

        private async Task ToggleDarkWebMonitor(bool newIsEnabledValue)
        {
            // Null marks the switch as busy for the duration of the manager call.
            ToggleState = null;

            var isSuccess = await DarkWebMonitorManager.TryToggleFeature(newIsEnabledValue);
            // The final state is true only when turning on was requested and succeeded. For
            // example, a failed request to turn on leaves the toggle false and shows the disabled
            // view.
            ToggleState = newIsEnabledValue && isSuccess;

            DarkWebMonitorManager.UpdateAnalyticsContext(ToggleState ?? false).SafeIgnore();
            await ActivateItemAsync(ToggleState ?? false ? _enabledViewModel : _disabledViewModel);
        }

        private void PublishTrackingEvents(bool newIsEnabledValue)
        {
            // The switch expression covers both bool values, so every toggle publishes exactly one
            // journey event.
            EventFacade.PublishAndForget<IUserJourneyEvent>(newIsEnabledValue switch
            {
                false => new DarkWebMonitorToggledOff(),
                true => new DarkWebMonitorToggledOn()
            }, CancellationToken.None);

            EventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Switch, "DWM_switch", "DWM_homeScreen", newIsEnabledValue ? "turn_on" : "turn_off"), CancellationToken.None);
        }
    }
}
