/*
 * Builds the security score page. It hosts the header, activates every injected security feature
 * view model, and sorts the available ones by their Order into network security and always-on
 * protection lists. Activation logs the screen, publishes FeatureScoreChanged and waits for all
 * feature activations. It then fills both lists, hides the loader and opens the wizard popup if
 * the score wizard has not been completed. Deactivation closes every feature screen, so each one
 * is activated afresh on the next visit.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Resources;
using LorbeRel.Shared;
using IBridaLiaAnalytics = LorbeRel.Core.Interfaces.Analytics.IBridaLiaAnalytics;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Overview
{
    public class SecurityScoreViewModel : Screen, IBreadcrumb
    {
        private readonly ISecurityScore _securityScore;
        /// <summary>
        /// Every entry must derive from Screen, because activation and deactivation cast each one
        /// to Screen; any other implementation throws InvalidCastException.
        /// </summary>
        private readonly ISecurityFeatureViewModel[] _allSecurityFeatures;
        private readonly IBridaLiaAnalytics _analytics;
        private readonly ITranslationProvider _translationProvider;
        private readonly ISecurityScoreWizard _scoreWizard;
        private readonly IEventFacade _eventFacade;
        private ObservableCollection<ISecurityFeatureViewModel> _networkSecurityGroup;
        private ObservableCollection<ISecurityFeatureViewModel> _alwaysOnProtectionGroup;
        private int _score;
        private bool _showNetworkSecurityGroup;
        private bool _showAlwaysOnProtectionGroup;
        private bool _showLoader = true;

        public IBreadcrumb ParentCrumb { get; set; }

        public string Title
        {
            get => TranslationKeys.Sidebar_SecurityScore.GetValue();
            // The setter is a no-op, so the title always comes from the translation key.
            set { }
        }

        public SecurityScoreHeaderViewModel SecurityScoreHeader { get; set; }

        public ObservableCollection<ISecurityFeatureViewModel> NetworkSecurityGroup
        {
            get => _networkSecurityGroup;
            set => Set(ref _networkSecurityGroup, value);
        }

        public ObservableCollection<ISecurityFeatureViewModel> AlwaysOnProtectionGroup
        {
            get => _alwaysOnProtectionGroup;
            set => Set(ref _alwaysOnProtectionGroup, value);
        }

        public bool ShowNetworkSecurityGroup
        {
            get => _showNetworkSecurityGroup;
            set => Set(ref _showNetworkSecurityGroup, value);
        }

        public bool ShowAlwaysOnProtectionGroup
        {
            get => _showAlwaysOnProtectionGroup;
            set => Set(ref _showAlwaysOnProtectionGroup, value);
        }

        public int SecurityScore
        {
            get => _score;
            set => Set(ref _score, value);
        }

        public bool ShowLoader
        {
            get => _showLoader;
            set => Set(ref _showLoader, value);
        }

        public SecurityScoreViewModel(
            SecurityScoreHeaderViewModel securityScoreHeader,
            ISecurityScoreWizard scoreWizard,
            ITranslationProvider translationProvider,
            ISecurityScore securityScore,
            ISecurityFeatureViewModel[] securityFeatures,
            IBridaLiaAnalytics analytics,
            IEventFacade eventFacade)
        {
            _translationProvider = translationProvider;
            _allSecurityFeatures = securityFeatures;
            _securityScore = securityScore;
            _analytics = analytics;
            _eventFacade = eventFacade;
            _score = _securityScore.Score;
            _scoreWizard = scoreWizard;

            SecurityScoreHeader = securityScoreHeader;
            // Ties the header's activation and deactivation to this screen, so the header follows
            // this page's lifecycle.
            securityScoreHeader.ConductWith(this);

            // Re-raises Title on each language change so bindings fetch the newly translated text.
            _translationProvider.ExecuteOnLanguageChanged(() => NotifyOfPropertyChange(nameof(Title)));
        }

        protected override async Task OnActivateAsync(CancellationToken token)
        {
            // Sends the score captured in the constructor.
            _analytics.TabOrScreenShown(string.Empty, "security_score", SecurityScore);

            _eventFacade.Publish(new FeatureScoreChanged()).SafeIgnore();

            // The lists are built only after every feature has finished OnActivateAsync, since
            // FeatureIsAvailable is set there; features that read enablement without awaiting may
            // still be updating.
            await Task.WhenAll(_allSecurityFeatures.Select(async x => await ((Screen)x).ActivateAsync()));

            // Unavailable features are dropped and the rest are sorted by Order; for example,
            // auto-connect (1) comes before the kill switch (2).
            NetworkSecurityGroup = new BindableCollection<ISecurityFeatureViewModel>(
                _allSecurityFeatures.Where(l => l.Group == FeatureGroup.NetworkSecurity &&
                                                 l.FeatureIsAvailable).OrderBy(l => l.Order));

            AlwaysOnProtectionGroup = new BindableCollection<ISecurityFeatureViewModel>(
                _allSecurityFeatures.Where(l => l.Group == FeatureGroup.AlwaysOnProtection &&
                                                 l.FeatureIsAvailable).OrderBy(l => l.Order));

            // Both collections already hold only available features, so each flag is true exactly
            // when its list is non-empty.
            ShowNetworkSecurityGroup = NetworkSecurityGroup.Any(x => x.FeatureIsAvailable);
            ShowAlwaysOnProtectionGroup = AlwaysOnProtectionGroup.Any(x => x.FeatureIsAvailable);

            // Hidden only after both lists are set, so the loader covers the time spent activating
            // features.
            ShowLoader = false;

            if (!_scoreWizard.IsCompleted())
            {
                SecurityScoreHeader.OpenWizard();
            }
        }

        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            // Passing true closes each feature screen rather than only deactivating it.
            await Task.WhenAll(_allSecurityFeatures.Select(async x => await ((Screen)x).DeactivateAsync(true)));
        }
    }
}
