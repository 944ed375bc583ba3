using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.MainScreenTabsAndButtons
{
    /// <summary>Represent click on Dark Web Monitor Leaks Tab on the Ralrera main screen</summary>
    public sealed class SecurityScoreDarkWebMonitorTabClicked : IUserJourneyEvent, INotification
    {
    }
}
