/*
 * User-journey marker event with no members, recognised purely by type.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.SidePanel.SpecialtyServers;

public sealed class SidePanelDedicatedIpConnectClicked : IUserJourneyEvent;
