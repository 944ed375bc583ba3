/*
 * User-journey event with no payload; only its type records the interaction.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.SidePanel;

public sealed class ConnectToSearchResultClicked : IUserJourneyEvent
{
    public ConnectToSearchResultClicked()
    {
    }
}
