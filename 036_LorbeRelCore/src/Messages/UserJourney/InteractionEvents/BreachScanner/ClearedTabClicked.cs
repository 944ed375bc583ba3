/*
 * Empty user journey event whose type alone marks a cleared tab click.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.BreachScanner;

public sealed class ClearedTabClicked : IUserJourneyEvent
{
}
