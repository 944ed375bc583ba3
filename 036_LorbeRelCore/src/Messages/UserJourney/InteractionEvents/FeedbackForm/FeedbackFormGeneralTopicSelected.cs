using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.FeedbackForm
{
    /// <summary>Represent General Topic selected inside Feedback Form</summary>
    public sealed class FeedbackFormGeneralTopicSelected : IUserJourneyEvent, INotification
    {
    }
}
