/*
 * Represents the threat protection entry of the security score, first (order 0) in the always-on
 * protection group. It keeps two views of one state: FeatureIsEnabled for the button path, and a
 * nullable ThreatProtectionThreeState for the switch, where null means a toggle is in flight.
 * Activation and every ThreatProtectionStateChangeMessage re-read the enabled state from the
 * feature and copy it into both. ToggleFeature and TurnOn change the state, and MoreOptions asks
 * for the threat protection tab to be shown.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Features
{
    public class ThreatProtectionScoreViewModel : Screen, ISecurityFeatureViewModel, IHandle<ThreatProtectionStateChangeMessage>
    {
        private readonly IEventFacade _eventFacade;
        private readonly IThreatProtectionSecurityFeature _securityFeature;
        private readonly IBridaLiaAnalytics _analytics;

        private bool _featureIsEnabled;
        private bool _featureIsAvailable;
        /// <summary>
        /// Null while a toggle request is pending, otherwise the last known on/off state.
        /// </summary>
        private bool? _threatProtectionThreeState;

        public ThreatProtectionScoreViewModel(IEventFacade eventFacade, IThreatProtectionSecurityFeature securityFeature, IBridaLiaAnalytics analytics)
        {
            _eventFacade = eventFacade;
            _securityFeature = securityFeature;
            _analytics = analytics;
        }

        public FeatureGroup Group => FeatureGroup.AlwaysOnProtection;

        public int Order => 0;
        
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

        public bool? ThreatProtectionThreeState
        {
            get => _threatProtectionThreeState;
            set => Set(ref _threatProtectionThreeState, value);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            FeatureIsAvailable = await _securityFeature.IsAvailable();
            UpdateFeatureIsEnabled();
        }

        public async Task ToggleFeature()
        {
            // A null state means a toggle is still running, so the click is dropped.
            if (ThreatProtectionThreeState == null) return;
            bool switchState = ThreatProtectionThreeState.Value;
            // Clearing to null before the await blocks re-entry and leaves the switch in its
            // third, undecided state meanwhile.
            ThreatProtectionThreeState = null;
            if (switchState == false)
            {
                _analytics.SliderClicked("security_score", "threat_protection", "on");
                bool featureIsEnabled = await _securityFeature.TurnOn();
                // After turning on, the switch takes the result of TurnOn; for example, if it
                // returns false the switch goes back to off.
                ThreatProtectionThreeState = featureIsEnabled;
            }
            else
            {
                _analytics.SliderClicked("security_score", "threat_protection", "off");
                // Turning off leaves the switch at null here; it gets a value again only from
                // UpdateFeatureIsEnabled, on activation or on a state change message.
                await _securityFeature.TurnOff();
            }
        }
        
        public async Task TurnOn()
        {
            _analytics.ButtonClicked("security_score", "threat_protection");
            // The button path sets FeatureIsEnabled only; the switch state follows on the next
            // re-read.
            FeatureIsEnabled = await _securityFeature.TurnOn();
        }

        public void MoreOptions()
        {
            _analytics.ButtonClicked("security_score", "more_options_threat_protection");
            _eventFacade.PublishOnUIThreadAsync(new DisplayThreatProtectionTabMessage(), nameof(MoreOptions));
        }

        public async Task HandleAsync(ThreatProtectionStateChangeMessage message, CancellationToken cancellationToken)
        {
            UpdateFeatureIsEnabled();
            await Task.CompletedTask;
        }

        private async Task UpdateFeatureIsEnabled()
        {
            FeatureIsEnabled = await _securityFeature.IsEnabled();
            // Both properties come from one read, so the switch and the enabled flag agree.
            ThreatProtectionThreeState = FeatureIsEnabled;
        }
    }
}
