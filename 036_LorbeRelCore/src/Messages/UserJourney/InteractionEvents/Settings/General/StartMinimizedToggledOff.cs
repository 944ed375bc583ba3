/*
 * Sealed user-journey event with no data; toggle-off has its own type.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Settings.General;

public sealed class StartMinimizedToggledOff : IUserJourneyEvent;
