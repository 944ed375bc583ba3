using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection
{
    /// <summary>
    /// Represent Threat Protection File Protection Clicked From Risky Apps Page
    /// </summary>
    public sealed class SecurityScoreTPFileProtectionClicked : IUserJourneyEvent, INotification
    {
    }
}
