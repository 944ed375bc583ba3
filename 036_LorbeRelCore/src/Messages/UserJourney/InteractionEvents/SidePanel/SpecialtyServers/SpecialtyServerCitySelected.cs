/*
 * User-journey event with an empty constructor and no data; only its type identifies it.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.SidePanel.SpecialtyServers;

public sealed class SpecialtyServerCitySelected : IUserJourneyEvent
{
    public SpecialtyServerCitySelected()
    {
    }
}
