/*
 * Data-free IUserJourneyEvent marker; it carries no toggle state, so its type alone is the signal.
 */
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Meshnet;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Meshnet;

public sealed class MeshnetToggledOn : IUserJourneyEvent
{
}
