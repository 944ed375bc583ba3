/*
 * Wizard page that offers to turn on the dark web monitor. Activation logs a screen-shown
 * analytics event and then refreshes from the feature's state. Enabling marks the page busy,
 * announces a wizard UI update, enables the feature and refreshes again. Each refresh reads
 * whether the feature is on, hides the page once it is, clears the busy flag and publishes
 * WizardUpdateUiMessage so the wizard can redraw. A BreachScannerFeatureStateChanged message
 * triggers the same refresh.
 */
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Resources;
using System.Threading.Tasks;
using Caliburn.Micro;
using System.Threading;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Wizard
{
    public class DarkWebMonitorWizardViewModel :
        BaseWizardViewModel,
        IWizardPageViewModel,
        IHandle<BreachScannerFeatureStateChanged>
    {
        private readonly IDarkWebMonitorSecurityFeature _darkWebMonitorSecurityFeature;
        private readonly IBridaLiaAnalytics _analytics;
        private readonly IEventFacade _eventFacade;
        private bool _featureIsEnabled;
        private bool _isBusy;
        private bool _isHidden;

        public DarkWebMonitorWizardViewModel(
            IEventFacade eventFacade,
            IDarkWebMonitorSecurityFeature darkWebMonitorSecurityFeature,
            IBridaLiaAnalytics analytics
            ) : base(eventFacade)
        {
            _darkWebMonitorSecurityFeature = darkWebMonitorSecurityFeature;
            _analytics = analytics;
            _eventFacade = eventFacade;
        }

        /// <summary>
        /// Fixed position value for this page; the kill switch page returns 3.
        /// </summary>
        public override int Order => 5;

        public string PrimaryButtonTextLabel => TranslationKeys.SecurityScore_Wizard_EnableDWMButtonLabel.GetValue();
        public string SecondaryButtonTextLabel => TranslationKeys.SecurityScore_Wizard_DWMButton_Not_Now_Label.GetValue();

        public bool FeatureIsEnabled
        {
            get => _featureIsEnabled;
            set => Set(ref _featureIsEnabled, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => Set(ref _isBusy, value);
        }

        public bool IsHidden
        {
            get => _isHidden;
            set => Set(ref _isHidden, value);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            _analytics.TabOrScreenShown(string.Empty, "dwm_wizard");
            await UpdateUI();
        }

        public override async Task<bool> FeatureIsAvailable()
        {
            return await _darkWebMonitorSecurityFeature.IsAvailable();
        }

        public async Task EnableDarkWebMonitor()
        {
            _analytics.ButtonClicked("dwm_wizard", "turn_on_dwm");
            IsBusy = true;
            // The busy state is announced before the enable call is awaited, so the wizard can
            // show progress while it runs; the publish itself is not awaited.
            _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUiMessage());
            await _darkWebMonitorSecurityFeature.EnableDarkWebMonitor();
            await UpdateUI();
        }

        /// <summary>
        /// Delegates to EnableDarkWebMonitor, so both entry points log the same click event.
        /// </summary>
        public async Task Enable()
        {
            await EnableDarkWebMonitor();
        }

        public async Task HandleAsync(BreachScannerFeatureStateChanged message, CancellationToken cancellationToken)
        {
            await UpdateUI();
        }

        public async Task UpdateUI()
        {
            FeatureIsEnabled = await _darkWebMonitorSecurityFeature.IsEnabled();
            // A page whose feature is already on is hidden. IsBusy is cleared on every refresh,
            // which ends the busy state set by EnableDarkWebMonitor.
            IsHidden = FeatureIsEnabled;
            IsBusy = false;
            _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUiMessage());
            await Task.CompletedTask;
        }
    }
}
