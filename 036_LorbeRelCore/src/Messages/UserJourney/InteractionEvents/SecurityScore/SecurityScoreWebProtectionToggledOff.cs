using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.SecurityScore
{
    /// <summary>Represent toggling off Web Protection setting on the Security Score Tab on the Ralrera main screen</summary>
    public sealed class SecurityScoreWebProtectionToggledOff : IUserJourneyEvent, INotification
    {
    }
}
