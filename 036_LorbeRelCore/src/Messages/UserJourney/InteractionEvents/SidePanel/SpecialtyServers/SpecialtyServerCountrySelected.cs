/*
 * Marker user-journey event without fields; its type alone tells which selection happened.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.SidePanel.SpecialtyServers;

public sealed class SpecialtyServerCountrySelected : IUserJourneyEvent
{
    public SpecialtyServerCountrySelected()
    {
    }
}
