/*
 * Sealed user-journey event with no payload; subscribers react to its type alone.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor;

public sealed class RalreRaUrlClicked : IUserJourneyEvent;
