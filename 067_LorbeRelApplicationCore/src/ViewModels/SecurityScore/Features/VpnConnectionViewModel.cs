/*
 * Represents the quick VPN connection entry of the security score, first in the network security
 * group. Activation and each VpnConnectionFeatureStateChangedMessage read the enabled flag and the
 * current VPN state from the feature, and the state decides whether the connect button can be
 * pressed. Connect disables the button, logs the click and asks the feature to connect with a
 * fixed source tag.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.UserInterface.Navigation;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Features
{
    public class VpnConnectionViewModel : Screen, ISecurityFeatureViewModel, IHandle<VpnConnectionFeatureStateChangedMessage>
    {
        private readonly IConnectToVPNSecurityFeature _securityFeature;
        private readonly IBridaLiaAnalytics _analytics;

        private bool _featureIsEnabled;
        private bool _featureIsAvailable;
        private bool _buttonIsClickable;
  
        public VpnConnectionViewModel(IConnectToVPNSecurityFeature securityFeature, IBridaLiaAnalytics analytics)
        {
            _securityFeature = securityFeature;
            _analytics = analytics;
        }

        public FeatureGroup Group => FeatureGroup.NetworkSecurity;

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

        public bool ButtonIsClickable
        {
            get => _buttonIsClickable;
            set => Set(ref _buttonIsClickable, value);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            FeatureIsAvailable = await _securityFeature.IsAvailable();
            await UpdateUI();
        }

        public async Task Connect()
        {
            // The button is re-enabled only by UpdateButton, when a later state read finds a state
            // other than Connected.
            ButtonIsClickable = false; // prevent double-clicking the quick connect
            _analytics.ButtonClicked("security_score", "quick_connect");
            await _securityFeature.Connect("quick_connect_score_matrix");
        }

        public async Task HandleAsync(VpnConnectionFeatureStateChangedMessage message, CancellationToken cancellationToken)
        {
            await UpdateUI();
        }

        private async Task UpdateUI()
        {
            // The enabled flag and the button state are read from the feature independently of
            // each other.
            UpdateIsEnabled();
            UpdateButton();
            await Task.CompletedTask;
        }

        private async Task UpdateIsEnabled()
        {
            FeatureIsEnabled = await _securityFeature.IsEnabled();
        }
        
        private async Task UpdateButton()
        {
            var vpnState = await _securityFeature.GetVpnState();
            // Only a Connected state makes the button unclickable; Disconnected and every other
            // state leave it clickable.
            switch (vpnState)
            {
                case LorbeRel.Core.Models.Vpn.VpnState.Disconnected:
                    ButtonIsClickable = true;
                    break;

                case LorbeRel.Core.Models.Vpn.VpnState.Connected:
                    ButtonIsClickable = false;
                    break;
                    
                default:
                    ButtonIsClickable = true;
                    break;
            }
        }
    }
}
