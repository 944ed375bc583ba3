/*
 * Sealed user-journey event without data; handlers match on the type only.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor;

public sealed class InstallUpdateClicked : IUserJourneyEvent;
