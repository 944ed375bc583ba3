/*
 * Data-free user-journey event; the type itself identifies this tab click.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor.Tabs;

public sealed class LeaksTabClicked : IUserJourneyEvent;
