/*
 * Data-free user-journey event; the type itself records the archive action.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor.Tabs;

public sealed class MoveToArchiveClicked : IUserJourneyEvent;
