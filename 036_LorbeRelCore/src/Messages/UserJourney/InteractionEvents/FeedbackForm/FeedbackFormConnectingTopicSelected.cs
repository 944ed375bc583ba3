using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.FeedbackForm
{
    /// <summary>Represent Connecting Topic selected inside Feedback Form</summary>
    public sealed class FeedbackFormConnectingTopicSelected : IUserJourneyEvent, INotification
    {
    }
}
