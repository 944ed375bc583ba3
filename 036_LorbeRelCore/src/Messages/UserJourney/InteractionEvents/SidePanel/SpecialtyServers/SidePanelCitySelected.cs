/*
 * Bodiless user-journey event; only its type identifies the interaction.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.SidePanel.SpecialtyServers;

public sealed class SidePanelCitySelected : IUserJourneyEvent;
