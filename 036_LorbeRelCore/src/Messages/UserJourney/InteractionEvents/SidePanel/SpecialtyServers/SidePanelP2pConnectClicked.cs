/*
 * Bodiless sealed user-journey event; handlers identify it only by type.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.SidePanel.SpecialtyServers;

public sealed class SidePanelP2pConnectClicked : IUserJourneyEvent;
