/*
 * Holds the score banner above the security score page. It shows the current score, marks it
 * completed at exactly 100 and otherwise offers a button that opens the score wizard in a popup.
 * The score is read once from ISecurityScore at construction, then replaced by each
 * SecurityScoreChangedMessage, which also recomputes both flags. StartWizard records a click
 * before opening, while OpenWizard opens without analytics and is also called by
 * SecurityScoreViewModel when the wizard is not completed.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Messages.Popups;
using LorbeRel.Application.Core.ViewModels.SecurityScore.Wizard;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Overview
{
    public class SecurityScoreHeaderViewModel :
        ThemeAwareScreen,
        IHandle<SecurityScoreChangedMessage>
    {
        private readonly ISecurityScore _securityScore;
        private readonly IEventFacade _eventFacade;
        private readonly IBridaLiaAnalytics _analytics;
        public readonly SecurityScoreWizardConductorViewModel _securityScoreWizardConductorViewModel;
        private int _score;
        /// <summary>
        /// Starts true; the constructor overwrites it from the score straight away.
        /// </summary>
        private bool _showWizard = true;
        private bool _scoreIsCompleted;

        public bool SecurityScoreIsCompleted
        {
            get => _scoreIsCompleted;
            set => Set(ref _scoreIsCompleted, value);
        }

        public bool ShowWizardButton
        {
            get => _showWizard;
            set => Set(ref _showWizard, value);
        }

        public int SecurityScore
        {
            get => _score;
            set => Set(ref _score, value);
        }

        public SecurityScoreHeaderViewModel(
            ISecurityScore securityScore,
            IEventFacade eventFacade,
            IBridaLiaAnalytics analytics,
            SecurityScoreWizardConductorViewModel securityScoreWizardConductorViewModel)
        {
            _securityScore = securityScore;
            _eventFacade = eventFacade;
            _analytics = analytics;
            _securityScoreWizardConductorViewModel = securityScoreWizardConductorViewModel;

            // Assigned to the field directly, so no change notification is raised during
            // construction.
            _score = _securityScore.Score;

            SecurityScoreIsCompleted = _securityScore.Score == 100;
            ShowWizardButton = _securityScore.Score != 100;
        }

        public void StartWizard()
        {
            _analytics.ButtonClicked("security_score", "boost_your_score");
            OpenWizard();
        }

        public void OpenWizard()
        {
            // The same injected conductor instance is passed each time the popup is requested.
            _eventFacade.PublishOnUIThreadAsync(new ShowPopupWindowMessage(_securityScoreWizardConductorViewModel, true));
        }

        public async Task HandleAsync(SecurityScoreChangedMessage message, CancellationToken cancellationToken)
        {
            SecurityScore = message.SecurityScore;
            // Only exactly 100 counts as completed: a score of 99 keeps the wizard button visible,
            // and 100 hides it.
            if (SecurityScore == 100)
            {
                SecurityScoreIsCompleted = true;
                ShowWizardButton = false;
            }
            else
            {
                SecurityScoreIsCompleted = false;
                ShowWizardButton = true;
            }

            await Task.CompletedTask;
        }
    }
}
