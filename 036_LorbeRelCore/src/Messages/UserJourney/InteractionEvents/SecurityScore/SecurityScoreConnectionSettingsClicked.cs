using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.SecurityScore
{
    /// <summary>Represent click on Connection Settings Link on the Security Score Tab on the Ralrera main screen</summary>
    public sealed class SecurityScoreConnectionSettingsClicked : IUserJourneyEvent, INotification
    {
    }
}
