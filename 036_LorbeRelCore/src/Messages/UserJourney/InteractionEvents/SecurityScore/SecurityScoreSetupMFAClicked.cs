using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.SecurityScore
{
    /// <summary>Represent click on Setup MFA link on the Security Score Tab on the Ralrera main screen</summary>
    public sealed class SecurityScoreSetupMFAClicked : IUserJourneyEvent, INotification
    {
    }
}
