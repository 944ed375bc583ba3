/*
 * Switches its single active screen between the security score dashboard and the wizard conductor.
 * On first activation it shows the dashboard if the wizard is already completed; otherwise it
 * publishes a message asking for the wizard's first page. The three navigation handlers do the
 * switching. Both wizard messages activate the same wizard conductor, and the dashboard message
 * first marks the wizard completed, so later first activations go straight to the dashboard.
 */
using SecurityScoreWizardConductorViewModel = LorbeRel.Application.ViewModels.SecurityScore.Wizard.SecurityScoreWizardConductorViewModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.SecurityScore.Overview;
using LorbeRel.Application.Core.ViewModels.SecurityScore.Wizard;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore
{
    public class SecurityScoreConductorViewModel : Conductor<Screen>.Collection.OneActive,
        IHandle<NavigateToDashboardPageMessage>,
        IHandle<NavigateToInitialWizardPageMessage>,
        IHandle<NavigateToWizardMFAPageMessage>
    {
        private readonly SecurityScoreViewModel _securityScoreViewModel;
        private readonly SecurityScoreWizardConductorViewModel _wizardViewModel;
        private readonly ISecurityScoreWizard _scoreWizard;
        private readonly IEventFacade _eventFacade;

        public SecurityScoreConductorViewModel(
            SecurityScoreViewModel securityScoreViewModel,
            ISecurityScoreWizard scoreWizard,
            SecurityScoreWizardConductorViewModel wizardViewModel,
            IEventFacade eventFacade)
        {
            _securityScoreViewModel = securityScoreViewModel;
            _wizardViewModel = wizardViewModel;
            _scoreWizard = scoreWizard;
            _eventFacade = eventFacade;
            // Ties the dashboard's activation and deactivation to this conductor's own lifecycle.
            _securityScoreViewModel.ConductWith(this);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await SetInitialPage(cancellationToken);
            await base.OnActivateAsync(cancellationToken);
        }

        public async Task HandleAsync(NavigateToInitialWizardPageMessage message, CancellationToken cancellationToken)
        {
            await ActivateItemAsync(_wizardViewModel, cancellationToken);
        }

        public async Task HandleAsync(NavigateToWizardMFAPageMessage message, CancellationToken cancellationToken)
        {
            await ActivateItemAsync(_wizardViewModel, cancellationToken);
        }

        public async Task HandleAsync(NavigateToDashboardPageMessage message, CancellationToken cancellationToken)
        {
            // Marking completion before the switch means IsCompleted is already true the next time
            // SetInitialPage runs.
            _scoreWizard.SetCompleted();
            await ActivateItemAsync(_securityScoreViewModel, cancellationToken);
        }

        private async Task SetInitialPage(CancellationToken cancellationToken)
        {
            // Only the first activation picks a page; later activations keep whatever screen was
            // already active.
            if (ActiveItem is null)
            {
                if (_scoreWizard.IsCompleted())
                    await ActivateItemAsync(_securityScoreViewModel, cancellationToken);
                else
                    _ = _eventFacade.PublishOnUIThreadAsync(new NavigateToInitialWizardPageMessage());
            }
        }
    }
}
