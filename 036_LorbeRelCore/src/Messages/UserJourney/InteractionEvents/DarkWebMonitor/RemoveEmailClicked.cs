/*
 * Sealed user-journey event with no payload marking the remove interaction.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor;

public sealed class RemoveEmailClicked : IUserJourneyEvent;
