/*
 * Sealed user-journey event with no data; only the toggle-on direction has a type here.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Settings.General;

public sealed class ShowNotificationsToggledOn : IUserJourneyEvent;
