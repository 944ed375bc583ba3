using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection
{
    /// <summary>
    /// Represent Threat Protection Lite Mode Enable Clicked
    /// </summary>
    public sealed class TPLiteModeEnableClicked : IUserJourneyEvent, INotification
    {
    }
}
