/*
 * Wizard page offering a VPN quick connect, whose Enable action starts a connection through the
 * injected security feature, tagged with a source string. Feature and auto-connect state changes
 * arrive as UI events and are stored. Each one then leads into UpdateUI, which reads again whether
 * the feature is on, sets IsHidden and publishes WizardUpdateUi so the conductor refreshes its
 * buttons.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.SecurityScore.Wizard;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Application.Core.ViewModels.SecurityScore;
using IWizardPageViewModel = LorbeRel.Application.Core.ViewModels.SecurityScore.IWizardPageViewModel;

namespace LorbeRel.Application.ViewModels.SecurityScore.Wizard
{
    public class VpnConnectionWizardViewModel : BaseWizardViewModel, IWizardPageViewModel,
        IUiEventHandler<AutoConnectFeatureChanged>,
        IUiEventHandler<VpnConnectionFeatureStateChanged>
    {
        private readonly IConnectToVPNSecurityFeature _securityFeature;
        private readonly IEventFacade _eventFacade;
        private readonly ISecurityScoreWizard _scoreWizard;

        private bool _featureIsEnabled;
        private bool _isBusy;
        private bool _isHidden;
        private bool _autoConnectIsEnabled;
        private bool _autoConnectIsBlocked;

        public VpnConnectionWizardViewModel(
            IEventFacade eventFacade,
            IConnectToVPNSecurityFeature securityFeature,
            ISecurityScoreWizard scoreWizard)
        {
            _securityFeature = securityFeature;
            _eventFacade = eventFacade;
            _scoreWizard = scoreWizard;
        }

        /// <summary>
        /// Sort key the conductor uses to place this page among the other wizard pages.
        /// </summary>
        public override int Order => 1;

        /// <summary>
        /// Shown on the conductor's primary button while the feature is off.
        /// </summary>
        public string PrimaryButtonTextLabel => TranslationKeys.QuickConnectButtonConnect.GetValue();

        /// <summary>
        /// Shown on the conductor's secondary button once the feature is on.
        /// </summary>
        public string SecondaryButtonTextLabel => TranslationKeys.ButtonSkipStep.GetValue();

        public bool FeatureIsEnabled
        {
            get => _featureIsEnabled;
            set
            {
                if (_featureIsEnabled == value)
                {
                    return;
                }

                _featureIsEnabled = value;
                NotifyOfPropertyChange(nameof(FeatureIsEnabled));
            }
        }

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

        /// <summary>
        /// The conductor reads this only when it activates, so a change here takes effect the next
        /// time the wizard opens.
        /// </summary>
        public bool IsHidden
        {
            get => _isHidden;
            set
            {
                if (_isHidden == value)
                {
                    return;
                }

                _isHidden = value;
                NotifyOfPropertyChange(nameof(IsHidden));
            }
        }

        public bool AutoConnectIsEnabled
        {
            get => _autoConnectIsEnabled;
            set
            {
                if (_autoConnectIsEnabled == value)
                {
                    return;
                }

                _autoConnectIsEnabled = value;
                NotifyOfPropertyChange(nameof(AutoConnectIsEnabled));
            }
        }

        public bool AutoConnectIsBlocked
        {
            get => _autoConnectIsBlocked;
            set
            {
                if (_autoConnectIsBlocked == value)
                {
                    return;
                }

                _autoConnectIsBlocked = value;
                NotifyOfPropertyChange(nameof(AutoConnectIsBlocked));
            }
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The analytics context tells a wizard that is already completed apart from one shown
            // to a first-time user.
            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Screen, "quick_connect_wizard", _scoreWizard.IsCompleted() ? "security_score" : "first_time_user"), cancellationToken).SafeIgnore();
            await UpdateUI();
        }

        public async Task Connect()
        {
            _eventFacade.Publish(new SecurityScoreWizardQuickConnectClicked()).SafeIgnore();
            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "quick_connect", "quick_connect_wizard")).SafeIgnore();
            // The string passed marks the wizard as the origin of the connection request.
            await _securityFeature.Connect("quick_connect_score_wizard");
        }

        /// <summary>
        /// The conductor's PrimaryAction calls this while the feature is off.
        /// </summary>
        public async Task Enable()
        {
            await Connect();
        }

        public async Task Handle(VpnConnectionFeatureStateChanged message, CancellationToken cancellationToken)
        {
            // The busy flag is taken from the message; the conductor reads it through its own
            // IsBusy after WizardUpdateUi.
            IsBusy = message.IsBusy;
            await UpdateUI();
        }

        public async Task Handle(AutoConnectFeatureChanged message, CancellationToken cancellationToken)
        {
            AutoConnectIsEnabled = message.Enabled;
            AutoConnectIsBlocked = message.Blocked;
            await UpdateUI();
        }

        private async Task UpdateUI()
        {
            // The enabled state is queried fresh from the security feature rather than taken from
            // the triggering message.
            FeatureIsEnabled = await _securityFeature.IsEnabled();
            // AutoConnectIsEnabled is the one the last auto-connect change carried.
            IsHidden = FeatureIsEnabled && AutoConnectIsEnabled;
            // Notifies the conductor, whose WizardUpdateUi handler recomputes the button labels
            // from this page's new state; the page hides once it is connected with auto-connect
            // on.
            _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUi()).SafeIgnore();
            await Task.CompletedTask;
        }
    }
}
