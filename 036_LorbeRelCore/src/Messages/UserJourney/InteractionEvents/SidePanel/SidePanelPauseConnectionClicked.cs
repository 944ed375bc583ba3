/*
 * Empty IUserJourneyEvent marker whose type, not any field, distinguishes it from others.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.SidePanel;

public sealed class SidePanelPauseConnectionClicked : IUserJourneyEvent;
