/*
 * Data-free IUserJourneyEvent marker; only its type distinguishes it from the other disclaimer
 * events.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Meshnet.TrafficRouting;

public sealed class TrafficRoutingDisclaimerClickedCancel : IUserJourneyEvent
{
}
