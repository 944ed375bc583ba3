/*
 * An empty MediatR notification marked as a user journey event; type alone identifies it.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection.FileProtection
{
    public sealed class FileDetailsCopyFileOriginTextClicked : IUserJourneyEvent, INotification
    {
    }
}
