/*
 * Drives the quick-connect page of the security score wizard, which starts a VPN connection and
 * toggles auto-connect. UpdateUI re-reads VPN enablement, the auto-connect enabled and blocked
 * flags, and the current VPN state from the two features. It derives IsHidden and IsBusy from
 * these values and then publishes WizardUpdateUiMessage. UpdateUI runs on activation and on every
 * VPN or auto-connect change message. Connect and ToggleAutoConnect only send requests, so the
 * page shows their outcome only when such a message triggers UpdateUI.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Wizard
{
    public class VpnConnectionWizardViewModel : BaseWizardViewModel,
        IWizardPageViewModel,
        IHandle<VpnConnectionFeatureStateChangedMessage>,
        IHandle<AutoConnectFeatureChangedMessage>
    {
        private readonly IConnectToVPNSecurityFeature _securityFeature;
        private readonly IBridaLiaAnalytics _analytics;
        private readonly IAutoConnectSecurityFeature _autoConnectSecurityFeature;
        private readonly IEventFacade _eventFacade;
        private readonly ISecurityScoreWizard _scoreWizard;

        private bool _featureIsEnabled;
        private bool _isBusy;
        private bool _isHidden;
        private bool _autoConnectIsEnabled;
        private bool _autoConnectIsBlocked;
        private VpnState _currentVpnState;

        public VpnConnectionWizardViewModel(
            IEventFacade eventFacade,
            IConnectToVPNSecurityFeature securityFeature,
            IBridaLiaAnalytics analytics,
            IAutoConnectSecurityFeature autoConnectSecurityFeature,
            ISecurityScoreWizard scoreWizard) : base(eventFacade)
        {
            _securityFeature = securityFeature;
            _analytics = analytics;
            _autoConnectSecurityFeature = autoConnectSecurityFeature;
            _eventFacade = eventFacade;
            _scoreWizard = scoreWizard;
        }

        public override int Order => 1;

        public string PrimaryButtonTextLabel => TranslationKeys.QuickConnect_Start.GetValue();

        public string SecondaryButtonTextLabel => TranslationKeys.SecurityScore_Wizard_EnableAutoconnect.GetValue();
        public VpnState CurrentVpnState
        {
            get => _currentVpnState;
            set => Set(ref _currentVpnState, value);
        }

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

        public bool AutoConnectIsEnabled
        {
            get => _autoConnectIsEnabled;
            set => Set(ref _autoConnectIsEnabled, value);
        }

        public bool AutoConnectIsBlocked
        {
            get => _autoConnectIsBlocked;
            set => Set(ref _autoConnectIsBlocked, value);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The screen-shown event is tagged security_score once the wizard is completed and
            // first_time_user before that.
            _analytics.TabOrScreenShown(_scoreWizard.IsCompleted() ? "security_score" : "first_time_user", "quick_connect_wizard");
            await UpdateUI();
        }

        public async Task Connect()
        {
            IsBusy = true;
            // Publishes a refresh before anything else so wizard controls can pick up the busy
            // flag at once.
            _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUiMessage());

            _analytics.ButtonClicked("quick_connect_wizard", "quick_connect");

            // When the VPN is already connected, connecting or paused, no new connection is
            // started and busy is cleared, with another refresh so the wizard sees it.
            if (CurrentVpnState is VpnState.Connected or VpnState.Connecting or VpnState.Paused)
            {
                IsBusy = false;
                _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUiMessage());
                return;
            }

            IsBusy = true;
            // Set to Connecting before the request, so a repeated Connect during the await returns
            // at the check above.
            CurrentVpnState = VpnState.Connecting;
            // IsBusy is left true here; it is recomputed from the real VPN state when UpdateUI
            // next runs.
            await _securityFeature.Connect("quick_connect_score_wizard");
        }

        public async Task Enable()
        {
            // Behaves the same as Connect, including its analytics and state check.
            await Connect();
        }

        public async Task ToggleAutoConnect()
        {
            // Sends the inverse of the displayed auto-connect state; AutoConnectIsEnabled itself
            // changes only through UpdateUI.
            if (!AutoConnectIsEnabled)
            {
                _analytics.SliderClicked("quick_connect_wizard", "auto_connect", "on");
                await _autoConnectSecurityFeature.ToggleFeatureStatus(true);
            }
            else
            {
                _analytics.SliderClicked("quick_connect_wizard", "auto_connect", "off");
                await _autoConnectSecurityFeature.ToggleFeatureStatus(false);
            }
        }

        public async Task HandleAsync(VpnConnectionFeatureStateChangedMessage message, CancellationToken cancellationToken)
        {
            await UpdateUI();
        }

        public async Task HandleAsync(AutoConnectFeatureChangedMessage message, CancellationToken cancellationToken)
        {
            await UpdateUI();
        }

        private async Task UpdateUI()
        {
            FeatureIsEnabled = await _securityFeature.IsEnabled();
            AutoConnectIsEnabled = await _autoConnectSecurityFeature.IsEnabled();
            AutoConnectIsBlocked = await _autoConnectSecurityFeature.IsBlocked();
            // Hidden only when both are on: for example, VPN enabled with auto-connect off keeps
            // the page visible.
            IsHidden = FeatureIsEnabled && AutoConnectIsEnabled;
            CurrentVpnState = await _securityFeature.GetVpnState();
            // Busy for connecting, connected or paused, which are also the states in which Connect
            // does nothing.
            IsBusy = CurrentVpnState is VpnState.Connecting or VpnState.Connected or VpnState.Paused;
            // Published after every value is set, so wizard listeners see the final state.
            _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUiMessage());
            await Task.CompletedTask;
        }
    }
}
