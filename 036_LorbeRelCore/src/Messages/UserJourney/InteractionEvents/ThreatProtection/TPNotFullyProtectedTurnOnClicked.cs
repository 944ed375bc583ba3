using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection
{
    /// <summary>
    /// Represent Threat Protection Turn On Clicked On Banner
    /// </summary>
    public sealed class TPNotFullyProtectedTurnOnClicked : IUserJourneyEvent, INotification
    {
    }
}
