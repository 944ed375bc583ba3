/*
 * Represents the multi-factor authentication entry of the security score, placed in the always-on
 * protection group at position 2. On activation it loads whether the feature is available and asks
 * for a fresh MFA status. The enabled flag is set only when an MFAFeatureStateChangedMessage
 * arrives, never read directly. OpenMFALink records the click, requests another status refresh and
 * opens the page for choosing an MFA type.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Features
{
    public class MFAFeatureViewModel : Screen, ISecurityFeatureViewModel, IHandle<MFAFeatureStateChangedMessage>
    {
        private readonly IMFASecurityFeature _mfaSecurityFeature;
        private readonly IBridaLiaAnalytics _analytics;

        private bool _featureIsEnabled;
        private bool _featureIsAvailable;
        
        public MFAFeatureViewModel(IMFASecurityFeature mfaSecurityFeature, IBridaLiaAnalytics analytics)
        {
            _mfaSecurityFeature = mfaSecurityFeature;
            _analytics = analytics;
        }

        public FeatureGroup Group => FeatureGroup.AlwaysOnProtection;

        public int Order => 2;
        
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

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            FeatureIsAvailable = await _mfaSecurityFeature.IsAvailable();
            // The refresh request is not awaited; its outcome reaches this view model later as the
            // message handled below.
            _mfaSecurityFeature.AskToRefreshMFAStatus();
        }

        public async Task HandleAsync(MFAFeatureStateChangedMessage message, CancellationToken cancellationToken)
        {
            // The message is the only source of FeatureIsEnabled, so it stays false until the
            // first status message arrives.
            FeatureIsEnabled = message.IsEnabled;
            await Task.CompletedTask;
        }

        public async Task OpenMFALink()
        { 
            _analytics.HyperlinkClicked("security_score", "mfa", "Set up");
            _mfaSecurityFeature.AskToRefreshMFAStatus();
            _mfaSecurityFeature.OpenMFALink(MFADeepLinkType.SelectMFATypePageType);
            // The returned task completes only after a further second has passed.
            await Task.Delay(1000);
        }
    }
}
