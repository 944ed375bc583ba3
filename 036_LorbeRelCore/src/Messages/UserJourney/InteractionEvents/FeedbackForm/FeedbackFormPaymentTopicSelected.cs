using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.FeedbackForm
{
    /// <summary>Represent Payment Topic selected inside Feedback Form</summary>
    public sealed class FeedbackFormPaymentTopicSelected : IUserJourneyEvent, INotification
    {
    }
}
