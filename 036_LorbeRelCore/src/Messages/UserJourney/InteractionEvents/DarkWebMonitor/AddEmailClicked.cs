/*
 * Data-free user-journey event; its type alone identifies the add-email click.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor;

public sealed class AddEmailClicked : IUserJourneyEvent;
