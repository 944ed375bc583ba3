using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.SecurityScore
{
    /// <summary>Represent toggling on Dark Web Monitor setting on the Security Score Tab on the Ralrera main screen</summary>
    public sealed class SecurityScoreDarkWebMonitorToggledOn : IUserJourneyEvent, INotification
    {
    }
}
