using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection.WebProtection;

/// <summary>
/// User-journey marker with no payload; handlers react to its type.
/// </summary>
public sealed class WebProtectionToggledOff : IUserJourneyEvent
{}
