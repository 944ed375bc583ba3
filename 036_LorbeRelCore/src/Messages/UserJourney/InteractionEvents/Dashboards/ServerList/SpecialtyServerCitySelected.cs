/*
 * Empty user-journey event with no fields; it is identified purely by its type.
 */
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.ServerList;

public sealed class SpecialtyServerCitySelected : IUserJourneyEvent
{
}
