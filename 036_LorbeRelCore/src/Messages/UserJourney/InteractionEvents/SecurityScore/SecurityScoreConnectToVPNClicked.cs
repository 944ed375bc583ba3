using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.SecurityScore
{
    /// <summary>Represent click on Connect To VPN button on the Security Score Tab on the Ralrera main screen</summary>
    public sealed class SecurityScoreConnectToVPNClicked : IUserJourneyEvent, INotification
    {
    }
}
