using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.MainScreenTabsAndButtons
{
    /// <summary>Represent click on Security Score services tab on the Ralrera main screen</summary>
    public sealed class SecurityScoreTabClicked : IUserJourneyEvent, INotification
    {
    }
}
