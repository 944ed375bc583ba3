/*
 * Field-free user-journey event; its type alone identifies this navigation click.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor;

public sealed class NavigateToLeaksTabsClicked : IUserJourneyEvent;
