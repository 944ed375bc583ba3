/*
 * User-journey event without state; receivers match on its type alone.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.SidePanel;

public sealed class SidePanelQuickConnectClicked : IUserJourneyEvent
{
    public SidePanelQuickConnectClicked()
    {
    }
}
