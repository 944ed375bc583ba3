using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.MainScreenTabsAndButtons
{
    /// <summary>Represent click on Threat Protection tab on the Ralrera main screen</summary>
    public sealed class ThreatProtectionTabClicked : IUserJourneyEvent, INotification
    {
    }
}
