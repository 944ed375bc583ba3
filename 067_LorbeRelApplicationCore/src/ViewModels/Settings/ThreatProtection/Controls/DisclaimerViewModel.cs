/*
 * Backs the disclaimer shown with activity items: a bindable Closed flag that Close sets and the
 * threat protection page sets back to false when it activates, plus an action that opens the
 * feedback form. ReportAProblem asks the help desk service whether generic feedback can be sent;
 * if not, it requests the adapter-stopped form instead, publishing the request on the UI thread.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.HelpDesk;
using LorbeRel.Core.Messages.Feedback;
using LorbeRel.Core.Models.HelpDesk;
using FeedbackFormTypes = LorbeRel.Core.Models.HelpDesk.FeedbackFormTypes;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.Controls
{
    public class DisclaimerViewModel : PropertyChangedBase
    {
        private readonly IHelpDeskService _helpDeskService;
        private readonly IEventFacade _eventFacade;
        private bool _closed;

        public DisclaimerViewModel(
            IEventFacade eventFacade,
            IHelpDeskService helpDeskService)
        {
            _eventFacade = eventFacade;
            _helpDeskService = helpDeskService;
        }

        public bool Closed
        {
            get => _closed;
            set => Set(ref _closed, value);
        }

        public void Close()
        {
            Closed = true;
        }

        public async Task ReportAProblem()
        {
            FeedbackFormTypes formType = FeedbackFormTypes.Generic;
            
            if (!await _helpDeskService.CanSendFeedback(FeedbackFormTypes.Generic))
            {
                formType = FeedbackFormTypes.AdapterStopped;
            }
                
            await _eventFacade.PublishOnUIThreadAsync(new ShowFeedbackModalMessage(formType));
        }
    }
}
