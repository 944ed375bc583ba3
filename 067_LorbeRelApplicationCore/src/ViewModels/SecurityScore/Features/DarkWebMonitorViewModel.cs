/*
 * Drives the dark web monitor row. Activation reads availability, awaits a status call, then
 * starts reading enablement without waiting for it. DarkWebMonitorThreeState mirrors
 * FeatureIsEnabled but is set to null while a toggle is in flight, and ToggleFeature ignores calls
 * while it is null. The value returns to true or false only when UpdateIsEnabled runs again,
 * either on a BreachScannerFeatureStateChanged message or on the next activation.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.BreachScanner;
using LorbeRel.Core.Messages.SecurityScore;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Features
{
    public class DarkWebMonitorViewModel : Screen, ISecurityFeatureViewModel, IHandle<BreachScannerFeatureStateChanged>
    {
        private readonly IEventFacade _eventFacade;
        private readonly IDarkWebMonitorSecurityFeature _darkWebMonitorSecurityFeature;
        private readonly IBridaLiaAnalytics _analytics;

        private bool _featureIsEnabled;
        private bool _featureIsAvailable;
        /// <summary>
        /// Null means a toggle was requested and the new enabled state has not been read back yet.
        /// </summary>
        private bool? _darkWebMonitorThreeState;

        public DarkWebMonitorViewModel(
            IDarkWebMonitorSecurityFeature darkWebMonitorSecurityFeature,
            IEventFacade eventFacade,
            IBridaLiaAnalytics analytics)
        {
            _darkWebMonitorSecurityFeature = darkWebMonitorSecurityFeature;
            _eventFacade = eventFacade;
            _analytics = analytics;
        }

        public FeatureGroup Group => FeatureGroup.AlwaysOnProtection;
        public int Order => 1;

        public bool FeatureIsAvailable
        {
            get => _featureIsAvailable;
            set => Set(ref _featureIsAvailable, value);
        }

        public bool FeatureIsEnabled
        {
            get => _featureIsEnabled;
            set => Set(ref _featureIsEnabled, value);
        }

        public bool? DarkWebMonitorThreeState
        {
            get => _darkWebMonitorThreeState;
            set => Set(ref _darkWebMonitorThreeState, value);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            FeatureIsAvailable = await _darkWebMonitorSecurityFeature.IsAvailable();
            await _darkWebMonitorSecurityFeature.GetStatus();
            // Discarded rather than awaited, so activation, and with it the Task.WhenAll over
            // features in SecurityScoreViewModel, can finish before FeatureIsEnabled is known.
            _ = UpdateIsEnabled();
        }

        public async Task ToggleFeature()
        {
            bool wasEnabled = false;

            // A null state blocks repeat toggles: a second click before the state is re-read
            // returns here without sending another request.
            if (DarkWebMonitorThreeState == null)
            {
                return;
            }

            wasEnabled = DarkWebMonitorThreeState.Value;
            // Cleared before the awaited request so a bound control can show neither on nor off
            // until the feature reports back.
            DarkWebMonitorThreeState = null;

            if (!wasEnabled)
            {
                _analytics.SliderClicked("security_score", "dwm", "on");
                await _darkWebMonitorSecurityFeature.ToggleFeatureStatus(true);
            }
            else
            {
                _analytics.SliderClicked("security_score", "dwm", "off");
                await _darkWebMonitorSecurityFeature.ToggleFeatureStatus(false);
            }
        }

        public void MoreOptions()
        {
            _analytics.ButtonClicked("security_score", "more_options_dwm");
            _eventFacade.PublishOnUIThreadAsync(new DisplayBreachScannerTabMessage());
        }

        public async Task HandleAsync(BreachScannerFeatureStateChanged message, CancellationToken cancellationToken)
        {
            await UpdateIsEnabled();
        }

        private async Task UpdateIsEnabled()
        {
            FeatureIsEnabled = await _darkWebMonitorSecurityFeature.IsEnabled();
            // Copying the enabled flag ends any pending toggle, because a non-null value lets
            // ToggleFeature act again.
            DarkWebMonitorThreeState = FeatureIsEnabled;
        }
    }
}
