using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection
{
    /// <summary>
    /// Represent Threat Protection Close Clicked On Banner
    /// </summary>
    public sealed class TPNotFullyProtectedCloseClicked : IUserJourneyEvent, INotification
    {
    }
}
