using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection
{
    /// <summary>
    /// Represent Threat Protection Global Switch Clicked From Security Score Wizard
    /// </summary>
    public sealed class TPGlobalSwitchClicked : IUserJourneyEvent, INotification
    {
    }
}
