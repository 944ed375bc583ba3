/*
 * Sealed user-journey event with no data; toggle-on has its own type.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Settings.General;

public sealed class StartMinimizedToggledOn : IUserJourneyEvent;
