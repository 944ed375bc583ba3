/*
 * Wizard page that offers to turn on the internet kill switch once the user confirms a dialog.
 * TurnOn marks the page busy, announces this and asks for confirmation; on cancel it clears busy
 * and announces again. On confirm it logs the click, turns the feature on and publishes
 * InternetKillSwitchFeatureStateChanged. This class handles that same message by refreshing: the
 * refresh reads the feature state, hides the page when the feature is enabled, clears busy and
 * publishes WizardUpdateUiMessage. Activation logs a screen-shown event and performs the same
 * refresh.
 */
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Resources;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.MessageBoxes;
using Caliburn.Micro;
using System.Threading;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Wizard
{
    public class KillSwitchWizardViewModel :
        BaseWizardViewModel,
        IWizardPageViewModel,
        IHandle<InternetKillSwitchFeatureStateChanged>
    {
        private readonly IInternetKillSwitchSecurityFeature _securityFeature;
        private readonly IEventFacade _eventFacade;
        private readonly IMessageBoxesHandler _messageBoxesHandler;
        private readonly IBridaLiaAnalytics _analytics;
        private bool _featureIsEnabled;
        private bool _isBusy;
        private bool _isHidden;

        public KillSwitchWizardViewModel(
            IEventFacade eventFacade,
            IInternetKillSwitchSecurityFeature securityFeature,
            IBridaLiaAnalytics analytics,
            IMessageBoxesHandler messageBoxesHandler
        ) : base(eventFacade)
        {
            _securityFeature = securityFeature;
            _eventFacade = eventFacade;
            _analytics = analytics;
            _messageBoxesHandler = messageBoxesHandler;
        }

        public override int Order => 3;

        public string PrimaryButtonTextLabel => TranslationKeys.SecurityScore_Wizard_EnableKillSwitchButtonLabel.GetValue();

        public string SecondaryButtonTextLabel => TranslationKeys.SecurityScore_Wizard_KillSwitchButton_Not_Now_Label.GetValue();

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
            _analytics.TabOrScreenShown(string.Empty, "internet_kill_switch_wizard");
            await UpdateUI();
        }

        public async Task TurnOn()
        {
            IsBusy = true;
            _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUiMessage());

            // If the dialog is declined, the busy state is undone here, because no state-changed
            // message follows on this path.
            if (!await KillSwitchPreferenceConfirmed())
            {
                IsBusy = false;
                _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUiMessage());
                return;
            }

            // The click is logged only after confirmation, unlike the dark web page, which logs
            // before enabling.
            _analytics.ButtonClicked("internet_kill_switch_wizard", "turn_on_internet_kill_switch");
            await _securityFeature.TurnOn();
            // Busy is not cleared directly on this path; it is cleared when the state-changed
            // message reaches HandleAsync and UpdateUI runs.
            _eventFacade.PublishOnUIThreadAsync(new InternetKillSwitchFeatureStateChanged());
        }

        public async Task Enable()
        {
            await TurnOn();
        }

        /// <summary>
        /// Shows an OK/Cancel dialog with the kill switch header and warning text. A null result
        /// counts as not confirmed, through the ?? false.
        /// </summary>
        private async Task<bool> KillSwitchPreferenceConfirmed()
        {
            return await _messageBoxesHandler.ShowYesCancelDialog(
                  TranslationKeys.KillSwitchHeader.GetValue(),
                  TranslationKeys.KillSwitchWarning.GetValue(),
                  TranslationKeys.General_Ok.GetValue(),
                  TranslationKeys.Cancel.GetValue(),
                  warning: false) ?? false;
        }

        public async Task HandleAsync(InternetKillSwitchFeatureStateChanged message, CancellationToken cancellationToken)
        {
            await UpdateUI();
        }

        private async Task UpdateUI()
        {
            FeatureIsEnabled = await _securityFeature.IsEnabled();
            IsHidden = FeatureIsEnabled;
            IsBusy = false;
            _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUiMessage());
            await Task.CompletedTask;
        }
    }
}
