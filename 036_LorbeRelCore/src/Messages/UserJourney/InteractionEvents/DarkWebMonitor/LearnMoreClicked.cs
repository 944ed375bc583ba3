/*
 * Sealed user-journey event without data; the type identifies the click.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor;

public sealed class LearnMoreClicked : IUserJourneyEvent;
