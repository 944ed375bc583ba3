using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Meshnet.TrafficRouting;

/// <summary>
/// User-journey marker with no payload; handlers react to its type.
/// </summary>
public sealed class ShowOnlyMyDevicesYouCanRouteToggledOff : IUserJourneyEvent
{}
