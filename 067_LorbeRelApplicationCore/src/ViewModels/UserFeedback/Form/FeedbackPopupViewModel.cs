/*
 * Popup view-model that keeps the UI element it is placed against and lets the user pick a
 * feedback form type. OpenModal asks the help-desk service whether that form can be sent and
 * substitutes the Error form when it cannot. It then publishes ShowFeedbackModalMessage and closes
 * itself. Close publishes CloseFeedbackPopupMessage so the owning conductor removes the popup, and
 * it clears the locally held active flag.
 */
using Caliburn.Micro;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.HelpDesk;
using LorbeRel.Core.Messages.Feedback;
using LorbeRel.Core.Models.HelpDesk;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using ILog = LorbeRel.Logging.Abstractions.ILog;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.UserFeedback.Form
{
    public class FeedbackPopupViewModel : Screen
    {
        private object _popupPlacementTarget;
        private readonly IEventFacade _eventFacade;
        private readonly IHelpDeskService _helpDeskService;
        private bool _isActive;

        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public object PopupPlacementTarget
        {
            get => _popupPlacementTarget;
            set => Set(ref _popupPlacementTarget, value);
        }

        /// <summary>
        /// IsActive reads this class's own field instead of the conductor lifecycle state. The
        /// popup therefore reports active from construction until Close is called.
        /// </summary>
        public override bool IsActive => _isActive;

        public FeedbackPopupViewModel(object target, IEventFacade eventFacade, IHelpDeskService helpDeskService)
        {
            _popupPlacementTarget = target;
            _eventFacade = eventFacade;
            _helpDeskService = helpDeskService;
            // Set with an explicit property name raises change notification for IsActive, even
            // though the override has no setter.
            Set(ref _isActive, true, nameof(IsActive));
        }

        public void Close()
        {
            // The publish is not awaited, so _isActive becomes false before the message is
            // handled.
            _eventFacade.PublishOnUIThreadAsync(new CloseFeedbackPopupMessage());
            Set(ref _isActive, false, nameof(IsActive));
        }

        public async void OpenModal(FeedbackFormTypes type)
        {
            // Only LorbeRelCoreException is caught here; either way the popup closes.
            try
            {
                // If the service reports that the requested form type cannot be sent, the Error
                // form is opened instead.
                var isAvailable = await _helpDeskService.CanSendFeedback(type);
                if (!isAvailable)
                {
                    type = FeedbackFormTypes.Error;
                }

                _log.Info($"Opening {type} modal");

                await _eventFacade.PublishOnUIThreadAsync(new ShowFeedbackModalMessage(type));

                Close();
            }
            catch (LorbeRelCoreException ex)
            {
                _log.Error("Failed to open feedback form.", ex);
                Close();
            }
        }
    }
}
