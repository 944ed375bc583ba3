using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.FeedbackForm
{
    /// <summary>Represent Cancel clicked inside Feedback Form</summary>
    public sealed class FeedbackFormCancelClicked : IUserJourneyEvent, INotification
    {
    }
}
