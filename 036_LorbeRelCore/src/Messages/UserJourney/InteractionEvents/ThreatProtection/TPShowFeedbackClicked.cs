/*
 * An empty MediatR user journey event notification; its type is the message.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection
{
    public sealed class TPShowFeedbackClicked : IUserJourneyEvent, INotification
    {
    }
}
