/*
 * Empty user-journey event class; only its type conveys which action happened.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.SidePanel;

public sealed class SidePanelDisconnectClicked : IUserJourneyEvent
{
    public SidePanelDisconnectClicked()
    {
    }
}
