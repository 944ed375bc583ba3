/*
 * Sidebar tab view model for the security score. It owns a dashboard screen whose lifecycle is
 * bound to its own, and it shows the current score plus two display flags derived from it. The
 * score is set once when the tab initializes and again on each SecurityScoreChanged message. The
 * tab is marked available only when the feature config enables the security score and the current
 * user has an active VPN subscription. Navigation is handed on to the dashboard.
 */
using SecurityScoreDashboardViewModel = LorbeRel.Application.ViewModels.SecurityScore.SecurityScoreDashboardViewModel;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Models.Users;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.ViewModels.Shell;
using LorbeRel.Resources;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore
{
    public class SecurityScoreContainerViewModel : Screen, IMainScreenTab, IHandle<SecurityScoreChanged>
    {
        private readonly IFeatureConfigFacade _featureConfig;
        private readonly ISecurityScore _securityScore;
        private readonly CurrentUser _currentUser;
        private bool _available;
        private string _automationId;
        private int _score;
        private bool _scoreIsSingleDigit;
        private bool _scoreIsCompleted;
        private IconTypes _iconType;
        private State _state;

        public Screen Conductor { get; }

        public int Weight { get; set; } = 1;

        public SecurityScoreContainerViewModel(SecurityScoreDashboardViewModel dashboardConductor,
            IFeatureConfigFacade featureConfig, ISecurityScore securityScore, CurrentUser currentUser)
        {
            Conductor = dashboardConductor;
            _featureConfig = featureConfig;
            _securityScore = securityScore;
            _currentUser = currentUser;
            AutomationId = "SecurityScoreMenuItem";
            
            // Caliburn.Micro's ConductWith ties the dashboard's activation and deactivation to
            // this tab's, so the dashboard opens and closes with the tab.
            Conductor.ConductWith(this);
        }

        public bool IsButton => false;

        public int SecurityScore
        {
            get => _score;
            set => Set(ref _score, value);
        }

        public bool SecurityScoreIsSingleDigit
        {
            get => _scoreIsSingleDigit;
            set => Set(ref _scoreIsSingleDigit, value);
        }

        public bool SecurityScoreIsCompleted
        {
            get => _scoreIsCompleted;
            set => Set(ref _scoreIsCompleted, value);
        }

        public IconTypes IconType
        {
            get => _iconType;
            set => Set(ref _iconType, value);
        }

        public State State
        {
            get => _state;
            set => Set(ref _state, value);
        }

        public string ToolTipText => TranslationKeys.Sidebar_SecurityScore_Tooltip.GetValue();

        public async Task HandleAsync(SecurityScoreChanged message, CancellationToken cancellationToken)
        {
            SecurityScoreSetup(message.SecurityScore);
            
            await Task.CompletedTask;
        }

        public bool Available
        {
            get => _available;
            set => Set(ref _available, value);
        }

        public string AutomationId
        {
            get => _automationId;
            set => Set(ref _automationId, value);
        }

        public Dock Docking => Dock.Bottom;

        public async Task OnTabInitializingAsync()
        {
            // The cached score is applied before the feature-config call is awaited, so the tab
            // has a number while availability is still pending.
            SecurityScoreSetup(_securityScore.Score);
            var isAvailable = await _featureConfig.IsSecurityScoreEnabled();
            // Both conditions must hold: an enabled feature with a lapsed subscription still
            // leaves the tab unavailable.
            Available = isAvailable && _currentUser.User().IsVpnSubscriptionActive();
        }

        /// <summary>
        /// The dashboard's navigation: back to the score page, the root of its breadcrumbs.
        /// </summary>
        public Task OnNavigationRequested()
        {
            return ((IMainScreenTab)Conductor).OnNavigationRequested();
        }

        /// <summary>
        /// Derives the display flags from a score. For 7, single-digit is true and completed is
        /// false; for 100 or more, completed is true; any value from 10 to 99 sets neither flag. A
        /// negative score also counts as single-digit, and the icon is the same for every score.
        /// </summary>
        private void SecurityScoreSetup(int score)
        {
            SecurityScore = score;
            SecurityScoreIsSingleDigit = score < 10;
            SecurityScoreIsCompleted = score >= 100;
            IconType = IconTypes.Arrows_Arrow_Right;
        }
    }
}
