/*
 * Opens the threat-protection feedback form when the user reports a problem, publishing tracking
 * events first.
 */
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Feedback;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection;
using LorbeRel.Core.Models.HelpDesk;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Shared;
using System.Threading.Tasks;
using Caliburn.Micro;
using static LorbeRel.Core.Enums.UIAnalyticItemType;

namespace LorbeRel.Application.ViewModels.ThreatProtection
{
    public class ThreatProtectionReportAProblemViewModel : Screen
    {
        private readonly IEventFacade _eventFacade;

        public ThreatProtectionReportAProblemViewModel(IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
        }

        public async Task OpenFeedbackModal()
        {
            // Published without waiting, with failures ignored. The analytics event is awaited
            // before the feedback modal is requested on the UI thread, so the modal follows it.
            _eventFacade.Publish(new TPShowFeedbackClicked()).SafeIgnore();
            await _eventFacade.Publish(new AnalyticsEvent(UIButton, "report_a_problem", "threat_protection_dashboard"));
            await _eventFacade.PublishOnUIThreadAsync(new ShowFeedbackModal(FeedbackFormTypes.ThreatProtection));
        }
    }
}
