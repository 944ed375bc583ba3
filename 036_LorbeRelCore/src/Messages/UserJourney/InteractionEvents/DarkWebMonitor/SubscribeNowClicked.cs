/*
 * Sealed user-journey event with no payload marking the subscribe interaction.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor;

public sealed class SubscribeNowClicked : IUserJourneyEvent;
