/*
 * Backs the wizard page that turns on the auto-connect security feature. On activation it logs a
 * screen-shown event and reads the feature state. TurnOn logs the click and asks the feature to
 * switch on, but it does not refresh the page itself. That refresh is left to the
 * AutoConnectFeatureChangedMessage handler, which re-reads the state.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Wizard
{
    public class AutoConnectWizardViewModel : BaseWizardViewModel, IWizardPageViewModel, Caliburn.Micro.IHandle<AutoConnectFeatureChangedMessage>
    {
        private bool _featureIsEnabled;
        private bool _buttonEnabled;
        private readonly IAutoConnectSecurityFeature _autoConnectSecurityFeature;
        private readonly IBridaLiaAnalytics _analytics;

        public AutoConnectWizardViewModel(
            IEventFacade eventFacade,
            IAutoConnectSecurityFeature autoConnectSecurityFeature,
            IBridaLiaAnalytics analytics) : base(eventFacade)
        {
            _autoConnectSecurityFeature = autoConnectSecurityFeature;
            _analytics = analytics;
        }

        public override int Order => 2;

        public bool FeatureIsEnabled
        {
            get => _featureIsEnabled;
            set => Set(ref _featureIsEnabled, value);
        }

        public bool ButtonEnabled
        {
            get => _buttonEnabled;
            set => Set(ref _buttonEnabled, value);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            _analytics.TabOrScreenShown(string.Empty, "auto_connect_wizard");
            await UpdateUI();
        }

        public async Task TurnOn()
        {
            _analytics.ButtonClicked("security_score_wizard", "auto_connect");
            // The page's properties are not touched here; they change only when a feature-changed
            // message arrives.
            await _autoConnectSecurityFeature.TurnOn();
        }
        
        /// <summary>
        /// Both properties come from a single read, so they always stay opposite. An enabled
        /// feature gives FeatureIsEnabled true and ButtonEnabled false, which disables a second
        /// turn-on.
        /// </summary>
        private async Task UpdateUI()
        {
            var isEnabled = await _autoConnectSecurityFeature.IsEnabled();
            FeatureIsEnabled = isEnabled;
            ButtonEnabled = !isEnabled;
        }

        /// <summary>
        /// Every feature-changed message re-reads the state, whatever the message contains.
        /// </summary>
        public Task HandleAsync(AutoConnectFeatureChangedMessage message, CancellationToken cancellationToken) => UpdateUI();
    }
}
