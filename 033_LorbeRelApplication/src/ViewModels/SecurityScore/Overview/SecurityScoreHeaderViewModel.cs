/*
 * Drives the header of the security score screen: the current score, a completed flag, and a
 * button that opens the score wizard as a modal dialog. The score is read from ISecurityScore at
 * construction and then kept current by SecurityScoreChanged messages. A score of exactly 100 is
 * the only completion case, and the completed flag and button visibility always take opposite
 * values from that test. The same injected wizard conductor is shown every time, either by the
 * user's button through StartWizard or directly through OpenWizard.
 */
#nullable enable
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.SecurityScore.Wizard;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.SecurityScore;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Shared;
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.SecurityScore.Overview
{
    public class SecurityScoreHeaderViewModel : Screen,
        IUiEventHandler<SecurityScoreChanged>,
        INotificationHandler<SecurityScoreChanged>
    {
        private readonly ISecurityScore _securityScore;
        private readonly IEventFacade _eventFacade;
        /// <summary>
        /// The same conductor instance is passed to the dialog service on every OpenWizard call.
        /// </summary>
        public readonly SecurityScoreWizardConductorViewModel _securityScoreWizardConductorViewModel;
        private readonly IDialogService _dialogService;
        private bool _secuityScoreIsCompleted;
        /// <summary>
        /// Starts true, but the constructor sets it again from the score.
        /// </summary>
        private bool _showWizardButton = true;
        private int _securityScoreValue;

        public bool SecurityScoreIsCompleted
        {
            get => _secuityScoreIsCompleted;
            set
            {
                if (_secuityScoreIsCompleted == value)
                {
                    return;
                }

                _secuityScoreIsCompleted = value;
                NotifyOfPropertyChange(nameof(SecurityScoreIsCompleted));
            }
        }
        public bool ShowWizardButton
        {
            get => _showWizardButton;
            set
            {
                if (_showWizardButton == value)
                {
                    return;
                }

                _showWizardButton = value;
                NotifyOfPropertyChange(nameof(ShowWizardButton));
            }
        }

        public int SecurityScore
        {
            get => _securityScoreValue;
            set
            {
                if (_securityScoreValue == value)
                {
                    return;
                }

                _securityScoreValue = value;
                NotifyOfPropertyChange(nameof(SecurityScore));
            }
        }

        public SecurityScoreHeaderViewModel(
            ISecurityScore securityScore,
            IEventFacade eventFacade,
            SecurityScoreWizardConductorViewModel securityScoreWizardConductorViewModel,
            IDialogService dialogService)
        {
            _securityScore = securityScore;
            _eventFacade = eventFacade;
            _securityScoreWizardConductorViewModel = securityScoreWizardConductorViewModel;
            _dialogService = dialogService;
            // Each flag is derived from Score; for example, 100 gives completed true and no
            // button, while 85 gives completed false and a visible button.
            SecurityScore = _securityScore.Score;
            SecurityScoreIsCompleted = _securityScore.Score == 100;
            ShowWizardButton = _securityScore.Score != 100;
        }

        /// <summary>
        /// The user-facing entry point, which publishes the wizard-click and "boost_your_score"
        /// analytics events before opening the wizard. Calling OpenWizard directly publishes
        /// neither event.
        /// </summary>
        public async Task StartWizard()
        {
            _eventFacade.Publish(new OpenSecurityScoreWizardClicked()).SafeIgnore();
            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Click, "boost_your_score", "security_score")).SafeIgnore();
            await OpenWizard();
        }

        public async Task OpenWizard()
        {
            // Awaited, so callers that await this method resume only once the modal task
            // completes.
            await _dialogService.ShowModal(_securityScoreWizardConductorViewModel);
        }

        public async Task Handle(SecurityScoreChanged message, CancellationToken cancellationToken)
        {
            // The message score replaces the stored value, and both flags are recomputed with the
            // same 100 rule used in the constructor.
            SecurityScore = message.SecurityScore;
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
