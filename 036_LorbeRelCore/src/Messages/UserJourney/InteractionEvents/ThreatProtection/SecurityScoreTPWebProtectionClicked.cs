using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection
{
    /// <summary>
    /// Represent Threat Protection Web Protection Clicked From Risky Website Page
    /// </summary>
    public sealed class SecurityScoreTPWebProtectionClicked : IUserJourneyEvent, INotification
    {
    }
}
